/*
 * Tests for Everyplay recording across scene loads and run pauses, for sharing, and for the
 * TopDistance leaderboard report. Everyplay.calls records the calls in order, and GameTest clears
 * it for each test.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ShareAndLeaderboardTests : GameTest {

	[Fact]
	public void RecordingStartsWithEachSceneAndPausesResumesAndStopsWithTheRun() {
		// Each scene load stops and then restarts recording.
		Assert.Equal(new[] { "StopRecording", "StartRecording" }, Everyplay.calls);
		Hold(60);
		// The three taps pause, resume and pause again, and Restart stops recording twice before
		// starting it.
		Tap("Continue");
		Tap("Continue");
		Tap("Continue");
		Tap("Restart");
		Assert.Equal(new[] { "StopRecording", "StartRecording", "PauseRecording", "ResumeRecording", "PauseRecording",
			"StopRecording", "StopRecording", "StartRecording" }, Everyplay.calls);

		GamePlay.SetIfVideoAvailable(true);
		Tap("Continue");
		Tap("Restart");
		// Restart resets video sharing to unavailable until OnReadyForRecording(true) reports a
		// recording.
		Assert.False(GamePlay.IsVideoSharingAvailable());
		Handler.OnReadyForRecording(true);
		Assert.True(GamePlay.IsVideoSharingAvailable());
	}

	[Fact]
	public void ShareOpensTheVideoModalWhenSharingIsAvailableElseSharesTheTopDistance() {
		DriveAndStall(5);
		Tap("Share");
		// Without a recording, Share sends the top distance as text.
		Assert.Equal("Yuuuuge score... Tremendous!!! Just made " + GamePlay.GetTopDistance() + " meters in #TheCarGame",
			GameObject.FindWithTag("CrossPromotion").GetComponent<NativeShare>().sharedText);

		Handler.OnReadyForRecording(true);
		Everyplay.calls.Clear();
		Tap("Share");
		Assert.Equal(new[] { "PauseRecording", "ShowSharingModal" }, Everyplay.calls);
	}

	[Fact]
	public void TheTopDistanceIsReportedOnEachStartAndTheLeaderboardShowsTheBest() {
		Assert.Equal(0, Social.scores["TopDistance"]);
		DriveAndStall(5);
		// Console output is captured only for the Leaderboard tap and then restored before the
		// check.
		var shown = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(shown);
		Tap("Leaderboard");
		Console.SetOut(console);
		Assert.Contains("Leaderboard TopDistance: best " + GamePlay.GetTopDistance(), shown.ToString());

		// The score is zeroed first, so it can only match after the restart's start reports it
		// again.
		Social.scores["TopDistance"] = 0;
		Tap("Restart");
		Assert.Equal(GamePlay.GetTopDistance(), Social.scores["TopDistance"]);
	}
}
