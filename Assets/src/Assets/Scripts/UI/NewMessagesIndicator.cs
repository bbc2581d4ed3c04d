/*
 * Shows a badge with the number of new news items when NewsManager reports downloaded news, and
 * hides it when NewsView reports them read. Subscriptions follow enable and disable, so a disabled
 * indicator receives no events.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NewMessagesIndicator : MonoBehaviour
{
  [SerializeField]
  private GameObject _newMessagesIndicator;

  [SerializeField]
  private SpriteText _newMessagesAmount;

  public NewMessagesIndicator()
  {
  }

  private void Start() {
    _newMessagesIndicator.SetActiveRecursively(false);
  }

  private void OnEnable() {
    NewsManager.NewsDownloaded += ShowIndicator;
    NewsView.NewsRead += HideIndicator;

  }

  private void OnDisable() {
    NewsManager.NewsDownloaded -= ShowIndicator;
    NewsView.NewsRead -= HideIndicator;
  }

  private void HideIndicator() {
    _newMessagesIndicator.SetActiveRecursively(false);
  }

  private void ShowIndicator(List<News> news) {
    int newCount = GetNewMessagesCount(news);
    if (newCount > 0) {
      _newMessagesAmount.Text = newCount.ToString();
      _newMessagesIndicator.SetActiveRecursively(true);
    }
    else {
      HideIndicator();
    }
  }

  private int GetNewMessagesCount(List<News> news) {
    int count = 0;
    for (int i = 0; i < news.Count; i++) {
      // Counts only the leading run of items dated after NewsManager.LastUpdated. The first item
      // that is not newer stops the count, so newer items after it are not counted.
      if (DateTime.Compare(NewsManager.LastUpdated, news[i].Date) < 0) {
        count++;
      } else {
        break;
      }
    }
    return count;
  }
}
