using System.Text.RegularExpressions;

// Format checks of what the player types: e-mail, user name, referral code.
public static class Validation
{
	/// <summary>
	/// Upper-case letters and digits only, 6 to 10 long; lower-case input fails.
	/// </summary>
	static readonly Regex email = new Regex(@"^[A-Za-z0-9._%+\-]+@[A-Za-z0-9\-]+(\.[A-Za-z0-9\-]+)*\.[A-Za-z]{2,}$");
	// letters, digits and _ (the server refuses names under 3 characters; typing starts shorter)
	static readonly Regex userName = new Regex(@"^[A-Za-z0-9_]{1,16}$");
	static readonly Regex referralCode = new Regex(@"^[A-Z0-9]{6,10}$");

	/// <summary>
	/// Null counts as a bad format instead of throwing.
	/// </summary>
	public static bool _EmailFormat(string text)
	{
		return text != null && email.IsMatch(text);
	}

	public static bool _UserNameFormat(string text)
	{
		return text != null && userName.IsMatch(text);
	}

	public static bool _ReferralCodeFormat(string text)
	{
		return text != null && referralCode.IsMatch(text);
	}
}
