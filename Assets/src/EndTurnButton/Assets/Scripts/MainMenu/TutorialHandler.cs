using UnityEngine;

/// <summary>
/// The tutorial's settings object (prefab "Support/TutorialHandler"): tutorial decks are dealt in their scripted order.
/// </summary>
public class TutorialHandler : MonoBehaviour
{
	public bool DontShuffle = true;

	private static TutorialHandler _instance;

	public static TutorialHandler Instance
	{
		get
		{
			if (_instance == null)
			{
				// GridTest deals the decks before the match scene (which instantiates the prefab) is loaded.
				GameObject go = (GameObject)Instantiate(Resources.Load("Support/TutorialHandler"));
				// The handler outlives scene loads, so the settings read while dealing survive
				// into the match scene.
				DontDestroyOnLoad(go);
				_instance = go.GetComponent<TutorialHandler>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		// A later copy (the match scene's prefab) leaves the existing instance in place.
		if (_instance == null)
		{
			_instance = this;
		}
	}
}
