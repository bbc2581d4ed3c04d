using UnityEngine;
using System.Collections;
using GarbeRio.GameEngine;

public class MenuHandler : MonoBehaviour {

    #region fields

    #region enums

    // used when setting positions of menu and background
    private enum ANIMATION {
        BIG,
        SMALL
    }
    private enum CAMERAPOS {
        NORMAL,
        MENU
    }
    public enum GAMEMENU_STATES {
        NONE,
        TIMEOUT,
        INTRO,
        RESULT,
        PAUSEMENU
    }

    #endregion

    private delegate void InitializeDelegate();  // used to initialize menu states

    private GAMEMENU_STATES _currentState;          // current state
    private GAMEMENU_STATES stateBeforeTimeout;     // used to remember the state before a timeout occurred

    // game objects
    public GameObject bigBackgroundAnimationGO;
    public GameObject smallBackgroundAnimationGO;
    private MenuBackgroundAnimation bigBackgroundAnimation;
    private MenuBackgroundAnimation smallBackgroundAnimation;
    public GameObject resultScreenPrefab;
    private GameObject resultScreen;
    private GameObject menuHeader;
    private GameObject fadeElement;
    private UIButton backButton;
    private UIButton forfeitButton;
    private MatchIntroView matchIntroView;
    private TimeOutView timeOutView;
    private Transform prefabMainCam;    // for moving the camera
    private Transform iPadBorders;      // also for moving the camera

    // calculated positions
    private Vector3 bigBackgroundAnimVisPos;
    private Vector3 smallBackgroundAnimVisPos;
    private Vector3 menuHeaderVisPos;
    private Vector3 fadeElementVisPos;
	
	// hidden position
    private Vector3 hiddenPos = new Vector3(-150, 300, 0);
    private Vector3 fadeElementVisPos2 = new Vector3(0,0,-49f);

    // Possible results.
    private int result = 1;        // win, lose, draw
    private int result_reason = 1;

    // locks
    private bool fadeOutInProgress = false;

    #endregion

    #region properties

    public GAMEMENU_STATES CurrentState {
        get { return _currentState; }
        private set { _currentState = value; }
    }
    #endregion

    #region mono methods

    void Start() {

        // get some references
        bigBackgroundAnimation = bigBackgroundAnimationGO.transform.GetComponentInChildren<MenuBackgroundAnimation>();
        smallBackgroundAnimation = smallBackgroundAnimationGO.transform.GetComponentInChildren<MenuBackgroundAnimation>();

        // save some references
        bigBackgroundAnimVisPos = bigBackgroundAnimation.transform.position;
        smallBackgroundAnimVisPos = smallBackgroundAnimation.transform.position;

        // references for camera
        prefabMainCam = GameObject.Find("Prefab Main Camera").transform;
        iPadBorders = GameObject.Find("IpadBorders").transform;

        // other parts of menu
        matchIntroView = transform.FindChild("MatchIntroView").GetComponentInChildren<MatchIntroView>();
        timeOutView = transform.FindChild("TimeOutView").GetComponentInChildren<TimeOutView>();

        resultScreen = Instantiate(resultScreenPrefab) as GameObject;
        resultScreen.transform.parent = transform;
        resultScreen.transform.localPosition = new Vector3(-150, 50, 50);
        resultScreen.transform.GetComponentInChildren<ResultScreen>().menuHandler = this;

        menuHeader = transform.FindChild("Menu Header").gameObject;
        menuHeaderVisPos = menuHeader.transform.position;
        backButton = transform.FindChild("menuBackButton").GetComponentInChildren<UIButton>();
        forfeitButton = transform.FindChild("menuForfeitButton").GetComponentInChildren<UIButton>();
        fadeElement = transform.FindChild("FadeElement").gameObject;
        fadeElementVisPos = fadeElement.transform.position;

        // start from initial position and state
        Uninitialize(false);

        // if the tutorial hasn't started, do auto-start.
        // the game starts the tutorials itself in map, use that to view.
        if (!TutorialManager.GameStarted) { InitializeState(GAMEMENU_STATES.INTRO); }

        // done
    }

