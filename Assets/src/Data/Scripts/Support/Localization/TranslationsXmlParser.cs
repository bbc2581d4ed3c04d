/*
 * Streams a translations XML string and passes each t element's key and txt attributes to the
 * supplied callback; every other node is ignored.
 */
using UnityEngine;
using System.Xml;
using System.IO;

public class TranslationsXmlParser 
{
	private string xml;
	
	private Translations.AddStringDelegate del;
	
	public TranslationsXmlParser(string xml, Translations.AddStringDelegate del)
	{
		this.xml = xml;
		
		this.del = del;
	}
	
	public void Parse()
	{
	    TextReader tReader = new StringReader(xml);
			
		using(XmlReader reader = XmlReader.Create(tReader))
		{
			while(reader.Read())
			{
				switch(reader.NodeType)
				{
				case XmlNodeType.Element:
					StartElement(reader);
					break;
					
				case XmlNodeType.Text:
					break;
					
	            case XmlNodeType.XmlDeclaration:
	                break;
					
	            case XmlNodeType.ProcessingInstruction:
	                break;
					
				case XmlNodeType.Comment:
					break;
					
				case XmlNodeType.EndElement:
					break;
					
	            case XmlNodeType.EndEntity:
	                break;
				}
			}			
		}
	}
	
	private void StartElement(XmlReader reader)
	{
	    // The name match is case-sensitive and takes no account of nesting depth.
	    if (reader.Name.Equals("t"))
		{			
			// Attributes are read at the start tag, so self-closing t elements work. A missing key
			// converts to 0, a non-numeric key throws FormatException, and a missing txt is passed
			// on as null.
			int key = System.Convert.ToInt32(reader.GetAttribute("key"));
			string txt = reader.GetAttribute("txt");

			del(key, txt);
		}
	}
}
