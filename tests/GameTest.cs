using System.IO;
using System.Linq;
using PlayFab;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh Game scene, cleared PlayerPrefs and cleared stand-in state, and drives it
/// through the engine stand-in's frames and taps as the example does.
/// </summary>
public abstract class GameTest {

	protected GameTest() {
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "cargame-tests-prefs.txt");
		PlayerPrefs.DeleteAll();
		Everyplay.calls.Clear();
		HZAd.Incentivized = new HZAd("rewarded");
		HZAd.Interstitial = new HZAd("interstitial");
		AppStore.paying = false;
		PlayFabClientAPI.TitleData = null;
		PlayFabClientAPI.Players.Clear();
		PlayFabClientAPI.LoggedInAs = null;
		Social.localUser = new LocalUser();
		Social.scores.Clear();
		Application.openedURL = null;
		Engine.Register("Game", GameScene.Build);
		StartGame();
	}

	/// <summary>A start of the game: everything dropped, the scene loaded, one frame.</summary>
	protected static void StartGame() {
		Engine.Reset();
		Engine.Load("Game");
		Engine.Step();
	}

	protected static void Hold(int frames) {
		for (int i = 0; i < frames; i++) Engine.Step(space: true);
	}

	protected static void Wait(int frames) {
		for (int i = 0; i < frames; i++) Engine.Step();
	}

	protected static void Tap(string tag) => Assert.True(Engine.Tap(tag), "nothing tagged " + tag);

	protected static GeneralHandler Handler => GameObject.Find("Scripts").GetComponent<GeneralHandler>();
	protected static GameObject Car => GameObject.FindWithTag("Car");
	protected static Transform CameraAt => Camera.main.transform;
	protected static string Text(string tag) => GameObject.FindWithTag(tag).GetComponent<GUIText>().text;
	protected static int Count(string tag) => Engine.objects.Count(o => o.tag == tag);

	/// <summary>Drives until the car passes x, then lets it stall into the game-over panel.</summary>
	protected static void DriveAndStall(float x) {
		for (int i = 0; i < 5000 && Car.transform.position.x < x; i++) Hold(1);
		for (int i = 0; i < 1000 && !GamePlay.isGameOver; i++) Wait(1);
		Assert.NotNull(GameObject.FindWithTag("GameEnd"));
	}
}
