// Stand-in for the device's share plug-in (a component): prints the text it would share and keeps it.
using UnityEngine;

public class NativeShare : MonoBehaviour {
	public string sharedText;

	public void ShareScreenshotWithText(string text) {
		sharedText = text;
		Debug.Log("Share: " + text);
	}
}
