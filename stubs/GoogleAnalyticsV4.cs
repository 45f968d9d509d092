// Stand-in for the Google Analytics plug-in component: prints each hit and keeps it.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour {
	public string bundleVersion;
	public List<string> hits = new List<string>();

	public void StartSession() => Hit("session start, version " + bundleVersion);
	public void LogScreen(string title) => Hit("screen " + title);

	void Hit(string hit) {
		hits.Add(hit);
		Debug.Log("Analytics: " + hit);
	}
}
