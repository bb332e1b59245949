/*
 * Links Unity IAP purchases to the game server. Start registers the square_1 consumable and
 * initializes purchasing with this object as the listener. OnInitialized keeps the store
 * controller that OnPurchaseClicked then uses. ProcessPurchase sends a matching purchase to
 * HttpHelper.buy, and rewardCallback applies the reply by showing the reward tip and updating the
 * player's square count.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using LitJson;
using BestHTTP;

public class PurchaseManager : MonoBehaviour, IStoreListener
{
    private IStoreController controller;

    //商品ID
    string square1 = "square_1";
    string square2 = "square_2";
    string square3 = "square_3";

    void Start()
    {
        StandardPurchasingModule module = StandardPurchasingModule.Instance();
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);

        builder.AddProduct(square1, ProductType.Consumable);
        UnityPurchasing.Initialize(this, builder);
    }

    //自定义的内部支付函数
    public void OnPurchaseClicked(string productId)
    {
        controller.InitiatePurchase(productId);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {

    }

    //成功之后回调
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        if (String.Equals(e.purchasedProduct.definition.id, square1, StringComparison.Ordinal))
        {
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", e.purchasedProduct.definition.id));

            Singleton<HttpHelper>.Instance.buy(square1, rewardCallback);

        }
        // Complete is returned for every product id, including ids other than square1, so the
        // store treats each purchase as finished at once.
        return PurchaseProcessingResult.Complete;
    }

    //处理奖励
    public void rewardCallback(HTTPRequest request, HTTPResponse response)
    {
        if (response != null)
        {
            Debug.Log("result:" + response.DataAsText);
            RewardResult result = JsonMapper.ToObject<RewardResult>(response.DataAsText);
            if (result.result)
            {
                TipHelper.rewardTip(result.plusSquare);
                // The total comes from the reply and replaces the local count; plusSquare is only
                // shown in the tip, not added.
                PlayerInfo.UserInfo.square = result.square;
            }
        }
    }

    //失败回调
    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        
    }
}
