/*
 * Tests for the game-over panel, restart, the Continue/Stop button, the sound toggle and the
 * garage. Most tests first drive a short run to a stall with DriveAndStall. They then tap tagged
 * objects and check texts, sprites and object counts.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest {

	static SpriteRenderer Sprite(string tag) => GameObject.FindWithTag(tag).GetComponent<SpriteRenderer>();

	[Fact]
	public void ARunEndsOnceOnAStallOrOnTheStopButton() {
		DriveAndStall(5);
		// The first run beats a top distance of 0, so the panel reads HIGHSCORE!.
		Assert.Equal("HIGHSCORE!", Text("GameOver"));
		Assert.Equal("Distance: " + GamePlay.GetCurrentDistance() + "m", Text("GUIDistance"));
		Assert.Equal("Coins: +" + GamePlay.GetCurrentlyCollectedCoins(), Text("GUICoins"));
		// While the run is over the button shows the Continue sprite; during a run it shows Stop.
		Assert.Same(Handler.Continue, Sprite("Continue").sprite);
		// Waiting 120 more frames does not add a second panel.
		Wait(120);
		Assert.Equal(1, Count("GameEnd"));

		Tap("Restart");
		Hold(30);
		// Tapping the Stop button mid-run ends that run with GAME OVER rather than HIGHSCORE!, and
		// the distance reads 0m here.
		Tap("Continue");
		Assert.Equal("GAME OVER", Text("GameOver"));
		Assert.Equal("Distance: 0m", Text("GUIDistance"));
		Assert.Equal(1, Count("GameEnd"));
	}

	[Fact]
	public void RestartBuildsANewRunWithoutDoublingTheKeptObjects() {
		DriveAndStall(5);
		GameObject oldCar = Car;
		Tap("Restart");
		// Restart zeroes all three counters and places a new car at x -7.15.
		Assert.Equal(0, GamePlay.GetCurrentDistance());
		Assert.Equal(0, GamePlay.GetCurrentlyCollectedCoins());
		Assert.Equal(0, GamePlay.GetInterstitialPlusCoins());
		Assert.NotSame(oldCar, Car);
		Assert.Equal(-7.15f, Car.transform.position.x, 0.01f);
		// Purchaser and CrossPromotion each appear exactly once, so objects kept across a restart
		// are not doubled.
		Assert.Equal(5, Count("MapRoad"));
		Assert.Equal(0, Count("GameEnd"));
		Assert.Equal(1, Count("Purchaser"));
		Assert.Equal(1, Count("CrossPromotion"));
	}

	[Fact]
	public void ContinueRemovesThePanelAndAStallEndsTheRunOnlyAfterAboutFourSeconds() {
		DriveAndStall(5);
		// After Continue resumes the stalled car, the run survives 200 frames and ends by frame
		// 260.
		Tap("Continue");
		Assert.Equal(0, Count("GameEnd"));
		Assert.Same(Handler.Stop, Sprite("Continue").sprite);
		Wait(200);
		Assert.False(GamePlay.isGameOver);
		Wait(60);
		Assert.Equal(1, Count("GameEnd"));
	}

	[Fact]
	public void SoundFlipsTheSettingTheIconAndTheMute() {
		DriveAndStall(5);
		// Sound starts off with the audio muted. Each tap flips the setting, which of the two
		// child icons is shown, and the mute flag.
		AudioSource audio = GameObject.FindWithTag("CrossPromotion").GetComponent<AudioSource>();
		Transform icons = GameObject.FindWithTag("Sound").transform;
		Assert.True(audio.mute);
		Tap("Sound");
		Assert.True(GamePlay.isSoundOn());
		Assert.True(icons.GetChild(0).GetComponent<SpriteRenderer>().enabled);
		Assert.False(icons.GetChild(1).GetComponent<SpriteRenderer>().enabled);
		Assert.False(audio.mute);
		Tap("Sound");
		Assert.False(GamePlay.isSoundOn());
		Assert.False(icons.GetChild(0).GetComponent<SpriteRenderer>().enabled);
		Assert.True(audio.mute);
	}

	[Fact]
	public void TheGarageStepsThroughTheCarsBuysAndStartsARunWithAnother() {
		DriveAndStall(5);
		// Adding the difference sets the total to exactly 200.
		GamePlay.AddCoins(200 - GamePlay.GetCoins());
		Tap("Garage");
		Assert.Equal(0, Count("GameEnd"));
		Assert.Equal("The Car", Text("CarTitle"));
		Assert.Equal("  Steady", Text("CarDetail1"));
		Assert.Equal("  Cheap to run", Text("CarDetail2"));
		Assert.Single(GameObject.FindWithTag("GarageObject").transform.children, c => c.gameObject.name == "thecarPicture");
		Assert.False(Sprite("Continue").enabled);

		// The Truck costs 12000, more than the 200 held. Its price shows in the can't-buy colour
		// with the can't-buy button sprite, and a tap spends nothing.
		Tap("Left");
		Assert.Equal("Truck", Text("CarTitle"));
		// The price text is padded with leading spaces.
		Assert.Equal("           12000", Text("CarPrice"));
		Assert.Equal(Handler.CantBuyColor, GameObject.FindWithTag("CarPrice").GetComponent<GUIText>().color);
		Assert.Same(Handler.CantBuyButtonSprite, Sprite("BuyPlay").sprite);
		Tap("BuyPlay");
		Assert.Equal(200, GamePlay.GetCoins());

		// The jeep costs 150, so buying it leaves 50 and unlocks it. The button becomes Play and
		// the price text turns empty.
		Tap("Left");
		Assert.Equal("             150", Text("CarPrice"));
		Assert.Equal(Handler.CanBuyColor, GameObject.FindWithTag("CarPrice").GetComponent<GUIText>().color);
		Assert.Same(Handler.CanBuyButtonSprite, Sprite("BuyPlay").sprite);
		Tap("BuyPlay");
		Assert.Equal(50, GamePlay.GetCoins());
		Assert.True(GamePlay.isCarUnlocked("jeep"));
		Assert.Same(Handler.PlaySprite, Sprite("BuyPlay").sprite);
		Assert.Equal("", Text("CarPrice"));

		Tap("Right");
		Tap("Right");
		Assert.Equal("The Car", Text("CarTitle"));
		// Right from The Car reaches the jeep, which Left reached in two steps, so the car list
		// wraps around.
		Tap("Right");
		Tap("BuyPlay");
		// Playing a car from the garage starts a new run with that car.
		Assert.Equal("jeep", GamePlay.GetCurrentCarName());
		Assert.Equal("jeep", Car.GetComponent<CarDetails>().CarMarketName);
		Assert.Equal(0, Count("GarageObject"));
		Assert.False(GamePlay.isGameOver);
	}

	[Fact]
	public void TheGarageGoesBackResumesWithTheCurrentCarAndOpensTheCoinWindow() {
		DriveAndStall(5);
		Tap("Garage");
		// GetCoins swaps the garage for the coin window, and each Back returns one level. The
		// second Back returns to the game-over panel with Continue shown again.
		Tap("GetCoins");
		Assert.Equal(0, Count("GarageObject"));
		Assert.Equal(1, Count("GetCoinsObject"));
		Tap("Back");
		Assert.Equal(0, Count("GetCoinsObject"));
		Assert.Equal("The Car", Text("CarTitle"));
		Tap("Back");
		Assert.Equal(0, Count("GarageObject"));
		Assert.Equal("HIGHSCORE!", Text("GameOver"));
		Assert.True(Sprite("Continue").enabled);

		GameObject car = Car;
		Tap("Garage");
		// BuyPlay on the current car resumes the same car and run instead of building a new one.
		Tap("BuyPlay");
		Assert.Equal(0, Count("GarageObject") + Count("GameEnd"));
		Assert.False(GamePlay.isGameOver);
		Assert.Same(car, Car);
		Assert.Same(Handler.Stop, Sprite("Continue").sprite);
		Assert.True(Sprite("Continue").enabled);
	}
}
