/*
 * Starts the premium in-app purchase. After checking connectivity, it shows a progress dialog,
 * sets a static in-progress flag and, one frame later, asks IAP for the non-consumable purchase.
 * The completion callback clears the flag, saves premium on success, reports the result in a
 * dialog and unregisters itself. Confirming the success dialog continues the game as premium, or
 * returns to the previous menu screen.
 */
using Melderel;
using System.Collections;
using UnityEngine;

public class CanvasGoPremium : MonoBehaviour
{
    static protected bool paymentInProgress = false;

    public void BuyPremium()
    {
        // The flag is static, so it blocks a second purchase from any instance until
        // OnPurchaseComplete runs.
        if (paymentInProgress) return;

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            CanvasSwitcher.instance.showConfirmDialog(DIALOG_TYPE.OK, I2.Loc.ScriptLocalization.POPUP.NO_INTERNET_CONNECTION);
            return;
        }

        CanvasSwitcher.instance.showConfirmDialog(DIALOG_TYPE.PROGRESS, I2.Loc.ScriptLocalization.POPUP.IAP_STORE_CONNECTING);

        paymentInProgress = true;
        Coroutiner.Add(StartPurchaseDelayed(gameObject));


    }

    static private IEnumerator StartPurchaseDelayed(GameObject go)
    {
        yield return new WaitForEndOfFrame();
        IAP iap = IAP.Instance;
        iap.onPurchaseComplete = OnPurchaseComplete;
        iap.BuyNonConsumable();
    }

    static private void OnPurchaseComplete(bool status)
    {
        paymentInProgress = false;
        if (status)
        {
            SaveManager.globalSettings.premium = true;
            SaveManager.Save();
            CanvasSwitcher.instance.showConfirmDialog(DIALOG_TYPE.OK, I2.Loc.ScriptLocalization.POPUP.IAP_STORE_SUCCESS, 
                (a) => { Coroutiner.Add(OnPurchaseCompleteDelayed()); });
        } else 
        {
            CanvasSwitcher.instance.showConfirmDialog(DIALOG_TYPE.OK, I2.Loc.ScriptLocalization.POPUP.IAP_STORE_FAILED);
        }
        
        IAP.Instance.onPurchaseComplete = null;
    }

    static private IEnumerator OnPurchaseCompleteDelayed()
    {
        yield return new WaitForEndOfFrame();
        if (CanvasSwitcher.isGame)
        {
            SceneManager.ContinueAsPremium();
        } else
        {
            CanvasSwitcher.instance.showLastScreen(false);
        }
    }
}
