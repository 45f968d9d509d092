/*
 * Tests for the rewarded video on the game-over panel, the coin window's interstitial and the coin
 * packs. Each test drives a run to a stall with the GameTest helpers, then taps tagged objects.
 * Before those taps it sets the HZAd fill flags or AppStore.paying to choose whether an ad is
 * ready or a purchase goes through. The GameTest constructor puts those values back for the next
 * test.
 */
using UnityEngine;
using Xunit;

public class AdsAndShopTests : GameTest {

	static void OpenCoinWindow() {
		Tap("Garage");
		Tap("GetCoins");
	}

	static bool VideoAdOffShown => GameObject.Find("VideoAdOff").GetComponent<SpriteRenderer>().enabled;

	[Fact]
	public void AdsAreFetchedOnlyOffTheRoadAndAWatchedRewardPaysAndShowsTheBonusOnce() {
		// Neither ad kind reports itself available after 60 frames of driving.
		Hold(60);
		Assert.False(HZAd.Incentivized.IsAvailable() || HZAd.Interstitial.IsAvailable());
		DriveAndStall(60);
		// run is this run's coins and coins the saved total before any reward; run must exceed 20
		// so the doubled values below differ clearly.
		int run = GamePlay.GetCurrentlyCollectedCoins(), coins = GamePlay.GetCoins();
		Assert.True(run > 20);
		Assert.Equal(1f, GameObject.FindWithTag("VideoAd").GetComponent<SpriteRenderer>().color.a);
		// Before a reward the panel shows the run's coins twice; for example, a run of 25 reads
		// "Coins: +25 (+25)".
		Assert.Equal("Coins: +" + run + " (+" + run + ")", Text("GUICoins"));
		Assert.Equal(1, Count("GetMoreCoins"));

		// A watched reward adds the run's coins once more. With a total of 100 and a run of 25,
		// the total becomes 125 and the run count 50, and the GetMoreCoins marker is removed.
		Tap("VideoAd");
		Assert.Equal(coins + run, GamePlay.GetCoins());
		Assert.Equal(2 * run, GamePlay.GetCurrentlyCollectedCoins());
		Assert.StartsWith("Coins: +" + 2 * run + " (+", Text("GUICoins"));
		Assert.Equal(0, Count("GetMoreCoins"));
	}

	[Fact]
	public void WithNoRewardedAdReadyTheButtonIsDimmedAndNothingPlays() {
		// An unfilled rewarded ad stands for "nothing ready", so the button is drawn at half alpha
		// and a tap changes neither the coins nor the alpha.
		HZAd.Incentivized.fill = false;
		DriveAndStall(5);
		int coins = GamePlay.GetCoins();
		Assert.Equal(0.5f, GameObject.FindWithTag("VideoAd").GetComponent<SpriteRenderer>().color.a);
		Tap("VideoAd");
		Assert.Equal(coins, GamePlay.GetCoins());
		Assert.Equal(0.5f, GameObject.FindWithTag("VideoAd").GetComponent<SpriteRenderer>().color.a);
	}

	[Fact]
	public void TheBonusCountStartsAtZeroGrowsByACoinAndByAWatchedReward() {
		Assert.Equal(0, GamePlay.GetInterstitialPlusCoins());
		DriveAndStall(5);
		int run = GamePlay.GetCurrentlyCollectedCoins();
		// The run is kept between 1 and 20 coins so the expected sums below follow this case.
		Assert.InRange(run, 1, 20);
		Assert.Equal(run, GamePlay.GetInterstitialPlusCoins());
		Tap("VideoAd");
		// The bonus count starts at the run's coins, and each reward raises it. With a run of 5,
		// the first tap gives 27 and the second gives 27 + (int)29.7 = 56, while the run count
		// ends at 5+20+5+22 = 52.
		Assert.Equal(run + 22, GamePlay.GetInterstitialPlusCoins());
		Tap("VideoAd");
		Assert.Equal(run + 22 + (int)((run + 22) * 1.1f), GamePlay.GetInterstitialPlusCoins());
		Assert.Equal(run + 20 + run + 22, GamePlay.GetCurrentlyCollectedCoins());
	}

	[Fact]
	public void TheCoinWindowsInterstitialPaysNinetyNineOrShowsItIsOff() {
		DriveAndStall(5);
		int coins = GamePlay.GetCoins();
		OpenCoinWindow();
		// While the interstitial is filled, the off marker stays hidden and a tap pays exactly 99
		// coins.
		Assert.False(VideoAdOffShown);
		Tap("VideoAd");
		Assert.Equal(coins + 99, GamePlay.GetCoins());

		// An unfilled interstitial is swapped in, and the window is reopened through Back and
		// GetCoins so it shows the off marker.
		HZAd.Interstitial = new HZAd("interstitial") { fill = false };
		Tap("Back");
		Tap("GetCoins");
		Assert.True(VideoAdOffShown);
		// The marker is hidden by hand, so the tap itself must turn it back on and pay nothing.
		GameObject.Find("VideoAdOff").GetComponent<SpriteRenderer>().enabled = false;
		Tap("VideoAd");
		Assert.True(VideoAdOffShown);
		Assert.Equal(coins + 99, GamePlay.GetCoins());
	}

	[Fact]
	public void CoinPacksAreAddedOnlyWhenTheStorePays() {
		DriveAndStall(5);
		int coins = GamePlay.GetCoins();
		OpenCoinWindow();
		Tap("Buy1");
		// Because GameTest leaves AppStore.paying false, Buy1 shows the failed notice and Restore
		// adds no coins.
		Assert.NotNull(GameObject.Find("PurchaseFailed"));
		Assert.Null(GameObject.Find("PurchaseVerified"));
		Tap("Restore");
		Assert.Equal(coins, GamePlay.GetCoins());

		AppStore.paying = true;
		string[] packs = { "Buy1", "Buy2", "Buy3", "Buy4", "Buy5" };
		// gives[i] is the amount expected for packs[i]; for example, Buy3 adds 75000.
		int[] gives = { 10000, 25000, 75000, 200000, 500000 };
		for (int i = 0; i < 5; i++) {
			// The window is looked up on each pass because every paid purchase replaces it with a
			// new object.
			GameObject window = GameObject.FindWithTag("GetCoinsObject");
			Tap(packs[i]);
			coins += gives[i];
			Assert.Equal(coins, GamePlay.GetCoins());
			Assert.NotSame(window, GameObject.FindWithTag("GetCoinsObject"));
		}
		Assert.NotNull(GameObject.Find("PurchaseVerified"));
	}
}
