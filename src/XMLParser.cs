using System.Xml;

/// <summary>
/// Parses XML text into the XMLNode tree that the game reads with paths: each element is an
/// XMLNode whose attributes are "@name" keys and whose child elements are XMLNodeLists under
/// their tag name. The root XMLNode holds the document element's list,
/// so "sounds>0>sound" reads the sound elements of the first sounds element.
/// </summary>
public class XMLParser
{
	public XMLNode Parse (string content)
	{
		XmlDocument document = new XmlDocument ();
		document.LoadXml (content);
		XMLNode root = new XMLNode ();
		AddChild (root, document.DocumentElement);
		return root;
	}

	private static void AddChild (XMLNode parent, XmlElement element)
	{
		XMLNode node = new XMLNode ();
		foreach (XmlAttribute attribute in element.Attributes)
		{
			node["@" + attribute.Name] = attribute.Value;
		}
		foreach (XmlNode child in element.ChildNodes)
		{
			if (child is XmlElement)
			{
				AddChild (node, (XmlElement)child);
			}
		}
		XMLNodeList list = parent[element.Name] as XMLNodeList;
		if (list == null)
		{
			list = new XMLNodeList ();
			parent[element.Name] = list;
		}
		list.Push (node);
	}
}
