/*
 * Drives the remove-ads purchase button: it hides itself for users who already own the no-ad
 * purchase and enables itself only once store data with a price is available for its sku. It acts
 * as its own IIAPHelperListener, so store request and purchase results come back to it. Each
 * result hides the loading panel or refreshes the button, and every status change recomputes the
 * top UI strip width.
 */
using System.Collections.Generic;
using UnityEngine;

public class RemoveAdButton : IapPurchaseButton,  IIAPHelperListener
{
  public static readonly string NO_AD_KEY = "wicked.renlavio.no.ad.script";

  void Start()
  {
    // Registers as the listener first so store callbacks arriving later reach this button.
    iApHelperListener = this;
    bool isNoAdPurchasedUser = SceneSingleton<GameManager>.Instance.IsNoAdPurchasedUser();
    if (isNoAdPurchasedUser) {
      gameObject.SetActive(false);
    }
    else {
      gameObject.SetActive(true);
    }
    
    // Run after the visibility change so the strip width matches whether the button is shown.
    SceneSingleton<UIControlManager>.Instance.UpdateTopUIButtonBundleBg();
  }

  void Update()
  {
    
  }

  void UpdateButtonStatus()
  {
    IapData iapData = Singleton<GameDataManager>.Instance.GetIapData(sku);

    // The button is clickable only when the sku has store data and a non-empty price string; a
    // missing entry or an empty price both disable it.
    if (iapData == null)
    {
      SetEnable(false);
    }
    else if (string.IsNullOrEmpty(iapData.price))
    {
      SetEnable(false);
    }
    else
    {
      Debug.Log("UpdateIapButtonStatus :: SKU: " + iapData.Sku + " Price: " + iapData.price);
      SetEnable(true);
    }
    
    SceneSingleton<UIControlManager>.Instance.UpdateTopUIButtonBundleBg();
  }

  public void RequestComplete(List<IapData> _itemList)
  {
    UpdateButtonStatus();
  }

  /// <summary>
  /// A failed request still refreshes the button, which disables it unless price data was already
  /// cached.
  /// </summary>
  public void RequestFailed()
  {
    SceneSingleton<LoadingUIPannel>.Instance.Hide();
    UpdateButtonStatus();
  }

  public void PurchaseComplete(string _sku)
  {
    SceneSingleton<LoadingUIPannel>.Instance.Hide();
  }
  
  public void PurchaseFailed(string _sku)
  {
    SceneSingleton<LoadingUIPannel>.Instance.Hide();
    Debug.Log("Fail to buy iap item");
  }
}
