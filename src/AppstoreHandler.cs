/*
 * Passes a given store link to the platform to open.
 */
using UnityEngine;

public class AppstoreHandler : MonoBehaviour {

	public void openAppInStore(string link){
		Application.OpenURL(link);
	}
}
