/*
 * Wraps the billing service behind one lazily created instance that records the buy and restore
 * states. Each start and each answer sets the matching state field and raises its event, so
 * listeners see Buying or Restoring first and then the outcome.
 */
using System;

/// <summary>
/// In-app purchases through the platform's billing service; each state change raises its event.
/// </summary>
public class StoreManager
{
    private static StoreManager _instance;

    public event Action BuyStateChanged;
    public event Action RestoreStateChanged;

    public StoreBuyStates storeBuyState = StoreBuyStates.None;
    public StoreRestoreStates storeRestoreState = StoreRestoreStates.None;

    public static StoreManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StoreManager();
            }
            return _instance;
        }
    }

    public bool AreInAppPurchasesAvailable()
    {
        return true;
    }

    public void BuyProduct(string productId)
    {
        this.SetBuyState(StoreBuyStates.Buying);
        // The callback turns the billing answer into Done when paid and Cancel when not.
        Billing.Purchase(productId, (bool paid) => {
            this.SetBuyState(paid ? StoreBuyStates.Done : StoreBuyStates.Cancel);
        });
    }

    public void RestorePurchases()
    {
        this.SetRestoreState(StoreRestoreStates.Restoring);
        // The restored product IDs are not used; any answer reports Done.
        Billing.Restore((string[] productIds) => {
            this.SetRestoreState(StoreRestoreStates.Done);
        });
    }

    private void SetBuyState(StoreBuyStates state)
    {
        this.storeBuyState = state;
        // With no subscribers the state still changes; only the event is skipped.
        if (this.BuyStateChanged != null)
        {
            this.BuyStateChanged();
        }
    }

    private void SetRestoreState(StoreRestoreStates state)
    {
        this.storeRestoreState = state;
        if (this.RestoreStateChanged != null)
        {
            this.RestoreStateChanged();
        }
    }
}
