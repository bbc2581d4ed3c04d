/*
 * Draws an immediate-mode form that logs in or registers with the entered email and password.
 * Pressing the button hides the form, shows a loader and tries to log in. If that fails, it tries
 * to register the same credentials and, on success, logs in again. A successful login waits two
 * seconds and then triggers the default state. A failed registration shows a message, then after
 * two seconds removes the loader and shows the form again.
 */
using System.Collections;
using UnityEngine;

using GarbeRio.GameEngine;
public class LogInGUI : MonoBehaviour {
	
	private string email = "player@studio.example";
	private string password = "YOUR_PASSWORD";
	private string status = "status";
	
	public GameObject loaderPrefab;
	private GameObject loaderGameObject;
	private LoaderIcon loaderScript;
	
	/// <summary>
	/// While true, OnGUI draws nothing, which hides the form during a request and until the failure
	/// delay ends.
	/// </summary>
	private bool disable = false;
	
	private void OnGUI() {
		if(disable == false) {
			float buttonWidth = 300;
			float buttonHeight = 40;
			float buttonStartY = 50;
			float buttonStepOffset = 50;
			int characterLimit = 50;
			
			// Every control is 300 wide and centred at x = Screen.width/2 - 150. Rows start at y
			// 50 and step by 50, so they sit at 50, 100, 150 and 200.
			email = GUI.TextField(new Rect(Screen.width/2-(buttonWidth/2), buttonStartY, buttonWidth, buttonHeight), email, characterLimit);
			password = GUI.PasswordField(new Rect(Screen.width/2-(buttonWidth/2), buttonStartY+buttonStepOffset, buttonWidth, buttonHeight), password, '*', characterLimit);
			if(GUI.Button(new Rect(Screen.width/2-(buttonWidth/2), buttonStartY+buttonStepOffset*2, buttonWidth, buttonHeight), "Log in / Register")) {
				buttonLoginLogin();
			}
			GUI.TextArea(new Rect(Screen.width/2-(buttonWidth/2), buttonStartY+buttonStepOffset*3, buttonWidth, buttonHeight), status, characterLimit);
		}
	}
	
	private void buttonLoginLogin() {
		disable = true;
		loaderGameObject = Instantiate(loaderPrefab, new Vector3(0,0,-10), Quaternion.identity) as GameObject;
		loaderScript = loaderGameObject.GetComponent<LoaderIcon>();
		loaderScript.SetFeedbackText("Contacting server...", false);
		GlobalUIController.playSoundEffect();
		MessageCreator._LogIn(new DelegateResult(LogInReply), email, password);
		status = "Send log in message";
		Debug.Log("Send log in message");
	}
	
	private void LogInReply(string error) {
		if(error == null) {
			loaderScript.SetFeedbackText("Login successful", false);
			Debug.Log("Change state");
			ProceedToMainMenu();
		}
		else {
			Debug.Log("Log in failed: " + error);
			// Any login error, not only an unknown account, leads to a registration attempt with
			// the same credentials.
			MessageCreator._Register(new DelegateRegisterResult(RegisterReply), email, password);
		}
	}
	
	private void RegisterReply(string error, string account) { 
		if(error == null) {
			loaderScript.SetFeedbackText("New account created: " + account, false);
			Debug.Log("New account created");
			MessageCreator._LogIn(new DelegateResult(LogInReply), email, password);
			
		}
		else {
			loaderScript.SetFeedbackText("Login failed - wrong password", false);
			Debug.Log("Wrong password: " + error);
			LoginFailed();
		}
	}
	
	private void LoginFailed() {
		StartCoroutine(DelayRemoveLoader());
	}
	
	private IEnumerator DelayRemoveLoader() {
		yield return new WaitForSeconds(2.0f);
		loaderScript = null;
		Destroy(loaderGameObject);
		disable = false;
	}
	
	private void ProceedToMainMenu() {
		StartCoroutine(DelayStateChange());
	}
	
	private IEnumerator DelayStateChange() {
		yield return new WaitForSeconds(2.0f);
		StateMachine.Trigger(SM_EVENTS.Default);
	}
}
