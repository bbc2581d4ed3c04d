/*
 * Tweens a GameObject's colour over time by attaching a temporary iTweenHelper component to it.
 * Every tween goes through GetHelper, which stops any iTween already running on the object, reuses
 * or adds the helper, and schedules its removal. TweenToColor copies the parameters onto the
 * helper. TweenColor then starts a linear iTween.ValueTo, whose per-frame callback UpdateColor
 * sends "SetColor" to the object alone or to it and its children. The fade overloads only fill in
 * defaults: children included and not to black.
 */
using UnityEngine;

public partial class iTweenHelper : MonoBehaviour
{
	/// <summary>
	/// Seconds. TweenToColor sets these before TweenColor reads them.
	/// </summary>
	public float delay;
	public float fadeTime = 1f;
	
	public Color fromColor;
	public Color toColor;
	public bool includeChildren = false;
	
	
	public static iTweenHelper GetHelper(GameObject go, float timeNeeded)
	{
		// Stops any earlier tween first, so a new colour tween replaces the old one instead of
		// fighting it.
		iTween.Stop(go);
		
		iTweenHelper helper = go.GetComponent<iTweenHelper>();
		if (helper == null)
			helper = go.AddComponent<iTweenHelper>();
		
		// Cancels a removal scheduled by an earlier call, which could otherwise destroy the helper
		// mid-tween.
		helper.CancelInvoke("DestroyHelper");
		// Removal comes one second after the tween should end: time 2 and delay 0.5 give 3.5 s.
		// With zero or less, nothing is scheduled and the helper stays.
		if (timeNeeded > 0) helper.Invoke("DestroyHelper", timeNeeded + 1);
		
		return helper;
	}
	
	public static void TweenToColor(GameObject go, Color fromColor, Color toColor, float time, float delay)
	{
		TweenToColor(go, fromColor, toColor, time, delay, true);

	}
	
	public static void TweenToColor(GameObject go, Color fromColor, Color toColor, float time, float delay, bool includeChildren)
	{
		//Create a temporary helper that we can use to tween the alpha value
		iTweenHelper helper = GetHelper(go, time + delay);
		
		helper.fadeTime = time;
		helper.delay = delay;
		helper.fromColor = fromColor;
		helper.toColor = toColor;
		helper.includeChildren = includeChildren;
		helper.TweenColor();
	}
	
	public static void FadeInGameObject(GameObject go, float time, float delay)
	{
		FadeInGameObject(go, time, delay, 1f, true, false);
	}
	
	public static void FadeInGameObject(GameObject go, float time, float delay, float toAlpha)
	{
		FadeInGameObject(go, time, delay, toAlpha, true, false);
	}
	
	public static void FadeInGameObject(GameObject go, float time, float delay, float toAlpha, bool includeChildren)
	{
		FadeInGameObject(go, time, delay, toAlpha, includeChildren, false);
	}
	
	public static void FadeInGameObject(GameObject go, float time, float delay, float toAlpha, bool includeChildren, bool toBlack)
	{
		Color fromColor = new Color();
		Color toColor = new Color();
		GetFromAndToColors(true, toBlack, out fromColor, out toColor, toAlpha);
		
		TweenToColor(go, fromColor, toColor, time, delay, includeChildren);
	}
	
	public static void FadeOutGameObject(GameObject go, float time, float delay)
	{
		FadeOutGameObject(go, time, delay, 0f, true, false);
	}
	
	public static void FadeOutGameObject(GameObject go, float time, float delay, float toAlpha)
	{
		FadeOutGameObject(go, time, delay, toAlpha, true, false);
	}
	
	public static void FadeOutGameObject(GameObject go, float time, float delay, float toAlpha, bool includeChildren)
	{
		FadeOutGameObject(go, time, delay, toAlpha, includeChildren, false);
	}
	
	public static void FadeOutGameObject(GameObject go, float time, float delay, float toAlpha, bool includeChildren, bool toBlack)
	{
		Color fromColor = new Color();
		Color toColor = new Color();
		GetFromAndToColors(false, toBlack, out fromColor, out toColor, toAlpha);
		
		TweenToColor(go, Color.white, new Color(1, 1, 1, toAlpha), time, delay, includeChildren);
	}

	public void UpdateColor(Color color)
	{
		if(includeChildren)
			BroadcastMessage("SetColor", color, SendMessageOptions.DontRequireReceiver);
		else
			SendMessage("SetColor", color, SendMessageOptions.DontRequireReceiver);
	}
	
	public void TweenColor()
	{
		iTween.Stop (gameObject);
		// iTween calls UpdateColor with the interpolated Color on every update.
		iTween.ValueTo(gameObject, iTween.Hash("onupdate", "UpdateColor", "from", fromColor, "to", toColor, "time", fadeTime, "delay", delay, "easetype", iTween.EaseType.linear));
	}

	
	//This helper has completed its purpose and now destroys itself
	public void DestroyHelper()
	{
		// Removes only this component; the GameObject stays.
		Destroy(this);
	}
}
