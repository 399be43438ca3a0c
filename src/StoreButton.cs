/*
 * Opens the store screen when this object's tk2dUIItem is released. The buy, close and restore
 * handlers are subscribed only while the screen is open. Each buy button records its item and
 * starts C_Buy by name. C_Buy waits for the store to be ready, calls GameStore.StartBuy, and then
 * polls IsProcessingBuy each frame until it returns false.
 */
using UnityEngine;
using System.Collections;
using Soomla.Store.Example;


public class StoreButton : MonoBehaviour 
{
	[SerializeField]
	private tk2dUIItem tokens10Btn;

	[SerializeField]
	private tk2dUIItem tokens50Btn;
	
	[SerializeField]
	private tk2dUIItem tokensUnlimited;

	[SerializeField]
	private tk2dUIItem closeStoreBtn;

	[SerializeField]
	private tk2dUIItem restoreBtn;

	StoreItem selectedPurchaseItem;

	[SerializeField]
	GameObject storeScreen;

	bool _buying = false;

	void Start()
	{
		GetComponent<tk2dUIItem>().OnUp += OpenStore;
	}

	public void OpenStore()
	{
		Debug.Log("OPEN STORE");
		SocialGlobalVar.storeMenuOpen = true;
        storeScreen.SetActive(true);

        // These additions pair with the removals in CloseStore, so the buttons respond only while
        // the screen is shown.
        tokens10Btn.OnUp += StartBuy10;
        tokens50Btn.OnUp += StartBuy50;
        tokensUnlimited.OnUp += StartBuyUnlimited;
        closeStoreBtn.OnUp += CloseStore;
        restoreBtn.OnUp += RestorePurchases;
	}

	public void CloseStore()
	{
		SocialGlobalVar.storeMenuOpen = false;
        storeScreen.SetActive(false);

        tokens10Btn.OnUp -= StartBuy10;
        tokens50Btn.OnUp -= StartBuy50;
        tokensUnlimited.OnUp -= StartBuyUnlimited;
        closeStoreBtn.OnUp -= CloseStore;
        restoreBtn.OnUp -= RestorePurchases;
	}

	void StartBuy10()
	{	
		selectedPurchaseItem = StoreItem.TOKENS10;
		// C_Buy reads selectedPurchaseItem only when it calls StartBuy. A selection made while it
		// waits for the store therefore replaces this one.
		StartCoroutine("C_Buy");
	}

	void StartBuy50()
	{
		selectedPurchaseItem = StoreItem.TOKENS50;
		StartCoroutine("C_Buy");
	}

	void StartBuyUnlimited()
	{
		selectedPurchaseItem = StoreItem.TOKENUNLIMITED;
		StartCoroutine("C_Buy");	
	}

	void RestorePurchases()
	{
		GameStore.Instance.StartRestore();
	}

	IEnumerator C_Buy()
	{	
		// _buying stops a second coroutine from running while one is in progress. Once
		// boughtUnlock is set, no new purchase starts.
		if(_buying || SocialGlobalVar.boughtUnlock)
		{
			yield break;
		}

		_buying = true;
		SocialGlobalVar.isBuying = true;

		while(!SocialGlobalVar.isIAPStoreInstantiated)
		{
			yield return null;
		}		

		Debug.Log("Start Buying...");
		// Set before the purchase starts, so the flag is already up while the store flow is
		// active.
		SocialGlobalVar.blockNextAd = true;
		GameStore.Instance.StartBuy(selectedPurchaseItem);
		while(GameStore.Instance.IsProcessingBuy())
		{
			yield return null;
		}
		Debug.Log("Buy Complete!");

		_buying = false;
		SocialGlobalVar.isBuying = false;
	}
}
