using UnityEngine;
using System.Collections;
using GarbeRio.GameEngine;

/// <summary>
/// Intro screen showing both players. The first show auto-dismisses after autoHideTime, and
/// matchIntroViewShown is raised at most once.
/// </summary>
public class MatchIntroView : MonoBehaviour {

    // delegate for intro view show
    public static event System.Action matchIntroViewShown;

    // reference to match info
    public GameObject matchIntroPlayerInfoPrefab;

    // local references
    private Transform localParent;
    private Transform opponentParent;
    private Vector3 hiddenPosition;
    private Vector3 visiblePosition;
    private MenuHandler mh;             // parent with the rest of the menu's scripts
    private ResultScreen rs;            // reference for updating rating

    // time to fade in
    public float fadeTime;
    
    // time before intro starting the game (and fading out)
    public float autoHideTime;

    // locks of stuff
    private bool showInProgress = false;
    private bool dismissInProgress = false;
    private bool dismiss = false;
    private bool initialized = false;
    private bool eventFired = false;
    /// <summary>
    /// The first show alone auto-dismisses and releases the input lock taken in Awake.
    /// </summary>
    private bool firstTime = true;

    // Use this for initialization
    void Awake() {
        // references
        localParent = transform.FindChild("LocalHero");
        opponentParent = transform.FindChild("OpponentHero");

        // hidden position is left of the screen
        hiddenPosition = new Vector3(-Camera.main.orthographicSize * 2,
                                        gameObject.transform.position.y,
                                        gameObject.transform.position.z);

        // visible position is front and center
        visiblePosition = new Vector3(0,0,
                                        Camera.main.transform.position.z + 25);

        // give the touch handler the method to invoke
        UIButton t = GetComponent<UIButton>();
        t.methodToInvoke = "Dismiss";
        t.scriptWithMethodToInvoke = this;

        // disable touch temporarily
        UIManager.instance.LockInput();
    }

    /// <summary>
    /// Call to show the match screen with previously set properties.
    /// </summary>
    public void BringIn() {
        // we need to be initialized
        if (!initialized) {
            // The parameterless BringIn reuses the setup of an earlier BringIn with arguments.
            Debug.LogError("Intro screen not initialized");
            return;
        }

        // do show
        StartCoroutine(Show());
    }

    public void BringIn(int localHeroId, string localPlayerName, int localPlayerRating,
                        int opponentHeroId, string opponentPlayerName, int opponentPlayerRating, bool sp) {
        // check has at least an empty string
        if (localPlayerName == null) localPlayerName = string.Empty;
        if (opponentPlayerName == null) opponentPlayerName = string.Empty;

        // get menu handler
        mh = transform.parent.GetComponentInChildren<MenuHandler>();

        // model for both players are equal, we need to setup them (1)
        GameObject local = Instantiate(matchIntroPlayerInfoPrefab) as GameObject;
        local.transform.parent = localParent;
        local.transform.localPosition = Vector3.zero;
        MatchIntroPlayerInfo mip1 = local.GetComponent<MatchIntroPlayerInfo>();
        mip1.Initialize(localHeroId, localPlayerName, localPlayerRating);

        // model for both players are equal, we need to setup them (2)
        GameObject opponent = Instantiate(matchIntroPlayerInfoPrefab) as GameObject;
        opponent.transform.parent = opponentParent;
        opponent.transform.localPosition = Vector3.zero;
        MatchIntroPlayerInfo mip2 = opponent.GetComponent<MatchIntroPlayerInfo>();
        mip2.Initialize(opponentHeroId, opponentPlayerName, opponentPlayerRating);

        // reset opponentPlayerName to hero name if SP
        if (sp) {
            opponentPlayerName = Translations.GetString(
                CardManager.GetReferenceCard(opponentHeroId).NameKey);
        }

        // initialize heroes in result here, for now atleast
        rs = GameObject.Find("ResultScreen(Clone)").transform.GetComponentInChildren<ResultScreen>();
        rs.InitializeHeroes(matchIntroPlayerInfoPrefab, localHeroId, localPlayerName,
                                        opponentHeroId, opponentPlayerName, opponentPlayerRating);
        
        // With the tutorial running nothing is shown, and the event is raised after 0.5 s instead.
        if (!TutorialManager.GameStarted) {
            StartCoroutine(Show());
        } else {
            // the game has already started: animations should be where we want them already,
            // just fire events in required time.
            Invoke("FireEvent", 0.5f);
        }
       
        initialized = true;
    }

