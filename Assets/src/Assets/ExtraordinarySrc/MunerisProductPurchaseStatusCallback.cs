/*
 * Receives purchase results from the Muneris virtual store, logs them, and reports each outcome
 * through the static PurchaseEnded event. A completed purchase is not reported directly: it goes
 * to the server through MessageCreator, and PurchaseConfirmed raises the event when the server
 * answers. Failures and cancellations raise it at once with a translated message, and the restore
 * callbacks do nothing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Muneris.VirtualStore;

public class MunerisProductPurchaseStatusCallback : IMunerisCallback, IPurchaseStatusCallback
{
	/// <summary>
	/// Subscribers receive null when the server confirms the purchase and a translated message in
	/// every other case; the empty default delegate lets the event be raised with no subscribers.
	/// </summary>
	public static event Action<string> PurchaseEnded = delegate {};


	public void OnPurchaseComplete (ProductPackage productPackage)
	{
		Debug.Log ("Product purchase completed: " + productPackage.PackageId);
        Debug.Log("Cargo:");

        foreach (var key in productPackage.Cargo)
        {
            Debug.Log(key + " = " + productPackage.Cargo[key]);
        }

        // Completion is not reported here: the package id is sent to the server with
        // PurchaseConfirmed as the callback, and that callback raises PurchaseEnded once the
        // server answers.
        MessageCreator._PurchasedInfluenceProductWithMuneris(PurchaseConfirmed, 0, productPackage.PackageId, "IAP", "Purchase");
	}
    
    /// <summary>
    /// A non-null error string takes priority over errorCode; store and connection errors get the
    /// same message as a denial.
    /// </summary>
    public void PurchaseConfirmed(string error, GarbeRio.Extraordinaries.Server.StoreError errorCode, List<string> paymentIds)
    {
        if (error != null)
        {
            Debug.Log("purchaseSucceededConfirmed: \n" + error);
            PurchaseEnded(Translations.GetString(1302));
        }
        else if (errorCode == GarbeRio.Extraordinaries.Server.StoreError.SUCCESS)
        {
            Debug.Log("Purchase confirmed by cabals server: " + paymentIds);
            PurchaseEnded(null);
        }
        else if (errorCode == GarbeRio.Extraordinaries.Server.StoreError.STORE_ERROR || errorCode == GarbeRio.Extraordinaries.Server.StoreError.CONNECTION_ERROR)
        {
            Debug.Log("Store error with transaction:" + paymentIds + " should retry");
            PurchaseEnded(Translations.GetString(1345));
        }
        else
        {
            Debug.Log("Purchase denied by cabals server: " + paymentIds);
            Debug.LogError(errorCode.ToString());
            PurchaseEnded(Translations.GetString(1345));
        }
    }

	public void OnPurchaseFail (ProductPackage productPackage, VirtualStoreException e)
	{
		Debug.Log ("Product purchase failed: " + productPackage.PackageId + "\nError: " + e.Message);
		PurchaseEnded (Translations.GetString (1345));
	}

	public void OnPurchaseCancel (ProductPackage productPackage)
	{
		Debug.Log ("Product purchase cancelled: " + productPackage.PackageId);
		PurchaseEnded (Translations.GetString (1161));
	}
	
	public void OnPurchaseRestoreComplete (ArrayList productPackages)
	{
	}

	public void OnPurchaseRestoreFail (VirtualStoreException e)
	{
	}



}
