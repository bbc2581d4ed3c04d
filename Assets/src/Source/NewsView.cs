/*
 * Show joins every item's title and content into one text, shows the page, records the news as
 * read and raises NewsRead.
 */
using System;
using System.Text;
using UnityEngine;

// The main menu's news page: shows the news in the player's language and marks them read.
public class NewsView : MonoBehaviour
{
	public static event Action NewsRead;

	public bool visible;

	public void Show()
	{
		NewsManager manager = (NewsManager)FindObjectOfType(typeof(NewsManager));
		StringBuilder text = new StringBuilder();
		foreach (News item in manager.news)
		{
			text.Append(item.Title).Append('\n').Append(item.Content).Append("\n\n");
		}
		// TrimEnd drops the blank lines after the last item.
		transform.FindChild("NewsText").GetComponent<SpriteText>().Text = text.ToString().TrimEnd();
		visible = true;
		gameObject.SetActiveRecursively(true);

		// NewsManager sorts newest first, so item 0 carries the newest date; with no news, the
		// current time is saved.
		SaveManager.SaveLastReadMessagesTime(manager.news.Count > 0 ? manager.news[0].Date : DateTime.Now);
		if (NewsRead != null)
			NewsRead();
	}

	public void Hide()
	{
		visible = false;
		gameObject.SetActiveRecursively(false);
	}
}
