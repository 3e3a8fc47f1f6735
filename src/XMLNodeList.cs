/// <summary>
/// An ArrayList of XMLNode used as a stack: Push appends and returns the new count, and Pop takes
/// the last item.
/// </summary>
public class XMLNodeList: System.Collections.ArrayList
{
	public XMLNodeList ()
	{
	}
	
	public XMLNode Pop ()
	{
		XMLNode item = null;
		item = (XMLNode)this[Count - 1];
		Remove(item);
		return item;
	}
	
	public int Push (XMLNode item)
	{
		Add(item);
		return Count;
	}
}
