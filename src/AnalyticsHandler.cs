/*
 * Starts an analytics session on this object at scene start and logs the "Playing" screen.
 */
using UnityEngine;

public class AnalyticsHandler : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		GoogleAnalyticsV4 googleAnalytics = GetComponent<GoogleAnalyticsV4>();
		googleAnalytics.bundleVersion = "Android";
		
		googleAnalytics.StartSession();
		googleAnalytics.LogScreen("Playing");
	}
}
