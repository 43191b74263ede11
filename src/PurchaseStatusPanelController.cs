using UnityEngine;

/// <summary>
/// Full-screen status overlay for purchases and restores; persists across scenes and listens to
/// ProductManager events.
/// </summary>
public class PurchaseStatusPanelController : MonoBehaviour {
    public enum PurchaseState {
        None,
        
        Pending,
        Success,
        Failed,
        
        RestorePending,
        RestoreSuccess,
        RestoreFailed,
    }
    
    public UIWidget clickmask;
    public UIWidget pendingWidget;
    public UIWidget successWidget;
    public UIWidget failedWidget;
    
    public UILabel pendingField;
    public UILabel successField;
    public UILabel failedField;
    
    public string purchasePendingText = "Gettings the goods, just a moment ...";
    public string purchaseSuccessText = "Done, thank you for your purchase!";
    public string purchaseFailedText = "Something went wrong, please try again.";
    
    public string restorePendingText = "Looking for your stuff, please hold ...";
    public string restoreSuccessText = "Done, have a nice day!";
    public string restoreFailedText = "Something went wrong, please try again.";
    
    private void Awake() {
        // Kept across scene loads so events arriving during a load still update it.
        DontDestroyOnLoad(this);
        
        ProductManager.PurchaseStarted += HandlePurchaseStarted;
        ProductManager.PurchaseProcessed += HandlePurchaseSuccess;
        
        ProductManager.PurchaseRestoreStarted += HandlePurchaseRestoreStarted;
        ProductManager.PurchaseRestoreSuccess += HandlePurchaseRestoreSuccess;
        ProductManager.PurchaseRestoreFailed += HandlePurchaseRestoreFailed;
        
        ChangePurchaseState(PurchaseState.None);
    }
    
    private void OnDestroy() {
        ProductManager.PurchaseStarted -= HandlePurchaseStarted;
        ProductManager.PurchaseProcessed -= HandlePurchaseSuccess;
        
        ProductManager.PurchaseRestoreStarted -= HandlePurchaseRestoreStarted;
        ProductManager.PurchaseRestoreSuccess -= HandlePurchaseRestoreSuccess;
        ProductManager.PurchaseRestoreFailed -= HandlePurchaseRestoreFailed;
    }
    
    public static void EnsureInstanceIsReady() {
        BBMisc.LoadAdditive("PurchaseStatusPanel (IngameGUI)");
    }
    
    private void ChangePurchaseState(PurchaseState ps) {
        // The click mask blocks input in every state except None.
        clickmask.gameObject.SetActive(!(ps == PurchaseState.None));
        
        pendingWidget.gameObject.SetActive(ps == PurchaseState.Pending || ps == PurchaseState.RestorePending);
        successWidget.gameObject.SetActive(ps == PurchaseState.Success || ps == PurchaseState.RestoreSuccess);
        failedWidget.gameObject.SetActive(ps == PurchaseState.Failed || ps == PurchaseState.RestoreFailed);
        
        switch (ps) {
        case PurchaseState.Pending: pendingField.text = purchasePendingText; break;
        case PurchaseState.RestorePending: pendingField.text = restorePendingText; break;
            
        case PurchaseState.Success: successField.text = purchaseSuccessText; break;
        case PurchaseState.RestoreSuccess: successField.text = restoreSuccessText; break;
            
        case PurchaseState.Failed: failedField.text = purchaseFailedText; break;
        case PurchaseState.RestoreFailed: failedField.text = restoreFailedText; break;
        }
    }
    
    private void HandlePurchaseStarted() {
        ChangePurchaseState(PurchaseState.Pending);
    }
    
    private void HandlePurchaseSuccess(bool aSuccess, BBProduct aProduct, string aMessage, System.Exception e = null) {
        // Coin products jump straight to the result; others show Pending for 0.5 s first.
        if (BBProduct.CoinProducts.Contains(aProduct.productID)) {
            if (aSuccess) ChangePurchaseState(PurchaseState.Success);
            else ChangePurchaseState(PurchaseState.Failed);
            
            // Both branches return to None 2.5 s after the event, independent of any newer
            // purchase.
            TimerClass.Instance.AddEvent(2.5f, null,
                delegate(object obj) {
                    ChangePurchaseState(PurchaseState.None);
                });
        }
        else {
            ChangePurchaseState(PurchaseState.Pending);
            
            TimerClass.Instance.AddEvent(0.5f, null, delegate(object obj) {
                if (aSuccess) ChangePurchaseState(PurchaseState.Success);
                else ChangePurchaseState(PurchaseState.Failed);
            });
            
            TimerClass.Instance.AddEvent(2.5f, null, 
                delegate(object obj) {
                    ChangePurchaseState(PurchaseState.None);
                });
        }
    }
    
    private void HandlePurchaseRestoreStarted() {
        // Purchase results are ignored while a restore runs so restored items do not each flash a
        // purchase message; the handler is added back when the restore ends.
        ProductManager.PurchaseProcessed -= HandlePurchaseSuccess;
        
        ChangePurchaseState(PurchaseState.RestorePending);
    }
    
    private void HandlePurchaseRestoreSuccess() {
        ChangePurchaseState(PurchaseState.RestoreSuccess);
        
        TimerClass.Instance.AddEvent(2.5f, null,
            delegate(object obj) {
                ChangePurchaseState(PurchaseState.None);
                // Re-subscribed only after the 2.5 s result display, so results arriving earlier
                // are missed.
                ProductManager.PurchaseProcessed += HandlePurchaseSuccess;
            });
    }
    
    private void HandlePurchaseRestoreFailed() {
        ChangePurchaseState(PurchaseState.RestoreFailed);
        
        TimerClass.Instance.AddEvent(2.5f, null,
            delegate(object obj) {
                ChangePurchaseState(PurchaseState.None);
                ProductManager.PurchaseProcessed += HandlePurchaseSuccess;
            });
    }
}