    #endregion

    #region public methods

    /// <summary>
    /// Tell the game pause menu what state it should be in.
    /// Calls the right uninitialize method if the state doesn't change.
    /// </summary>
    /// <param name="state"></param>
    public void InitializeState(GAMEMENU_STATES state) {
        switch (state) {
            case GAMEMENU_STATES.NONE:
                // reset to default
                Uninitialize(true);
                break;
            case GAMEMENU_STATES.TIMEOUT:
                InitializeTimeout();
                break;
            case GAMEMENU_STATES.INTRO:
                InitializeIntro();
                break;
            case GAMEMENU_STATES.RESULT:
                FadeIn(InitializeResult);
                break;
            case GAMEMENU_STATES.PAUSEMENU:
                FadeIn(InitializePauseMenu);
                break;
            default:
                Uninitialize(true);
                break;
        }
    }

    /// <summary>
    /// Resets the menu to an unintialized state, positioning the camera
    /// in a normal ("no menu") state.
    /// </summary>
    public void Uninitialize() { Uninitialize(true); }

    /// <summary>
    /// Resets the menu to an unintialized state, positioning the camera
    /// if requested so.
    /// </summary>
    public void Uninitialize(bool positionCamera) {
        CurrentState = GAMEMENU_STATES.NONE;
        DeactivateAnimations();
        SetupMenu(1, 1, true, false);
        DisableBackButton();
        DisableForfeitButton();
        matchIntroView.FastDismiss();
        SetFadeElementToHiddenPosition();
        transform.position = new Vector3(-150, 150, 0);
        MainGameUIController.Instance.isPauseMenuOpen = false;

        if (positionCamera) {
            PositionCamera(CAMERAPOS.NORMAL);
        }
    }
    #endregion

    #region private methods

    // methods that setup the menu to some state
    private void InitializeTimeout() {
        // do nothing if timeout is already initialized
        if (CurrentState == GAMEMENU_STATES.TIMEOUT) return;
        // reset previous state if has one
        stateBeforeTimeout = CurrentState;
        if (CurrentState != GAMEMENU_STATES.NONE) {
            Uninitialize(false);
        }
        
        // job well done, we've uninitialized previous state
        CurrentState = GAMEMENU_STATES.TIMEOUT;
        SetupMenu(1632, 1589, false, false);
        PositionCamera(CAMERAPOS.MENU);
        ActivateAnimation(ANIMATION.SMALL);
        
    }

    private void InitializeIntro() {
        // do nothing if intro is already initialized
        if (CurrentState == GAMEMENU_STATES.INTRO) return;
        // reset previous state if has one
        if (CurrentState != GAMEMENU_STATES.NONE) {
            Uninitialize(false);
        }


        CurrentState = GAMEMENU_STATES.INTRO;
        SetupMenu(1, 1, true, false);
        DeactivateAnimations(); // go slow
        PositionCamera(CAMERAPOS.MENU);
        ActivateAnimation(ANIMATION.BIG);
        
    }

    private void InitializeResult() {

        // do nothing if result state is already initialized
        if (CurrentState == GAMEMENU_STATES.RESULT) return;
        // reset previous state if has one
        if (CurrentState != GAMEMENU_STATES.NONE) {
            Uninitialize(false);
        }
        
        CurrentState = GAMEMENU_STATES.RESULT;

        timeOutView.Hide();

        SetupMenu(result, result_reason, false, false);
        PositionCamera(CAMERAPOS.MENU);
        ActivateAnimation(ANIMATION.BIG);

    }

