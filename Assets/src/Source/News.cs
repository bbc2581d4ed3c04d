/*
 * Holds one news item: a date, url, image, and a title and content that can be stored per
 * language. Once per-language text has been added, the getters pick the current language and fall
 * back to en_US. In that case the plain title or content set directly is ignored.
 */
using System;
using System.Collections.Generic;

public class News
{
  private DateTime _date;
  private string _title;
  private string _content;
  private string _url;
  private string _image;
  private Dictionary<Languages, string> _titleDictionary;
  private Dictionary<Languages, string> _contentDictionary;

  public News()
  {
  }

  public News(DateTime date, string title, string content, string url, string image) {
    _date = date;
    _title = title;
    _content = content;
    _url = url;
    _image = image;
  }

  public DateTime Date {
    get {
      return _date;
    }
    set {
      _date = value;
    }
  }

  public string Title {
    get {
      string title;
      if (_titleDictionary == null) {
        return _title;
      }
      // If neither the current language nor en_US was added, TryGetValue leaves title null, and
      // null is returned.
      if (_titleDictionary.ContainsKey(Translations.CurrentLanguage)) {
        _titleDictionary.TryGetValue(Translations.CurrentLanguage, out title);
      }
      else {
        _titleDictionary.TryGetValue(Languages.en_US, out title);
      }
      return title;
    }
    set {
      _title = value;
    }
  }

  public string Content {
    get {
      string content;
      if (_contentDictionary == null) {
        return _content;
      }
      // Content uses the same lookup and en_US fallback as Title.
      if (_contentDictionary.ContainsKey(Translations.CurrentLanguage)) {
        _contentDictionary.TryGetValue(Translations.CurrentLanguage, out content);
      }
      else {
        _contentDictionary.TryGetValue(Languages.en_US, out content);
      }
      return content;
    }
    set {
      _content = value;
    }
  }

  public string Url {
    get {
      return _url;
    }
    set {
      _url = value;
    }
  }

  public string Image {
    get {
      return _image;
    }
    set {
      _image = value;
    }
  }

  /// <summary>
  /// The first call creates the dictionary, which switches Title from the plain value to the
  /// per-language lookup.
  /// </summary>
  public void AddTitle(Languages language, string title) {
    if (_titleDictionary == null) {
      _titleDictionary = new Dictionary<Languages, string>();
    }
    // Dictionary.Add throws if the same language is added twice.
    _titleDictionary.Add(language, title);
  }

  public void AddContent(Languages language, string content) {
    if (_contentDictionary == null) {
      _contentDictionary = new Dictionary<Languages, string>();
    }
    _contentDictionary.Add(language, content);
  }
}
