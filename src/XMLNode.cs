using System;

public class XMLNode: System.Collections.Hashtable
{   
	public XMLNode ()
	{
	}
	
	public XMLNodeList GetNodeList (string path)
	{
		return GetObject(path) as XMLNodeList;
	}
	
	public XMLNode GetNode (string path)
	{
		return GetObject(path) as XMLNode;
	}
	
	public string GetValue (string path)
	{
		return GetObject(path) as string;
	}
	
	//Retrieve anything contained within this XMLNode. I.E, xml tags, object lists, strings, etc
	//Using > notation
	//So if your path is MyGame.Settings>Weapon, will look inside nested XML nodes.
	private Object GetObject (string path)
	{
		// For example, "a>0>b" reads key a, takes item 0 of the list found there, then reads key b
		// of that node.
		string[] pathArr = path.Split(">".ToCharArray());
		
		XMLNode node = this;
		XMLNodeList nodeList = null;
		bool listMode = false;
		
		for (int i=0; i<pathArr.Length; i++)
		{
			if (listMode)
			{
				// int.Parse throws if the segment after a list is not a number.
				node = (XMLNode)nodeList[int.Parse(pathArr[i])];
				listMode = false;
				continue;
			}
			else
			{
				Object obj = node[pathArr[i]];
				
				if (obj is System.Collections.ArrayList) {
					nodeList = (XMLNodeList)((System.Collections.ArrayList)obj);
					listMode = true;
					continue;
				}
				else {
					// A missing key returns null; a non-list value ends the walk even if segments
					// remain.
					return obj;
				}
			}
		}
		
		// A path that ends on a list returns the list itself.
		if (listMode) return nodeList;
		else return node;
	}
}
