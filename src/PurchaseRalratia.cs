/*
 * Runs the in-app purchase flow around _isPurchaseProcessing, which blocks new purchases while one
 * is open. InappPurchase sets the flag and asks HiveMain to buy, tagging the request with
 * "serverID <serverName>". HiveMgr.ResultDelegate routes purchase and restore results into the
 * Handle methods. A failed purchase clears the flag; otherwise it stays set until
 * RequestToGameServerEnd finishes the transaction and clears it.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class PurchaseRalratia
{
    public static bool _isPurchaseProcessing;

    public static void InappPurchase(PID.Name productName)
    {
        // A second purchase request while one is open is dropped silently.
        if (_isPurchaseProcessing)
        {
            return;
        }
        _isPurchaseProcessing = true;
        string pid = PID.GetPID(productName);
        if (pid == string.Empty)
        {
            return;
        }
        string additionalInfo = GetAdditionalInfo();
        HiveMain.InappPurchase(pid, additionalInfo);
    }
    public static void RequestInappPurchase()
    {
        HiveMain.InappRestore();
    }
    public static void HandleInappRestoreResult(C2SModule.Parameter arg, C2SModule.Error error)
    {
        bool succeeded = error == null;
        if (succeeded)
        {
            string additionalInfo = arg["additionalInfo"] as string;
            // The tag written by GetAdditionalInfo splits into two parts, e.g. "serverID s1"
            // becomes ["serverID", "s1"]. Only restores tagged with this client's server name go
            // on to RequestToGameServer.
            string[] infoParts = additionalInfo.Split(new char[]
                {
                    ' '
		        });
            if (infoParts.Length == 2)
            {
                // The flag is set for any well-formed tag, even one from another server, which
                // blocks new purchases until RequestToGameServerEnd.
                _isPurchaseProcessing = true;
                if (infoParts[1] == ClientGlobalDefine.serverName)
                {
                    RequestToGameServer(arg);
                }
            }
            else
            {
                string json = Json.Serialize(arg);
                Debug.LogError(string.Format("restoreInfo is null.\n additionalInfo:\n {0}\n jsonSerialized:\n {1}\n", additionalInfo, json));
            }
        }
        else
        {
            Debug.LogError("InappRestoreResult Error.");
        }
    }
    public static void HandleInappPurchaseResult(C2SModule.Parameter arg, C2SModule.Error error)
    {
        bool succeeded = error == null;
        if (succeeded)
        {
            RequestToGameServer(arg);
        }
        else
        {
            // Clearing the flag on every failure lets the player retry. Cancellation shows the
            // cancel text; every other code shows the failure text, and codes other than
            // PurchaseFailed are also logged.
            _isPurchaseProcessing = false;
            C2SModule.Error.Code code = error.code;
            if (code != C2SModule.Error.Code.PurchaseCancelled)
            {
                if (code != C2SModule.Error.Code.PurchaseFailed)
                {
                    Debug.LogError(string.Format("HandleInappPurchaseResult Error.\n error.code: {0}\n error.message: {1}\n", error.code, error.message));
                    ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Purchase", Localization.Get("PurchaseFailOperation"));
                }
                else
                {
                    ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Purchase", Localization.Get("PurchaseFailOperation"));
                }
            }
            else
            {
                ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Purchase", Localization.Get("PurchaseCancleOperation"));
            }
        }
    }
    private static string GetAdditionalInfo()
    {
        return string.Format("serverID {0}", ClientGlobalDefine.serverName);
    }
    private static bool RequestToGameServer(C2SModule.Parameter buyResult)
    {
        // A successful result must contain "receipt" with string GOOGLEPLAY_RECEIPT and
        // GOOGLEPLAY_SIGNATURE entries and a "pid". A missing key or a non-string value throws
        // here.
        System.Collections.Generic.Dictionary<string, object> receiptDict = buyResult["receipt"] as System.Collections.Generic.Dictionary<string, object>;
        string pid = buyResult["pid"] as string;
        string receipt = string.Empty;
        receipt = (string)receiptDict["GOOGLEPLAY_RECEIPT"];
        string signature = (string)receiptDict["GOOGLEPLAY_SIGNATURE"];

        return true;
    }
    /// <summary>
    /// Finishes the SDK transaction and reopens purchasing.
    /// </summary>
    public static bool RequestToGameServerEnd()
    {
        HiveMain.InappFinish();
        _isPurchaseProcessing = false;
        return true;
    }
}
