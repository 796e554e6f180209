/*
 * Wraps Unity IAP for four products: Awake registers ids 2001 to 2003 as consumable and 2004 as
 * non-consumable, and the store hands back its controller and extension provider through
 * OnInitialized. Until both are stored, purchase requests report failed at once and restores are
 * ignored. Purchases start at OnPurchaseClicked, and the store answers through ProcessPurchase
 * (successed) or OnPurchaseFailed (cancel or failed). Every outcome goes to the one callback set
 * by SetCallback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// 应用内购买(Unity IAP),与AdManager挂在AdObj上
/// </summary>
public class PurchaseManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set in Awake to the component that last woke; other scripts reach the manager through it.
    /// </summary>
    public static PurchaseManager Instance;

    /// <summary>
    /// Receives each outcome: the state, plus the product id as a string, or an empty string for
    /// the closing restore report.
    /// </summary>
    public delegate void PurchaseCallBack(PurchaseState _state, string _id);
    private PurchaseCallBack purchaseCallBack;

    private IStoreController storeController;
    private IExtensionProvider storeExtensionProvider;

    /// <summary>
    /// 商品列表(productType: 0可重复购买, 1只能买一次)
    /// </summary>
    private List<Products> products = new List<Products>
    {
        new Products("2001", 0),
        new Products("2002", 0),
        new Products("2003", 0),
        new Products("2004", 1)
    };

    void Awake()
    {
        Instance = this;
        InitializePurchasing();
    }

    /// <summary>
    /// 初始化商店
    /// </summary>
    private void InitializePurchasing()
    {
        // Keeps a second call, made after the store is ready, from registering the products again.
        if (IsInitialized())
        {
            return;
        }
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        for (int i = 0; i < products.Count; i++)
        {
            // productType 1 maps to NonConsumable, which the store keeps as owned and can restore;
            // any other value maps to Consumable.
            builder.AddProduct(products[i].id, products[i].productType == 1 ? ProductType.NonConsumable : ProductType.Consumable);
        }
        // The answer arrives later through OnInitialized or OnInitializeFailed on this listener.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return storeController != null && storeExtensionProvider != null;
    }

    /// <summary>
    /// 设置购买回调
    /// </summary>
    /// <param name="_callBack"></param>
    public void SetCallback(PurchaseCallBack _callBack)
    {
        // Only one listener is kept, and each call replaces it; with none set, CallBack drops
        // outcomes.
        purchaseCallBack = _callBack;
    }

    /// <summary>
    /// 购买商品
    /// </summary>
    /// <param name="_id"></param>
    public void OnPurchaseClicked(int _id)
    {
        if (!IsInitialized())
        {
            Debug.Log("Purchase not initialized");
            CallBack(PurchaseState.failed, _id.ToString());
            return;
        }
        // The int becomes the store id through ToString, so 2004 requests product "2004".
        storeController.InitiatePurchase(_id.ToString());
    }

    /// <summary>
    /// 恢复购买(已购商品经ProcessPurchase回调successed)
    /// </summary>
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases not initialized");
            return;
        }
        // The restore first reports each owned non-consumable through ProcessPurchase (successed
        // with its id), then this closing report follows.
        storeExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
        {
            Debug.Log("RestorePurchases " + result);
            CallBack(result ? PurchaseState.restored : PurchaseState.failed, string.Empty);
        });
    }

    public void OnInitialized(IStoreController _controller, IExtensionProvider _extensions)
    {
        // Storing both makes IsInitialized true; until then OnPurchaseClicked reports failed.
        storeController = _controller;
        storeExtensionProvider = _extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason _error)
    {
        // Only logs: the store stays uninitialized, so later purchases report failed and restores
        // do nothing.
        Debug.Log("Purchase initialize failed: " + _error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs _args)
    {
        CallBack(PurchaseState.successed, _args.purchasedProduct.definition.id);
        // Complete tells Unity IAP the transaction is finished, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product _product, PurchaseFailureReason _reason)
    {
        Debug.Log("Purchase failed: " + _product.definition.id + " " + _reason);
        // Only a user cancel maps to cancel; every other reason reports failed.
        CallBack(_reason == PurchaseFailureReason.UserCancelled ? PurchaseState.cancel : PurchaseState.failed, _product.definition.id);
    }

    private void CallBack(PurchaseState _state, string _id)
    {
        if (purchaseCallBack != null)
        {
            purchaseCallBack(_state, _id);
        }
    }
}
