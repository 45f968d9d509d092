// Stand-in for the app store's billing service that Purchaser calls. Nothing is paid here: every purchase is
// answered unpaid unless a test's own call sets paying. The coin packs are consumables, so a restore finds nothing.
using System;

public static class AppStore {
	public static bool paying;

	public static void Initialize(Action<bool> onInitialized) => onInitialized(true);

	public static void Purchase(string productId, Action<bool> onResult) {
		Console.WriteLine("App store: " + productId + (paying ? " paid" : " not paid"));
		onResult(paying);
	}

	public static void RestoreTransactions(Action<bool> onRestored) {
		Console.WriteLine("App store: nothing to restore");
		onRestored(true);
	}
}
