using System;
using System.Collections.Generic;
using UnityEngine;

// Reads the news feed (Resources "News", the feed's XML) and tells the menu, newest first.
public class NewsManager : MonoBehaviour
{
	public static event Action<List<News>> NewsDownloaded;

	public List<News> news = new List<News>();

	// When the player last read the news.
	public static DateTime LastUpdated
	{
		// The saved value is converted with Convert.ToDateTime, so it must be stored in a format
		// that conversion can parse.
		get { return Convert.ToDateTime(SaveManager.LoadLastReadMessages()); }
	}

	void Start()
	{
		TextAsset feed = Resources.Load("News") as TextAsset;
		if (feed == null)
			return;
		new NewsXmlParser(this).Parse(feed.text);
		// Sorts newest first, so news[0] is the latest item; NewsView saves that item's date as
		// the last-read time.
		news.Sort((a, b) => b.Date.CompareTo(a.Date));
		if (NewsDownloaded != null)
			NewsDownloaded(news);
	}

	public void AddNews(News item)
	{
		news.Add(item);
	}
}
