/*
 * Turns a Muneris product message into a server confirmation and a result event. On receipt, the
 * bundle quantities are summed and sent with the package id and source to MessageCreator, with
 * MessageConfirmed as the reply handler. That handler raises PurchaseEnded with null on success or
 * with a translated error text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Muneris.VirtualStore;

// Muneris' product messages: packages given outside a store purchase (offer wall rewards, gifts), credited by the game server.
public class MunerisProductMessageCallback : IMunerisCallback, IProductMessageCallback
{
	/// <summary>
	/// Starts with an empty delegate so that raising it needs no null check.
	/// </summary>
	public static event Action<string> PurchaseEnded = delegate {};

	private static MunerisProductMessageCallback instance;

	public static MunerisProductMessageCallback Instance
	{
		get
		{
			if (instance == null)
				instance = new MunerisProductMessageCallback();
			return instance;
		}
	}

	public bool Added { get; private set; }

	// the instance, to be added to Muneris once
	public IMunerisCallback Add()
	{
		Added = true;
		return this;
	}

	public void OnProductMessageReceive(ProductMessage productMessage)
	{
		int quantity = 0;
		foreach (ProductPackageBundle bundle in productMessage.ProductPackageBundles)
		{
			// A bundle without a quantity counts as zero; bundles of 3, none and 2 give 5.
			quantity += bundle.Quantity ?? 0;
		}
		Debug.Log("Product message received: " + productMessage.PackageId + " x" + quantity + " from " + productMessage.Source);
		MessageCreator._PurchasedInfluenceProductWithMuneris(MessageConfirmed, quantity, productMessage.PackageId, productMessage.Source, "ProductMessage");
	}

	private void MessageConfirmed(string error, GarbeRio.Extraordinaries.Server.StoreError errorCode, List<string> paymentIds)
	{
		if (error != null)
		{
			Debug.Log("Product message not confirmed: " + error);
			PurchaseEnded(Translations.GetString(1302));
		}
		else if (errorCode == GarbeRio.Extraordinaries.Server.StoreError.SUCCESS)
		{
			PurchaseEnded(null);
		}
		else
		{
			Debug.LogError("Product message denied by the server: " + errorCode);
			PurchaseEnded(Translations.GetString(1345));
		}
	}
}
