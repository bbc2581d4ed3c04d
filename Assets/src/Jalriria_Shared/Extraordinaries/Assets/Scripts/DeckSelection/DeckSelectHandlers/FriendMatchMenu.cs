/*
 * Menu for friend matches. It keeps the code field limited to digits and passes the create choice
 * to the state machine. It sends a join request for a typed code and reports progress and errors
 * through a loader icon. The loader is created disabled in Start, enabled for each join attempt
 * and disabled again after two seconds on any failure.
 */
using System;
using UnityEngine;
using GarbeRio;

public class FriendMatchMenu : MonoBehaviour {

	public UITextField codeField;
	/// <summary>
	/// Set while the field text is written back, so the value-changed event that this write may
	/// fire is ignored instead of recursing.
	/// </summary>
	bool processingInput;
	
	LoaderIcon loader;
	
	// Use this for initialization
	void Start ()
	{
		codeField.AddValueChangedDelegate(CodeValueChangedDelegate);

		loader = LoaderIcon.Instantiate();
		loader.Disable();

	}

	void CreateGame()
	{
		StateMachine.Trigger(SM_EVENTS.CreateGame);
	}

	void JoinGame()
	{
		loader.Enable();

		int c;

		bool success = int.TryParse(codeField.Text, out c);

		// Empty or non-numeric text fails TryParse, and a zero code is rejected too, without
		// contacting the server.
		if (!success || c < 1)
		{
			loader.SetFeedbackText(Translations.GetString("CODE_FIELD_EMPTY"), false);
			loader.Disable(2.0f);
			return;
		}

		loader.SetFeedbackText(Translations.GetString("UI_CONNECTING_GAME_CODE"), false);

		// The code is stored before the reply arrives, so it is already set when the join
		// succeeds.
		FriendMatch.joinCode = c;
		MessageCreator._JoinFriendGame(JoinGameReply, 0, c);
	}

	private void JoinGameReply(string error)
	{
		if (error == null)
			StateMachine.Trigger(SM_EVENTS.JoinGame);
		else
		{
			Debug.Log(error);

			// Only the connection-failure error gets its own message; any other server error is
			// shown as an invalid code.
			if (error.Equals(ConnectionManager.ConnectionFailedError))
			{
				loader.SetFeedbackText(Translations.GetString("UI_ERROR_CONNECT_SERVER"), false);
				loader.Disable(2.0f);
			}
			else
			{
				loader.SetFeedbackText(Translations.GetString("UI_INVALID_GAME_CODE"), false);
				loader.Disable(2.0f);
			}
		}
	}

	
	private void CodeValueChangedDelegate(IUIObject obj)
	{
		if (processingInput)
			return;

		UITextField codeTextField = obj as UITextField;
		
		string strValue = codeTextField.Text;
		// Walks backwards so a removal never shifts characters not yet checked. Indices refer to
		// the original text, so "12a3456" loses 6 and 5 (index above 4), keeps 4 and 3, drops 'a',
		// and ends as "1234".
		for (int i = strValue.Length - 1; i >= 0; i--)
		{
			if (!Char.IsDigit(strValue[i]) || i > 4)
				strValue = strValue.Remove(i, 1);
		}

		processingInput = true;
		codeTextField.Text = strValue;
		processingInput = false;
	}
}
