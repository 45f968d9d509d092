using UnityEngine;

/// <summary>
/// Sells the coin packs through the app store. It survives scene loads, so a restart keeps the
/// started store. A product id ends with the coins it gives: ...buy10000 gives 10000.
/// </summary>
public class Purchaser : MonoBehaviour {

	private bool storeReady;

	void Awake () {
		DontDestroyOnLoad(gameObject);
	}
	
	void Start () {
		AppStore.Initialize(ready => storeReady = ready);
	}
	
	public void BuyProductID(string productId){
		GeneralHandler generalHandler = GameObject.Find("Scripts").GetComponent<GeneralHandler>();
		if(!storeReady){
			generalHandler.OnPurchaseInitializationFailed();
			return;
		}
		AppStore.Purchase(productId, paid => {
			if(paid){
				GamePlay.AddCoins(int.Parse(productId.Substring(productId.LastIndexOf("buy") + 3)));
				generalHandler.OnPurchaseSucceeded();
			}else{
				generalHandler.OnPurchaseFailed();
			}
		});
	}
	
	/// <summary>
	/// The coin packs are consumables, so the store has nothing to give back.
	/// </summary>
	public void RestorePurchases(){
		AppStore.RestoreTransactions(done => Debug.Log("RestorePurchases: " + (done ? "done" : "failed")));
	}
}