    /// <summary>
    /// Dismisses the intro and starts the game.
    /// </summary>
    public void Dismiss() {
        // Taps during the fade-in or a running hide are dropped.
        if (dismissInProgress || showInProgress) return;
        dismissInProgress = true;
        StartCoroutine(Hide());
    }

    /// <summary>
    /// Just removes the intro screen.
    /// </summary>
    public void FastDismiss(){
        if (dismissInProgress || showInProgress) return;
        dismissInProgress = true;
        // Drops pending FadeInFinished and FireEvent calls and stops tweens before snapping
        // off-screen.
        CancelInvoke();
        iTween.Stop(gameObject);
        transform.localPosition = hiddenPosition;
        dismissInProgress = false;
        dismiss = false;
    }

    /// <summary>
    /// Brings in the screen. Called internally with "StartCoroutine".
    /// </summary>
    /// <returns></returns>
    IEnumerator Show() {
        // Starts fully transparent and fades in over fadeTime.
        if (showInProgress || dismissInProgress) yield break;
        showInProgress = true;
        iTween.Stop(gameObject);
        BroadcastMessage("SetColor", new Color(0, 0, 0, 0),
                                        SendMessageOptions.DontRequireReceiver);
        transform.localPosition = visiblePosition;
        // Later shows, such as from the pause menu, stay until tapped, because Hide and
        // FastDismiss reset dismiss.
        if (firstTime) { dismiss = true; };
        iTweenHelper.FadeInGameObject(gameObject, fadeTime, 0);
        Invoke("FadeInFinished", fadeTime);
        // autoHideTime counts from the start of the fade-in. If it is shorter than fadeTime,
        // Dismiss returns early and no auto-hide happens.
        yield return new WaitForSeconds(autoHideTime);
        if (dismiss) {
            Dismiss();
        }
    }


    /// <summary>
    /// Brings out the screen. Called internally with "StartCoroutine".
    /// </summary>
    /// <returns></returns>
    IEnumerator Hide() {
        CancelInvoke();
        iTween.Stop(gameObject);
        iTweenHelper.FadeOutGameObject(gameObject, fadeTime, 0);
        // The menu fade starts 0.2 s into the hide. The two waits total fadeTime, e.g. fadeTime 1
        // gives 0.2 then 0.8.
        yield return new WaitForSeconds(0.2f);
        mh.FadeOut(); // using a bit different technique in mh so different than initial, careful
        yield return new WaitForSeconds(fadeTime - 0.2f);
        // when the game starts timer pops up immediately, we don't want that
        transform.localPosition = hiddenPosition;
        dismissInProgress = false;
        dismiss = false;
        if (!eventFired) {
            // Raising an event with no subscriber throws, so something must subscribe before the
            // first hide.
            matchIntroViewShown();
            eventFired = true;
        }
    }

    /// <summary>
    /// Unlocks controls, changes required bool.
    /// </summary>
    void FadeInFinished() {
        if (firstTime) {
            // Only the first fade-in releases the input lock.
            UIManager.instance.UnlockInput(false);
            firstTime = false;
        }
        showInProgress = false;
    }

    /// <summary>
    /// Helper method to fire event when tutorial is active.
    /// </summary>
    void FireEvent() {
        if (!eventFired) {
            matchIntroViewShown();
            eventFired = true;
        }
    }
}
