/*
 * Stores a player nickname in an abstract account. The local account replaces the nick on
 * changeNick, while the remote account's constructor and changeNick leave it as passed. The
 * manager component holds an active account and has empty lifecycle hooks.
 */
using UnityEngine;


public abstract class Account
{
	protected string playerNick;

	public abstract void changeNick(string newNick);

	public Account(string aPlayerNick)
	{
		playerNick = aPlayerNick;
	}
}

public class LocalAccount : Account
{

	
	public LocalAccount(string aPlayerNick) : base (aPlayerNick)
	{
	}

	public override void changeNick(string newNick)
	{
		playerNick = newNick;
	}
}

public class RemoteAccount : Account
{

	public RemoteAccount(string aAccountName, string aPlayerNick) : base (aPlayerNick)
	{
		
	}
	
	public override void changeNick(string newNick)
	{
		
	}
}

public class AccountManager : MonoBehaviour {
	private Account activeAccount;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
