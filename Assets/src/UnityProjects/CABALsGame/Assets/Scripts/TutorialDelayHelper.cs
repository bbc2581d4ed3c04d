/*
 * Runs tutorial UI calls and callbacks after a delay by starting coroutines on a scene singleton,
 * and removes spawned tutorial particle objects one at a time. Each public method starts one
 * coroutine that waits with WaitForSeconds and then calls TutorialUIController.Instance or the
 * given callback. The pending work is lost if this object is disabled or destroyed before the wait
 * ends.
 */
using UnityEngine;
using System.Collections;

public class TutorialDelayHelper : MonoBehaviour {

	private static TutorialDelayHelper _instance = null;
	/// <summary>
	/// Null until an instance's Awake runs; if several instances exist, the last one to wake is
	/// kept.
	/// </summary>
	public static TutorialDelayHelper Instance { get { return _instance; }}

	private void Awake(){ 
		_instance = this;
	}

	/// <summary>
	/// Finds instantiated particles by their "(Clone)" name and destroys one per pass, so three
	/// objects take about 0.15 s. The 0.05 s wait lets Unity finish each deferred Destroy before
	/// the next Find. Without the yield, Find would keep returning the same object and the loop
	/// would never end.
	/// </summary>
	IEnumerator DestroyParticlesStart() {
		while (GameObject.Find ("TutorialParticles(Clone)") != null) {
			Destroy(GameObject.Find ("TutorialParticles(Clone)"));
			yield return new WaitForSeconds (0.05f);
		}
	}

	IEnumerator DelayedSetTutorialUIStart(float delay) {
		// WaitForSeconds uses scaled time, so a timeScale of zero holds the call back until time
		// runs again.
		yield return new WaitForSeconds (delay);
		TutorialUIController.Instance.SetTutorialUI ();
	}

	IEnumerator DelayedShowVictoryBirdStart(string tweet, bool victory, float delay) {
		yield return new WaitForSeconds (delay);
		TutorialUIController.Instance.ShowVictoryBird (tweet, victory);
	}

    IEnumerator DelayedShowVictoryBirdStart(string tweet, string grayTweet, bool victory, float delay)
    {
        yield return new WaitForSeconds(delay);
        TutorialUIController.Instance.ShowVictoryBird(tweet, grayTweet, victory);
    }

    IEnumerator DelayedEventStart(TutorialCallbackNoData callback, float delay) {
		yield return new WaitForSeconds (delay);
		callback ();
	}

	IEnumerator DelayedEventStart(TutorialCallback callback, float delay, object data) {
		yield return new WaitForSeconds (delay);
		callback (data);
	}

    /// <summary>
    /// Passes the particle value itself as the callback's data argument.
    /// </summary>
    IEnumerator DelayedParticleEventStart(TutorialParticles.PARTICLE particle, TutorialCallback callback, float delay)
    {
        yield return new WaitForSeconds(delay);
        callback(particle);
    }

    IEnumerator DelayedShowEndTurnStart(float delay)
    {
        yield return new WaitForSeconds(delay);
        TutorialUIController.Instance.ShowEndTurn();
    }

    IEnumerator DelayedSetupBlinkingTextStart(float delay, string text, bool blinking)
    {
        yield return new WaitForSeconds(delay);
        TutorialUIController.Instance.SetupBlinkingText(text, blinking);
    }

	public void DestroyParticles()
	{
		StartCoroutine (DestroyParticlesStart ());
	}

	public void DelayedSetTutorialUI(float delay)
	{
		StartCoroutine (DelayedSetTutorialUIStart (delay));
	}

	public void DelayedShowVictoryBird(string tweet, bool victory, float delay)
	{
		StartCoroutine (DelayedShowVictoryBirdStart (tweet, victory, delay));
	}

    public void DelayedShowVictoryBird(string tweet, string grayTweet, bool victory, float delay)
    {
        StartCoroutine(DelayedShowVictoryBirdStart(tweet, grayTweet, victory, delay));
    }

    public void DelayedEvent (TutorialCallbackNoData callback, float delay)
	{
		StartCoroutine (DelayedEventStart (callback, delay));
	}

	public void DelayedEvent (TutorialCallback callback, float delay, object data)
	{
		StartCoroutine (DelayedEventStart (callback, delay, data));
	}

    public void DelayedEvent(TutorialParticles.PARTICLE particle, TutorialCallback callback, float delay)
    {
        StartCoroutine(DelayedParticleEventStart(particle, callback, delay));
    }

    public void DelayedShowEndTurn(float delay)
    {
        StartCoroutine(DelayedShowEndTurnStart(delay));
    }

    public void DelayedSetupBlinkingText(float delay, string text, bool blinking)
    {
        StartCoroutine(DelayedSetupBlinkingTextStart(delay, text, blinking));
    }
}
