/*
 * Tests the support code without a server. It covers language switching and what that does to
 * looked-up texts, the saved language and change listeners. It also checks the texts of tips and
 * of a zoomed card, and the register screen's email and user-name checks, both called directly and
 * through a register screen built in code. The language is static state, so tests that read texts
 * set it first.
 */
using System;
using System.IO;
using UnityEngine;

// The game's support classes: the language switch and the input checks of the register screen.
[Collection("Unity host")]
public class SupportTests
{
	public SupportTests()
	{
		// A folder of this class's own, so the language saved on a switch lands here.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ExtraordinariesSupportTests");
	}

	[Fact]
	public void SwitchingTheLanguageReReadsTheTexts()
	{
		int changes = 0;
		// Counts raised change events; the count must be 2 at the end, one for each switch
		// including the fallback.
		Translations.LanguageChangedDelegate changed = () => changes++;
		Translations.LanguageChangedEvent += changed;
		try
		{
			// what a language button of LanguageMenuHandler does: the language named by the button's object
			Translations.ChangeLanguage("de_DE");
			Assert.Equal(Languages.de_DE, Translations.CurrentLanguage);
			Assert.Equal("Dein Zug", Translations.GetString(1174));
			Assert.Equal("Spiel beenden?", Translations.GetString(Translations.TranslationKey.QUIT_QUESTION));
			Assert.Equal("Tutorial 2: Kämpfen.", Translations.GetString(3072));	// the tutorial's texts too
			// The switch is also saved, and read back as a system language.
			Assert.Equal(SystemLanguage.German, SaveManager.GetLanguage());

			// a language without a texts file falls back to English
			Translations.ChangeLanguage("fi_FI");
			// The requested language is replaced by English, not kept.
			Assert.Equal(Languages.en_US, Translations.CurrentLanguage);
			Assert.Equal("Your turn", Translations.GetString(1174));
			Assert.Equal("Finding an opponent...", Translations.GetString("UI_FINDING_GAME"));
			// LEVEL_TEXT is a format string that takes the level as its argument.
			Assert.Equal("LEVEL 3", string.Format(Translations.GetString(Translations.LEVEL_TEXT), 3));
			Assert.Equal(2, changes);
		}
		finally
		{
			// Removed in finally, so a failed assert leaves no listener counting later tests'
			// switches.
			Translations.LanguageChangedEvent -= changed;
		}
	}

	[Fact]
	public void TheDominationAndStrongholdTipsNameWhatTheyPointAt()
	{
		// Set because another test may have left German in place.
		Translations.ChangeLanguage("en_US");
		Tip domination = Tip._CreateTip(Tip.TIP_ID.DOMINATION_PLAYER, Vector3.zero);
		Tip stronghold = Tip._CreateTip(Tip.TIP_ID.STRONGHOLD_OPPONENT, Vector3.zero);
		// A tenth of a second of frames for the tips to fill in their texts.
		UnityEngine.Host.RunFor(0.1f);
		Assert.Contains("Your domination", domination.tipText.Text);
		Assert.Contains("Enemy stronghold", stronghold.tipText.Text);
	}

	// A unit's zoomed card (job 6) writes its special feature before its ability.
	[Fact]
	public void TheZoomedCardShowsTheUnitsSpecialFeature()
	{
		new StaticInitializer();
		Translations.ChangeLanguage("en_US");
		IfZoomedCard zoomed = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("CardStuff/zoomedCardPrefab"))).GetComponent<IfZoomedCard>();
		zoomed.Card = GarbeRio.GameEngine.CardManager.GetCopyOfCard(4);
		// StartsWith checks that the special feature comes first, before the ability text.
		Assert.StartsWith("Adjacent enemy units cannot move.", zoomed.txtAbilityDescription.Text);
	}

	[Fact]
	public void RegisteringRefusesABadEmailAndUserName()
	{
		Assert.False(Validation._EmailFormat("player@example"));
		Assert.False(Validation._UserNameFormat("no spaces"));
		Assert.True(Validation._EmailFormat("player@example.com") && Validation._UserNameFormat("Player_1"));

		// A valid user name, so the refusal can come only from the email.
		Assert.Equal(Translations.GetString(FLOW_TXT.AccountMenu_ErrorInvalidEmail), Register("Player_1", "player@example"));
		// A valid email, so the user-name check is the one that refuses.
		Assert.Equal(Translations.GetString(FLOW_TXT.ErrorReason_26), Register("no spaces", "player@example.com"));
	}

	// The register screen as its scene holds it, its button pressed; returns the loader's text.
	static string Register(string userName, string email)
	{
		GameObject menu = new GameObject("RegisterMenu");
		foreach (string field in new[] { "TextFieldAccountName", "TextFieldEmail", "TextFieldPassword", "TextFieldPasswordVerify" })
			Child(menu, field).AddComponent<UITextField>();
		foreach (string button in new[] { "RegisterButton", "FacebookLoginButton", "CancelButton" })
			Child(menu, button).AddComponent<UIButton>();
		foreach (string label in new[] { "LabelPassword", "LabelPasswordVerify" })
			Child(menu, label).AddComponent<SpriteText>();
		// Components are added after the children exist, so they can find them.
		menu.AddComponent<RegisterMenu>();
		LoginHandler handler = menu.AddComponent<LoginHandler>();
		menu.transform.FindChild("TextFieldAccountName").GetComponent<UITextField>().Text = userName;
		menu.transform.FindChild("TextFieldEmail").GetComponent<UITextField>().Text = email;
		// The verify field is left empty.
		menu.transform.FindChild("TextFieldPassword").GetComponent<UITextField>().Text = "secret";

		handler.RegisterPressed();
		// The feedback text is read right after the press, while the loader shows it.
		string text = GameObject.Find("Loader(Clone)").transform.FindChild("FeedbackText").GetComponent<SpriteText>().Text;
		UnityEngine.Object.Destroy(menu);
		// Four seconds of frames run before the next call builds its own menu.
		Host.RunFor(4f);
		return text;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}
}
