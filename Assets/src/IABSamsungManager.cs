/*
 * Carries store purchases through server confirmation and keeps a saved list of unconfirmed
 * tickets in SaveManager. purchaseSucceeded parses a ticket, saves it, then sends it, and
 * purchaseSucceededConfirmed reports the result through PurchaseEnded. Tickets the server settled,
 * whether accepted or denied, are removed from the list. Tickets left after network or store
 * errors stay saved, and handleUnfinishedPurchases resends each one with the same callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IABSamsungManager : MonoBehaviour
{
    public struct SamsungPurchaseTicket
    {
        public string paymentId;
        public string verifyUrl;
    }

    public static event Action<string> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;
    /// <summary>
    /// Raised with null on a server-confirmed purchase and with an error text otherwise; the empty
    /// default delegate allows raising it with no subscribers.
    /// </summary>
    public static event Action<string> PurchaseEnded = delegate {};
	    
    /// <summary>
    /// purchaseInfo must hold the payment id and the verify URL, split at the first comma; for
    /// "p1,u,x", paymentId is "p1" and verifyUrl is "u,x".
    /// </summary>
    public void purchaseSucceeded(string purchaseInfo)
    {
        SamsungPurchaseTicket sample;
        sample.paymentId = null;
        sample.verifyUrl = null;

        int index = purchaseInfo.IndexOf(",");

        sample.paymentId = purchaseInfo.Substring(0, index);
        sample.verifyUrl = purchaseInfo.Substring(index+1);

        // The ticket is saved before the request is sent, so if no answer arrives,
        // handleUnfinishedPurchases can send it again.
        List<SamsungPurchaseTicket> unfinishedPurchases = SaveManager.GetUnfinishedSamsungPurchases();
        unfinishedPurchases.Add(sample);
        SaveManager.SetUnfinishedSamsungPurchases(unfinishedPurchases);

        MessageCreator._PurchasedInfluenceProduct(purchaseSucceededConfirmed, sample.verifyUrl, sample.paymentId);
    }


    /// <summary>
    /// After a request error or a store or connection error, the ticket stays saved so it can be
    /// retried; success and denial both remove it so it is not sent again.
    /// </summary>
    public void purchaseSucceededConfirmed(string error, GarbeRio.Extraordinaries.Server.StoreError errorCode, List<string> paymentIds)
    {
        if (error != null)
        {
            Debug.Log("purchaseSucceededConfirmed: \n" + error);
            PurchaseEnded("Lost network connection.\n Will auto retry later.");
        }
        else if (errorCode == GarbeRio.Extraordinaries.Server.StoreError.SUCCESS)
        {
            Debug.Log("Purchase confirmed by cabals server: " + paymentIds);
            PurchaseEnded(null);
            ConfirmPurchases(paymentIds);
        }
        else if (errorCode == GarbeRio.Extraordinaries.Server.StoreError.STORE_ERROR || errorCode == GarbeRio.Extraordinaries.Server.StoreError.CONNECTION_ERROR)
        {
            Debug.Log("Store error with transaction:" + paymentIds + " should retry");
            PurchaseEnded(errorCode.ToString());
        }
        else
        {
            Debug.Log("Purchase denied by cabals server: " + paymentIds);
            Debug.LogError(errorCode.ToString());
            PurchaseEnded(errorCode.ToString());
            ConfirmPurchases(paymentIds);
        }
    }

    private void ConfirmPurchases(List<string> paymentIds)
    {
        List<SamsungPurchaseTicket> unfinishedPurchases = SaveManager.GetUnfinishedSamsungPurchases();

        // Walking backwards keeps RemoveAt from shifting entries not yet visited; the break stops
        // comparing against an index that now holds a different ticket.
        for (int i = unfinishedPurchases.Count - 1; i >= 0; --i)
        {
            foreach (string pID in paymentIds)
            {
                if (pID == unfinishedPurchases[i].paymentId)
                {
                    unfinishedPurchases.RemoveAt(i);
                    break;
                }
            }
        }

        SaveManager.SetUnfinishedSamsungPurchases(unfinishedPurchases);
    }

    public void purchaseFailed(string error)
    {
        PurchaseEnded(error);
    }

    public void handleUnfinishedPurchases()
    {
        List<SamsungPurchaseTicket> unfinishedPurchase = SaveManager.GetUnfinishedSamsungPurchases();
        foreach (SamsungPurchaseTicket spt in unfinishedPurchase)
        {
            MessageCreator._PurchasedInfluenceProduct(purchaseSucceededConfirmed, spt.verifyUrl, spt.paymentId);
        }
    }
}