    private void InitializePauseMenu() {
        // do nothing if menu is already initialized
        if (CurrentState == GAMEMENU_STATES.PAUSEMENU) return;
        // reset previous state if has one
        if (CurrentState != GAMEMENU_STATES.NONE) {
            Uninitialize(false);
        }

        CurrentState = GAMEMENU_STATES.PAUSEMENU;
        SetupMenu(1190, 1, false, true);
        matchIntroView.BringIn();
        EnableForfeitButton();
        PositionCamera(CAMERAPOS.MENU);
        ActivateAnimation(ANIMATION.BIG);
    }

    public void MatchResult(int _result, int _result_reason) {
        result = _result;
        result_reason = _result_reason;
    }

    /// <summary>
    /// Sets the title element and hides/shows it. Enables/disables back button
    /// when the title is shown.
    /// </summary>
    /// <param name="title"></param>
    /// <param name="hidden"></param>
    /// <param name="backButtonVisible"></param>
    private void SetupMenu(int title, int subtitle, bool hidden, bool backButtonVisible) {
        // just position the title element in the magical position when
        // we want to hide it
        if (hidden) {
            menuHeader.transform.position = hiddenPos;
            return;
        } else {
            menuHeader.transform.position = menuHeaderVisPos;
            menuHeader.transform.FindChild("LabelTitle").GetComponent<SpriteText>().Text = Translations.GetString(title).ToUpper();
            menuHeader.transform.FindChild("LabelSubTitle").GetComponent<SpriteText>().Text = Translations.GetString(subtitle).ToUpper();
        }

        // the back button: enable when menu has visible and functional options (like some menu buttons),
        // disable when not e.g. in match intro screen or dialog screen that solely requires parsing through
        if (backButtonVisible) {
            EnableBackButton();
        } else {
            DisableBackButton();
        }

    }

    // positions the camera around the menu
    private void PositionCamera(CAMERAPOS pos) {
        switch (pos) {
            case CAMERAPOS.NORMAL:
                prefabMainCam.position = new Vector3(0, 0, -50);
                iPadBorders.position = new Vector3(0, 0, -49.5f);
                break;
            case CAMERAPOS.MENU:
                prefabMainCam.position = new Vector3(-150, 150, -50);
                iPadBorders.position = new Vector3(-150, 150, -49.5f);
                break;
        }
    }

    // called when you start the menu and animation should start
    private void ActivateAnimation(ANIMATION anim) {
        switch (anim) {
            case ANIMATION.BIG:
                bigBackgroundAnimationGO.transform.position = bigBackgroundAnimVisPos;
                bigBackgroundAnimation.UpdateRotationPoint();
                bigBackgroundAnimation.Animate = true;
                break;
            case ANIMATION.SMALL:
                smallBackgroundAnimationGO.transform.position = smallBackgroundAnimVisPos;
                smallBackgroundAnimation.UpdateRotationPoint();
                smallBackgroundAnimation.Animate = true;
                break;
        }
    }

    // called when menu ends, stops animation and hides components 
    private void DeactivateAnimations() {
        bigBackgroundAnimation.Animate = false;
        smallBackgroundAnimation.Animate = false;
        bigBackgroundAnimationGO.transform.position = hiddenPos;
        smallBackgroundAnimationGO.transform.position = hiddenPos;
    }

    private void ShowFadeElement(CAMERAPOS pos, bool animation) {
        float alpha = 1;
        if (animation) alpha = 0;
        SetFadeElementPosition(pos);
        fadeElement.BroadcastMessage("SetColor", new Color(0, 0, 0, alpha),
                                        SendMessageOptions.DontRequireReceiver);
        if (animation) {
            iTweenHelper.TweenToColor(fadeElement,
                new Color(0, 0, 0, 0),
                new Color(0, 0, 0, 1),
                0.25f, 0);
        }
    }

    private void HideFadeElement(bool animation) {

        if (animation) {
            fadeElement.BroadcastMessage("SetColor", new Color(0, 0, 0, 1),
                                        SendMessageOptions.DontRequireReceiver);
            iTweenHelper.TweenToColor(fadeElement,
                new Color(0, 0, 0, 1),
                new Color(0, 0, 0, 0),
                0.25f, 0);
            Invoke("SetFadeElementToHiddenPosition", 0.3f);
        } else {
            SetFadeElementToHiddenPosition();
        }
    }

