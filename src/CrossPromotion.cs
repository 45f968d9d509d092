/*
 * Chooses another game to promote and opens its store page on request. From the second launch it
 * logs in to PlayFab and fetches two lists in parallel: the IDs of games the player already has,
 * and the promotion entries. Whichever callback finishes second runs PrepareCrossPromoAd. The
 * static appeared flag ends the process: a download error, no candidate link or a shown ad each
 * set it, and isReadyToShow then returns false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

public class CrossPromotion : MonoBehaviour {
	
	public static bool appeared; //whether the Cross promo has been shown already or not
	string[] CPPlayFabList;
	string[] CPPlayFabGameIDs;
	string[] CPiOSLinks;
	string[] CPGooglePlayLinks;
	string[] CPInstalledGamesPFGameIDs;
	bool installedGameListReady;
	bool crossPromoGamesListReady;
	public GameObject LoadingCrossPromo;
	public GameObject TapToContinue;
	bool crossPromoAdReady;
	string crossPromoLink;
	
	void Awake() {
		// The persisted counter makes the check below false on the first launch only;
		// DontDestroyOnLoad keeps this object and its lists across scene loads.
		PlayerPrefs.SetInt("CrossPromoStartUps", (PlayerPrefs.GetInt("CrossPromoStartUps", 0) + 1));
		DontDestroyOnLoad(gameObject);
		appeared = false;
		installedGameListReady = false;
		crossPromoGamesListReady = false;
		crossPromoAdReady = false;
		crossPromoLink = string.Empty;
		//only start promoting after the second open
		if(PlayerPrefs.GetInt("CrossPromoStartUps", 0) > 1){
			DownloadLists();
		}
	}
	
	private void DownloadLists () {
		if(GamePlay.GetUniqueId() == string.Empty){
			GamePlay.SetUniqueId(SystemInfo.deviceUniqueIdentifier);
		}
		
		// CreateAccount lets a new device ID create its account on first login; on a login error
		// nothing further runs and appeared stays false.
		var request = new LoginWithCustomIDRequest { TitleId = PlayFabSettings.TitleId, CreateAccount = true, CustomId = GamePlay.GetUniqueId()};
		PlayFabClientAPI.LoginWithCustomID(request, result => {
			StartCoroutine(StartLater());
		}, error => {});
    }
	
	private void DownloadInstalledList(){
		var request = new GetUserDataRequest();
		PlayFabClientAPI.GetUserPublisherData(request, resultCallback => {
			// Only the publisher-data keys are kept, as the IDs of games the player has.
			CPInstalledGamesPFGameIDs = new string[resultCallback.Data.Keys.Count];
			resultCallback.Data.Keys.CopyTo(CPInstalledGamesPFGameIDs, 0);
			installedGameListReady = true;
			if(crossPromoGamesListReady){
				PrepareCrossPromoAd();
				}
		}, error => {installedGameListReady = false; appeared = true;});
		
		//update own game Id in the list if it's not already in
		if(!isStringInArray(PlayFabSettings.TitleId, CPInstalledGamesPFGameIDs))
			UpdatePlayFabPlayerProfile(PlayFabSettings.TitleId, Application.productName);
	}
	
	private bool isStringInArray(string isThisString, string[] inThisArray){
		// A null or empty array yields false, so a missing installed list excludes no candidate.
		if(inThisArray != null && inThisArray.Length > 0){
			for(int i = 0; i < inThisArray.Length; ++i){
				if(inThisArray[i] == isThisString)
					return true;
			}
		}
		return false;
	}
	
	private int whereIsStringInArray(string isThisString, string[] inThisArray){
		if(inThisArray != null && inThisArray.Length > 0){
			for(int i = 0; i < inThisArray.Length; ++i){
				if(inThisArray[i] == isThisString)
					return i;
			}
		}
		return -1;
	}
	
	private void DownloadCrossPromotionLists(){
		var request = new GetTitleDataRequest();
        PlayFabClientAPI.GetTitleData(request, dataResult => {
			string[] keysString = new string[dataResult.Data.Keys.Count];
			string[] valuesString = new string[dataResult.Data.Values.Count];
			dataResult.Data.Keys.CopyTo(keysString, 0);
			dataResult.Data.Values.CopyTo(valuesString, 0);
			// Matching keys are counted first to size the four parallel arrays, then filled in a
			// second pass with the same test.
			int crossPromoFields = 0;
			for(int i = 0; i < keysString.Length; ++i){
				if(keysString[i].Contains("CrossPromotionLink"))
					crossPromoFields = crossPromoFields + 1;
			}
			if(crossPromoFields > 0){
				CPPlayFabGameIDs = new string[crossPromoFields];
				CPiOSLinks = new string[crossPromoFields];
				CPGooglePlayLinks = new string[crossPromoFields];
				CPPlayFabList = new string[crossPromoFields];
				crossPromoFields = 0;
				for(int i = 0; i < keysString.Length; ++i){
					if(keysString[i].Contains("CrossPromotionLink")){
						// Each value needs at least three semicolon-terminated fields:
						// "id;ios;android;" gives ID "id", iOS link "ios" and Play link "android";
						// with fewer, IndexOf returns -1 and Substring throws.
						CPPlayFabGameIDs[crossPromoFields] = valuesString[i].Substring(0, valuesString[i].IndexOf(";"));
						string remainingString = valuesString[i].Substring(valuesString[i].IndexOf(";")+1);
						CPiOSLinks[crossPromoFields] = remainingString.Substring(0, remainingString.IndexOf(";"));
						remainingString = remainingString.Substring(remainingString.IndexOf(";")+1);
						CPGooglePlayLinks[crossPromoFields] = remainingString.Substring(0, remainingString.IndexOf(";"));
						CPPlayFabList[crossPromoFields] = keysString[i];
						crossPromoFields = crossPromoFields + 1;
					}
				}
			}
			else{appeared = true;}
			crossPromoGamesListReady = true;
			if(installedGameListReady)
				PrepareCrossPromoAd();
			
		}, dataError => {
				appeared = true;
				crossPromoGamesListReady = false;
			});
	}
	
	private void PrepareCrossPromoAd(){
		bool specialFieldFound = false;
		//have specialField
		if(isStringInArray("CrossPromotionLink1", CPPlayFabList)){
			// The entry keyed exactly "CrossPromotionLink1" wins when its game is neither this
			// title nor already installed.
			int fieldNumber = whereIsStringInArray("CrossPromotionLink1", CPPlayFabList);
			//is not current game			is not installed
			if(PlayFabSettings.TitleId != CPPlayFabGameIDs[fieldNumber] && !isStringInArray(CPPlayFabGameIDs[fieldNumber], CPInstalledGamesPFGameIDs)){
				specialFieldFound = true;
				crossPromoLink = CPGooglePlayLinks[fieldNumber];
			}
		}
		//don't have specialField
		if(!specialFieldFound && CPPlayFabGameIDs != null){
			int randomFieldNumber = -1;
			//count the ids not matching
			int sum = 0;
			// Counts, then collects, the indices of games that are neither this title nor
			// installed; candidates at 0, 2 and 4 give {0, 2, 4}, and the exclusive upper bound of
			// Random.Range picks one of the three evenly.
			for(int i = 0; i < CPPlayFabGameIDs.Length; ++i){
				//is not current game			and is not installed
				if(CPPlayFabGameIDs[i] != PlayFabSettings.TitleId && !isStringInArray(CPPlayFabGameIDs[i], CPInstalledGamesPFGameIDs)){
					sum = sum + 1;
				}
			}
			
			//create an array with them
			int[] filteredNumbers = new int[sum];
			sum = 0;
			for(int i = 0; i < CPPlayFabGameIDs.Length; ++i){
				//is not current game			and is not installed
				if(CPPlayFabGameIDs[i] != PlayFabSettings.TitleId && !isStringInArray(CPPlayFabGameIDs[i], CPInstalledGamesPFGameIDs)){
					filteredNumbers[sum] = i;
					sum = sum + 1;
				}
			}
			if(filteredNumbers.Length > 0){
				if(filteredNumbers.Length > 1){
					randomFieldNumber = filteredNumbers[Random.Range(0, filteredNumbers.Length)];
				}
				else{
					randomFieldNumber = filteredNumbers[0];
				}
			}

			if(randomFieldNumber != -1){
				crossPromoLink = CPGooglePlayLinks[randomFieldNumber];
			}
		}
		// An empty link means nothing qualified, so appeared stops any later attempt.
		if(crossPromoLink == string.Empty)
		{
			appeared = true;
		}
		crossPromoAdReady = true;
		// Clearing both list flags stops isReadyToShow from preparing again; crossPromoAdReady now
		// decides readiness.
		crossPromoGamesListReady = false;
		installedGameListReady = false;
		Debug.Log("crossPromoLink: " + crossPromoLink);
	}
	
	/// <summary>
	/// Writes one publisher-data pair of game ID to name, the same keys DownloadInstalledList reads
	/// as installed games; both callbacks are empty.
	/// </summary>
	private void UpdatePlayFabPlayerProfile (string PlayFabGameId, string GameName) {
        var request = new UpdateUserDataRequest();
        Dictionary<string, string> testData = new Dictionary<string, string>();
        testData.Add(PlayFabGameId, GameName);
        request.Data = testData;
        PlayFabClientAPI.UpdateUserPublisherData(request, result => {}, error => {});
    }
	
	/// <summary>
	/// Returns true only once an ad is prepared and none has shown; if both lists arrived but
	/// preparation has not run, this call runs it and still returns false.
	/// </summary>
	public bool isReadyToShow(){
		if(!appeared){
			if(crossPromoAdReady)
				return true;
			else
			if(crossPromoGamesListReady && installedGameListReady)
				PrepareCrossPromoAd();
		}
		return false;
	}
	
	public void ShowCrossPromoAd(){
		// isGameOver halts CarHandler and CameraHandler updates while the store is open; appeared
		// makes isReadyToShow return false from now on.
		GamePlay.isPaused = true;
		GamePlay.isGameOver = true;
		GameObject.FindWithTag("Continue").GetComponent<SpriteRenderer>().enabled = false;
		GameObject.FindWithTag("Continue").GetComponent<CircleCollider2D>().enabled = false;
		
		appeared = true;
		Instantiate (LoadingCrossPromo, new Vector3(Camera.main.transform.position.x, 0, -50), Quaternion.identity);
		
		GameObject.Find("Scripts").GetComponent<AppstoreHandler>().openAppInStore(crossPromoLink);
		
		StartCoroutine(WaitForReturn());
	}
	
	IEnumerator WaitForReturn (){
		yield return new WaitForSeconds(3);
		// The time scale is saved before freezing and restored after the tap; the yield-null loop
		// still polls input each frame while time is zero.
		float timeSpeed = Time.timeScale;
		if(GameObject.FindWithTag("CrossPromo") != null){
			Destroy(GameObject.FindWithTag("CrossPromo"));
		}
		Time.timeScale = 0;
		Instantiate (TapToContinue, new Vector3(Camera.main.transform.position.x, 0, -50), Quaternion.identity);
		while(!Input.GetMouseButtonDown(0)){
			yield return null;
		}
		GamePlay.isPaused = false;
		GamePlay.isGameOver = false;
		Time.timeScale = timeSpeed;
		if(GameObject.FindWithTag("TapToContinue") != null){
			Destroy(GameObject.FindWithTag("TapToContinue"));
		}
		
		GameObject.FindWithTag("Continue").GetComponent<SpriteRenderer>().enabled = true;
		GameObject.FindWithTag("Continue").GetComponent<CircleCollider2D>().enabled = true;
		yield return null;
	}
	
	IEnumerator StartLater (){
		// Both downloads start together only after a successful login and may finish in either
		// order.
		if(PlayFabClientAPI.IsClientLoggedIn()){
			Debug.Log("Started the Downloads");
			DownloadInstalledList();
			DownloadCrossPromotionLists();
		}
		else{
			Debug.Log("Client is not logged in");
		}
		
		yield return null;
	}
}
