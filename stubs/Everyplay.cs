// Stand-in for the Everyplay video-recording plug-in. No recorder here: starting a recording reports
// ReadyForRecording(false). Each call is printed and kept in order.
using System;
using System.Collections.Generic;

public static class Everyplay {
	public delegate void ReadyForRecordingDelegate(bool enabled);
	public static event ReadyForRecordingDelegate ReadyForRecording;
	public static List<string> calls = new List<string>();

	static void Did(string call) {
		calls.Add(call);
		Console.WriteLine("Everyplay: " + call);
	}

	public static void StartRecording() {
		Did("StartRecording");
		ReadyForRecording?.Invoke(false);
	}

	public static void StopRecording() => Did("StopRecording");
	public static void PauseRecording() => Did("PauseRecording");
	public static void ResumeRecording() => Did("ResumeRecording");
	public static void ShowSharingModal() => Did("ShowSharingModal");
}
