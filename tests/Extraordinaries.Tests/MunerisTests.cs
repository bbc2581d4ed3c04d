using System;
using System.Collections.Generic;
using System.IO;
using Muneris.VirtualStore;
using UnityEngine;

// The Muneris stand-in and its billing bridge (issue 6), through the game's own Muneris callbacks.
[Collection("Unity host")]
public class MunerisTests
{
	public MunerisTests()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ExtraordinariesMunerisTests");
	}

	// An influence pack bought as Shop buys it (MoveToInfluenceSubstate adds the two callbacks, InfluenceCallback calls
	// VirtualStore.Purchase and then sets its purchase flag): it ends cancelled, on a later frame, and nothing is credited.
	[Fact]
	public void InfluencePurchaseEndsUnpaid()
	{
		MunerisVirtualStoreCallback store = new MunerisVirtualStoreCallback();
		MunerisProductPurchaseStatusCallback purchase = new MunerisProductPurchaseStatusCallback();
		List<string> ended = new List<string>();
		Action<string> loadingStatusChanged = ended.Add;
		MunerisProductPurchaseStatusCallback.PurchaseEnded += loadingStatusChanged;
		Muneris.Muneris.AddCallback(store);
		Muneris.Muneris.AddCallback(purchase);
		try
		{
			VirtualStore.Purchase("influence_1000");
			Assert.Empty(ended);

			Host.RunFrame();
			// the cancel text: Shop's LoadingStatusChanged releases the flag and re-reads the balance, which no one raised
			Assert.Equal(new[] { Translations.GetString(1161) }, ended);
			Host.RunFrame();
			Assert.Single(ended);
		}
		finally
		{
			MunerisProductPurchaseStatusCallback.PurchaseEnded -= loadingStatusChanged;
			Muneris.Muneris.RemoveCallback(purchase);
			Muneris.Muneris.RemoveCallback(store);
		}
	}
}