    private void SetFadeElementPosition(CAMERAPOS pos) {
        switch (pos) {
            case CAMERAPOS.MENU:
                fadeElement.transform.position = fadeElementVisPos;
                break;
            case CAMERAPOS.NORMAL:
                fadeElement.transform.position = fadeElementVisPos2;
                break;
        }
    }

    private void SetFadeElementToHiddenPosition() {
        fadeElement.BroadcastMessage("SetColor", new Color(0, 0, 0, 0),
                                        SendMessageOptions.DontRequireReceiver);
        fadeElement.transform.position = hiddenPos;
    }

    /// <summary>
    /// Dismisses the menu in its current state.
    /// </summary>
    public void Dismiss() {
        switch (CurrentState) {
            case GAMEMENU_STATES.PAUSEMENU:
                    matchIntroView.Dismiss();
                    Invoke("Uninitialize", 1.5f);
                break;
            case GAMEMENU_STATES.RESULT:
                resultScreen.transform.GetComponentInChildren<ResultScreen>().Dismiss();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Forfeits.
    /// </summary>
    public void Forfeit() {
        MainGameUIController.Instance.Forfeit();
    }

    /// <summary>
    /// Called when the user cancels the timeout.
    /// </summary>
    public void TimeOutPrevented() {
        MainGameUIController.Instance.ResetIdleTimer();
        timeOutView.Hide();
        if (stateBeforeTimeout == GAMEMENU_STATES.NONE) {
            Uninitialize(true);
        } else {
            InitializeState(stateBeforeTimeout);
        }
    }

    #endregion

    #region coroutines

    private void FadeIn(InitializeDelegate del) {
        StartCoroutine(FadeInRoutine(del));
    }

    private IEnumerator FadeInRoutine(InitializeDelegate del) {
        UIManager.instance.LockInput();
        ShowFadeElement(CAMERAPOS.NORMAL, true);
        yield return new WaitForSeconds(0.3f);
        SetFadeElementPosition(CAMERAPOS.MENU);
        del();
        yield return new WaitForSeconds(0.05f);
        HideFadeElement(true);
        yield return new WaitForSeconds(0.3f);
        UIManager.instance.UnlockInput(false);
    }

    public void FadeOut() {
        if (!fadeOutInProgress) StartCoroutine(FadeOutRoutine());
    }

    private IEnumerator FadeOutRoutine() {
        fadeOutInProgress = true;
        UIManager.instance.LockInput();
        ShowFadeElement(CAMERAPOS.MENU, true);
        yield return new WaitForSeconds(0.3f);
        PositionCamera(CAMERAPOS.NORMAL);
        SetFadeElementPosition(CAMERAPOS.NORMAL);
        yield return new WaitForSeconds(0.05f);
        HideFadeElement(true);
        yield return new WaitForSeconds(0.3f);
        UIManager.instance.UnlockInput(false);
        Uninitialize(false);
        fadeOutInProgress = false;
    }

    #endregion

    #region back button

    private void EnableBackButton() {
        backButton.Hide(false);
        backButton.gameObject.SetActiveRecursively(true);
        backButton.gameObject.active = true;
    }

    private void DisableBackButton() {
        backButton.Hide(true);
        backButton.gameObject.SetActiveRecursively(false);
        backButton.gameObject.active = false;
    }

    #endregion

    #region forfeit button

    private void EnableForfeitButton() {
        forfeitButton.Hide(false);
        forfeitButton.gameObject.SetActiveRecursively(true);
        forfeitButton.gameObject.active = true;
    }

    private void DisableForfeitButton() {
        forfeitButton.Hide(true);
        forfeitButton.gameObject.SetActiveRecursively(false);
        forfeitButton.gameObject.active = false;
    }

    #endregion

}
