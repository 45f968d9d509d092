/*
 * Tests for the cross-promotion that appears on the game's second start, plus one analytics check.
 * The promotion reads CrossPromotionLinkN entries from PlayFab title data, skips titles the player
 * already has, opens the chosen market link and pauses play until a tap. Each entry has the form
 * "title id;iOS link;market link;", as Other and Third show. SecondStart counts as a second start
 * because the GameTest constructor has already started the game once.
 */
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

public class CrossPromotionTests : GameTest {

	const string Other = "OTHER;ios-other;market://other;", Third = "THIRD;ios-third;market://third;";

	/// <summary>Starts the game a second time with this title data and these titles installed; the link opened.</summary>
	static string SecondStart(Dictionary<string, string> titleData, params string[] installed) {
		PlayFabClientAPI.TitleData = titleData;
		// The device's player entry lists the installed title ids as keys, each with an empty
		// record.
		PlayFabClientAPI.Players[SystemInfo.deviceUniqueIdentifier] = installed.ToDictionary(id => id, id => new UserDataRecord());
		StartGame();
		return Application.openedURL;
	}

	[Fact]
	public void DownloadsBeginOnTheSecondStartWithTheStoredDeviceId() {
		// After the first start the counter is 1, and no login or device id exists yet.
		Assert.Equal(1, PlayerPrefs.GetInt("CrossPromoStartUps", 0));
		Assert.False(PlayFabClientAPI.IsClientLoggedIn());
		Assert.Equal("", GamePlay.GetUniqueId());

		PlayFabClientAPI.TitleData = new Dictionary<string, string> { ["CrossPromotionLink2"] = Other };
		StartGame();
		Assert.Equal(2, PlayerPrefs.GetInt("CrossPromoStartUps", 0));
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, GamePlay.GetUniqueId());
		Assert.Equal(GamePlay.GetUniqueId(), PlayFabClientAPI.LoggedInAs);
		// After logging in, the game's own title id appears among the device's titles.
		Assert.Contains(PlayFabSettings.TitleId, PlayFabClientAPI.Players[GamePlay.GetUniqueId()].Keys);
		Assert.Equal("market://other", Application.openedURL);
	}

	[Fact]
	public void TheLinkIsTheFirstGameWhenEligibleElseARandomEligibleOneElseNone() {
		var data = new Dictionary<string, string> { ["CrossPromotionLink1"] = Other, ["CrossPromotionLink2"] = Third };
		// When neither title is installed the first link is used; once OTHER is installed, the
		// second link is used instead.
		Assert.Equal("market://other", SecondStart(data));
		// The URL is cleared before each start so that a null result proves nothing was opened on
		// that start.
		Application.openedURL = null;
		Assert.Equal("market://third", SecondStart(data, "OTHER"));
		Application.openedURL = null;
		// The first link now names the game itself, which makes it ineligible, so a random pick
		// between the other two is accepted.
		data["CrossPromotionLink1"] = PlayFabSettings.TitleId + ";ios;market://self;";
		data["CrossPromotionLink3"] = Other;
		Assert.Contains(SecondStart(data), new[] { "market://other", "market://third" });

		Application.openedURL = null;
		// When every title is installed, when no link key exists, or when there is no title data,
		// nothing opens. The promotion still counts as appeared, and the run is not ended.
		Assert.Null(SecondStart(data, "OTHER", "THIRD"));
		Assert.True(CrossPromotion.appeared);
		Assert.Null(SecondStart(new Dictionary<string, string> { ["Other"] = "value" }));
		Assert.True(CrossPromotion.appeared);
		Assert.Null(SecondStart(null));
		Assert.True(CrossPromotion.appeared);
		Assert.False(GamePlay.isGameOver);
	}

	[Fact]
	public void ThePromotionPausesPlayOpensTheStoreAndWaitsForATapOnce() {
		SecondStart(new Dictionary<string, string> { ["CrossPromotionLink2"] = Other });
		// The promotion ends the run and hides Continue. Holding space for 170 frames leaves the
		// car at its start, x -7.15.
		Assert.True(GamePlay.isGameOver);
		Assert.False(GameObject.FindWithTag("Continue").GetComponent<SpriteRenderer>().enabled);
		Assert.Equal(1, Count("CrossPromo"));
		Assert.Equal("market://other", Application.openedURL);
		Hold(170);
		Assert.Equal(-7.15f, Car.transform.position.x, 0.01f);
		Assert.Equal(0, Count("TapToContinue"));
		// After 20 more frames, the promotion gives way to TapToContinue while time stays stopped.
		Wait(20);
		Assert.Equal(0, Count("CrossPromo"));
		Assert.Equal(1, Count("TapToContinue"));
		Assert.Equal(0, Time.timeScale);

		// A tap on no tag resumes the run, restores time and re-enables the Continue collider.
		Engine.Tap(null);
		Assert.False(GamePlay.isGameOver);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0, Count("TapToContinue"));
		Assert.True(GameObject.FindWithTag("Continue").GetComponent<CircleCollider2D>().enabled);

		// Restarting within the same start does not open the store a second time.
		Application.openedURL = null;
		Tap("Continue");
		Tap("Restart");
		Assert.Null(Application.openedURL);
		Assert.False(GamePlay.isGameOver);
	}

	[Fact]
	public void AnalyticsStartsTheSessionAndLogsThePlayingScreen() {
		GoogleAnalyticsV4 analytics = GameObject.Find("Scripts").GetComponent<GoogleAnalyticsV4>();
		Assert.Equal("Android", analytics.bundleVersion);
		// The session hit carries the bundle version, and the screen hit follows it in that order.
		Assert.Equal(new[] { "session start, version Android", "screen Playing" }, analytics.hits);
	}
}
