/*
 * Fills in one tutorial list entry's title and subtitle text and shows or hides its completed
 * icon.
 */
using UnityEngine;

public class HelpListItem : MonoBehaviour
{
    public GameObject CompletedIcon;

    public UIButton TutorialButton;
    public SpriteText TutorialTitleSpriteText;
    public SpriteText TutorialSubTitleSpriteText;

    public void SetItemTitle(string title)
    {
        TutorialTitleSpriteText.Text = title;
    }

    public void SetItemSubTitle(string subtitle)
    {
        TutorialSubTitleSpriteText.Text = subtitle;
    }

    /// <summary>
    /// The icon is never deactivated; SetColor is broadcast to it and its children with white at
    /// alpha 1 when completed and alpha 0 otherwise, so only its transparency changes.
    /// </summary>
    public void SetSymbol(bool tutorialCompleted)
    {
        if (tutorialCompleted)
        {
            this.CompletedIcon.gameObject.BroadcastMessage("SetColor", new Color(1f, 1f, 1f, 1));
        }
        else
        {
            this.CompletedIcon.gameObject.BroadcastMessage("SetColor", new Color(1f, 1f, 1f, 0));
        }
    }
}
