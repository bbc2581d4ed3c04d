using UnityEngine;

// The other half of iTweenHelper: the start and end colours of a fade.
public partial class iTweenHelper : MonoBehaviour
{
	// A fade works on alpha, white throughout; a fade to black works on brightness, opaque throughout.
	// Fading in goes from nothing to toAlpha, fading out from full to toAlpha.
	public static void GetFromAndToColors(bool fadeIn, bool toBlack, out Color fromColor, out Color toColor, float toAlpha)
	{
		float start = fadeIn ? 0f : 1f;
		if (toBlack)
		{
			fromColor = new Color(start, start, start, 1f);
			// Here toAlpha sets the brightness, so 0 ends on opaque black.
			toColor = new Color(toAlpha, toAlpha, toAlpha, 1f);
		}
		else
		{
			fromColor = new Color(1f, 1f, 1f, start);
			toColor = new Color(1f, 1f, 1f, toAlpha);
		}
	}
}
