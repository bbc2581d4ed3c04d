/*
 * Reads a news XML string and hands each n element to the NewsManager as a News object. Each
 * language gets a title and content only when both of its attributes, title_ or content_ followed
 * by the language name, are non-empty.
 */
using System;
using System.Xml;
using System.IO;

public class NewsXmlParser
{
  NewsManager _manager;

  public NewsXmlParser(NewsManager sender) {
    _manager = sender;
  }

  public void Parse(string xml) {
    var stringReader = new StringReader(xml);
    using (var reader = XmlReader.Create(stringReader)) {
      // Any exception ends parsing silently; items already passed to the manager stay added.
      try {
        while(reader.Read()) {
          switch(reader.NodeType) {
          case XmlNodeType.Element:
            StartElement(reader);
            break;
          }
        }
      }
      catch (Exception) {
      }
    }
  }

  private void StartElement(XmlReader reader) {
    if (reader.Name.Equals("n")) {
      News news = new News();
      Languages[] values = (Languages[]) Enum.GetValues(typeof(Languages));
      foreach (Languages l in values) {
        var title = reader.GetAttribute("title_" + l.ToString());
        var content = reader.GetAttribute("content_" + l.ToString());
        if (!(String.IsNullOrEmpty(title) || String.IsNullOrEmpty(content))) {
          news.AddTitle(l, title);
          news.AddContent(l, content);
        }
      }
      news.Url = reader.GetAttribute("url");
      news.Image = reader.GetAttribute("image");
      // A datetime the converter can't read throws, which stops the parse at this item.
      news.Date = Convert.ToDateTime(reader.GetAttribute("datetime"));
      _manager.AddNews(news);
    }
  }
}
