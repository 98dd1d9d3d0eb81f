/*
 * Static helpers over System.Xml nodes: an attribute lookup that yields an empty string when the
 * attribute is absent, and three walkers that step from one node to another within a document.
 */
using System;
using System.Xml;

public static class Module1
{
	public static String FindAttribute(XmlNode node, String name)
	{
		if (node.Attributes == null || node.Attributes[name] == null)
		{
			return "";
		}
		return node.Attributes[name].Value;
	}

	public static XmlNode GetDeepNext(XmlDocument doc, XmlNode node)
	{
		if (node.FirstChild != null)
		{
			return node.FirstChild;
		}
		// Climbs ancestors until one has a next sibling, stopping at the document element, so the
		// pre-order walk ends with null there.
		while (node != null && node != doc.DocumentElement)
		{
			if (node.NextSibling != null)
			{
				return node.NextSibling;
			}
			node = node.ParentNode;
		}
		return null;
	}

	public static XmlNode GetCrossNext(XmlDocument doc, XmlNode node)
	{
		if (node != doc.DocumentElement)
		{
			if (node.NextSibling == null)
			{
				return node.ParentNode;
			}
			node = node.NextSibling;
		}
		while (node.FirstChild != null)
		{
			node = node.FirstChild;
		}
		return node;
	}

	public static XmlNode GoSitNext(XmlDocument doc, XmlNode node)
	{
		while (node.ParentNode != doc.DocumentElement)
		{
			node = node.ParentNode;
		}
		return node;
	}
}
