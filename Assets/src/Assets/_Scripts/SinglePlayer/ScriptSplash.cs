/*
 * Start advances the state machine with the Default event at once, after registering the
 * push-notification callback with Muneris if the shared callback instance is not yet Added. A
 * timed splash sequence is also defined: each splash fades out and the next fades in on Invoke
 * timers, and SplashesDone fires the same Default event.
 */
using UnityEngine;
using GarbeRio.GameEngine;


public class ScriptSplash : MonoBehaviour {
	public float transitionTime=3;
	public float[] splashHoldTimes;
	private int splashCount;
	private GameObject[] splashes;
	private int currentSplash;
	private string expPath;
	private string mainPath;
	private bool downloadStarted;

	void Start () {

			Continue ();
	}
	
	void NextSplash () {
		iTweenHelper.FadeOutGameObject(splashes[currentSplash], transitionTime,0f);
		currentSplash++;
		if(isSplashesLeftToShow()){
			
			iTweenHelper.FadeInGameObject(splashes[currentSplash], transitionTime,0f);
			// The next step runs after the fade plus the new splash's hold time. For example,
			// transitionTime 3 and hold 2 gives 5 seconds. splashHoldTimes needs an entry for
			// every splash index.
			Invoke("NextSplash",transitionTime+splashHoldTimes[currentSplash]);
		}
		else{
			Invoke("SplashesDone",transitionTime);
		}

	}
	bool isSplashesLeftToShow(){
		if(currentSplash<splashes.Length){
			return true;
		}
		else{
			return false;
		}
	}
	void SplashesDone(){
		Card card1 = CardManager.GetCopyOfCard(2);
		
		GameObject zoomedCard1 = CardToPrefab.GetZoomedCard(card1);
		Destroy(zoomedCard1);
		
		zoomedCard1 = CardToPrefab.GetZoomedCard(card1);
		Destroy(zoomedCard1);
		zoomedCard1 = null;
		StateMachine.Trigger (SM_EVENTS.Default);
	}
	void Continue () {

		// The Added check stops the callback from being registered again once it has been added.
		if(!MunerisGooglePushCallback.Instance.Added)
		{
			Muneris.Muneris.AddCallback(MunerisGooglePushCallback.Instance.Add());
			UnityEngine.Debug.Log("MunerisGooglePushCallback Callback added");
		}
		StateMachine.Trigger (SM_EVENTS.Default);
	}

}
