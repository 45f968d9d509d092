/*
 * Runs one play session of a side-scrolling car game: it chains random road segments ahead of the
 * car, recycles pieces that leave the map, ends the run when the camera stops moving, and routes
 * taps on the game-over, garage and coin-shop screens. Run state lives in the static GamePlay
 * class (isGameOver, coins, distance, current car name, bonus), and isGameOver decides which of
 * Update's two branches handles input. Screens are prefabs found by tag, and switching screens
 * instantiates the new root and destroys the old one. Start must run first, because it creates the
 * CrossPromotion object and caches heyzapHandler, which most later methods need.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GeneralHandler : MonoBehaviour {

	/// <summary>
	/// Road segment prefabs grouped by the height they start at; CreateNewMapPart picks from the
	/// array matching the previous segment's ending height, so each array must hold at least one
	/// prefab for any height a segment can end on.
	/// </summary>
	public GameObject[] MapPartsFrom1;
	public GameObject[] MapPartsFrom2;
	public GameObject[] MapPartsFrom3;
	public GameObject[] MapPartsFrom4;
	/// <summary>
	/// Ending height and x position of the newest segment; the next segment is placed 9.12 units
	/// after lastAtX.
	/// </summary>
	private int lastHeight;
	private float lastAtX;
	/// <summary>
	/// Seconds the camera has stood still without a press; a run ends once it passes 1, and setting
	/// it to -3 allows about 4 seconds.
	/// </summary>
	private float timeCounter=0;
	/// <summary>
	/// Camera x times 10, truncated, so a movement under 0.1 units between frames counts as
	/// standing still.
	/// </summary>
	private int lastCamX;
	private int currentCamX;
	public GameObject GameEnd;
	public GameObject Garage;
	public GameObject GetCoinsWindow;

	public Sprite Continue;
	public Sprite Stop;
	public GameObject DistanceGUI;
	public GameObject TopGUI;
	public GameObject MoneyGUI;
	/// <summary>
	/// Each entry needs a CarDetails component; array order is the garage's browsing order.
	/// </summary>
	public GameObject[] Cars;
	public GameObject CurrentCar;
	/// <summary>
	/// The car picture shown in the garage; it is destroyed before the next one is created, so only
	/// one exists.
	/// </summary>
	private GameObject LastCarObject;
	public Sprite CantBuyButtonSprite;
	public Sprite CanBuyButtonSprite;
	public Sprite PlaySprite;
	public Color CanBuyColor;
	public Color CantBuyColor;
	public GameObject Purchaser;
	public GameObject MapDesign;
	public GameObject MapDesign2;
	public GameObject PurchaseFailed;
	public GameObject PurchaseVerified;
	public GameObject CrossPromotionGo;
	public GameObject GetMoreCoins;
	private HeyZapHandler heyzapHandler;

	// Use this for initialization
	void Start () {

		// With lastAtX at -9.12 the first segment lands at x 0 and the five starting ones at 0,
		// 9.12, 18.24, 27.36 and 36.48.
		lastHeight=3;
		lastAtX=-9.12f;
		CreateStartingMap ();
		GamePlay.ClearCurrentDistance ();
		GamePlay.ClearCurrentlyCollectedCoins ();
		GamePlay.SetInterstitialPlusCoins (0);
		// The default car is unlocked on every start, so at least one car is owned.
		GamePlay.UnlockCar ("thecar");
		SetCar (GamePlay.GetCurrentCarName ());


		// Created only when no Purchaser-tagged object exists, so reloading the scene does not add
		// a second one.
		if(GameObject.FindWithTag("Purchaser")==null){
			GameObject.Instantiate(Purchaser);
		}

		// Any earlier recording is stopped here; a new one starts at the end of Start.
		Everyplay.StopRecording ();
		
		if(GameObject.FindWithTag("CrossPromotion")==null){
			GameObject.Instantiate(CrossPromotionGo);
		}
		
		// The lookup cannot come back empty here because the object was created just above if it
		// was missing.
		if(GameObject.FindWithTag("CrossPromotion").GetComponent<CrossPromotion>().isReadyToShow()){
			GameObject.FindWithTag("CrossPromotion").GetComponent<CrossPromotion>().ShowCrossPromoAd();
		}
		
		GameObject.FindWithTag("CrossPromotion").GetComponent<Leaderboard>().ReportScore(GamePlay.GetTopDistance());
		
		heyzapHandler=GameObject.FindWithTag("CrossPromotion").GetComponent<HeyZapHandler>();
		RefreshSound();
		
		// The handler is added on every Start and removed in OnDestroy, so only the current scene's
		// instance stays subscribed to the static event.
		Everyplay.ReadyForRecording += new Everyplay.ReadyForRecordingDelegate(OnReadyForRecording);
		
		// Recording starts only after the ReadyForRecording handler is attached.
		Everyplay.StartRecording ();
	}
	
	/// <summary>
	/// Stores whether recorded video can be shared; the Share tap reads this flag.
	/// </summary>
	public void OnReadyForRecording(bool enabled){
		GamePlay.SetIfVideoAvailable(enabled);
	}
	
	void OnDestroy(){
		Everyplay.ReadyForRecording -= new Everyplay.ReadyForRecordingDelegate(OnReadyForRecording);
	}
	
	/// <summary>
	/// Instantiates the car named by the stored current name, not by the parameter; Start passes
	/// that same stored name. The camera handler on the GarbageCollector-tagged object is given the
	/// new car.
	/// </summary>
	private void SetCar(string carMarketName){
		GameObject playerCar = GameObject.Instantiate(GetCarByName(GamePlay.GetCurrentCarName()),new Vector3(-7.15f,2f,-2),Quaternion.identity);
		GameObject.FindWithTag("GarbageCollector").GetComponent<CameraHandler>().SetCar(playerCar);
		GamePlay.SetCurrentCarName(carMarketName);
	}
	
	/// <summary>
	/// Linear search by CarMarketName; returns null when no entry matches.
	/// </summary>
	private GameObject GetCarByName(string carName){
		for(int i=0;i<Cars.Length;i++){
			if(Cars[i].GetComponent<CarDetails>().CarMarketName==carName){
				return Cars[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the index of the matching car, or 0 when none matches.
	/// </summary>
	private int GetCarNumber(string carName){
		for(int i=0;i<Cars.Length;i++){
			if(Cars[i].GetComponent<CarDetails>().CarMarketName==carName){
				return i;
			}
		}
		return 0;
	}
	
	private void CreateStartingMap(){
		for(int i=0;i<5;i++){
			CreateNewMapPart(lastAtX+9.12f,lastHeight);
		}
	}
	
	/// <summary>
	/// Heights 1 to 4 are handled, one prefab array each.
	/// </summary>
	private void CreateNewMapPart(float atX, int startingFromHeight){
		GameObject newPart=null;
		if(startingFromHeight==1){
			newPart = GameObject.Instantiate(MapPartsFrom1[UnityEngine.Random.Range(0,MapPartsFrom1.Length)],new Vector3(atX,0,0),Quaternion.identity);
		}else if(startingFromHeight==2){
			newPart = GameObject.Instantiate(MapPartsFrom2[UnityEngine.Random.Range(0,MapPartsFrom2.Length)],new Vector3(atX,0,0),Quaternion.identity);
		}else if(startingFromHeight==3){
			newPart = GameObject.Instantiate(MapPartsFrom3[UnityEngine.Random.Range(0,MapPartsFrom3.Length)],new Vector3(atX,0,0),Quaternion.identity);
		}else if(startingFromHeight==4){
			newPart = GameObject.Instantiate(MapPartsFrom4[UnityEngine.Random.Range(0,MapPartsFrom4.Length)],new Vector3(atX,0,0),Quaternion.identity);
		}
		// Parenting under the Map-tagged object groups all segments there.
		newPart.transform.SetParent(GameObject.FindWithTag("Map").transform);
		// The segment's ending height becomes the next starting height, so adjacent pieces join at
		// the same level.
		lastHeight=newPart.GetComponent<MapRoad>().EndingHeight;
		lastAtX=atX;
	}
	
	/// <summary>
	/// A road piece that leaves is replaced by a new one at the far end, so the number of segments
	/// stays at five. A background is moved ahead by 61.2 units instead, for example from local x
	/// 10 to 71.2. Anything else is destroyed.
	/// </summary>
	public void AssetLeftMap(GameObject leftMapGo){
		if(leftMapGo.tag=="MapRoad"){
			CreateNewMapPart(lastAtX+9.12f,lastHeight);
			GameObject.Destroy(leftMapGo);
		}else if(leftMapGo.tag=="Background"){
			Vector3 backgroundPos = leftMapGo.transform.localPosition;
			backgroundPos.x+=61.2f;
			leftMapGo.transform.localPosition = backgroundPos;
		}else{
			GameObject.Destroy(leftMapGo);
		}
	}
	/// <summary>
	/// Child 0 of the Sound object shows when sound is on and child 1 when it is off; the
	/// CrossPromotion audio is muted to match.
	/// </summary>
	private void RefreshSound(){
		if(GameObject.FindWithTag("Sound")!=null){
			GameObject.FindWithTag("Sound").transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = GamePlay.isSoundOn();
			GameObject.FindWithTag("Sound").transform.GetChild(1).GetComponent<SpriteRenderer>().enabled = (!GamePlay.isSoundOn());
		}
		if(GamePlay.isSoundOn()){
			GameObject.FindWithTag("CrossPromotion").GetComponent<AudioSource>().mute=false;
		}else{
			GameObject.FindWithTag("CrossPromotion").GetComponent<AudioSource>().mute=true;
		}
	}
	
	/// <summary>
	/// Opens the garage on the car in use, which is owned, so the price text is cleared. The
	/// picture goes 2.2 units left of the camera at z -45 and is parented to the garage root, so it
	/// goes when the garage is destroyed.
	/// </summary>
	private void GarageGUIPostProcess(){
		heyzapHandler.AllowHeavyLoad(true);
		CurrentCar = GetCarByName(GamePlay.GetCurrentCarName());
        GameObject.FindWithTag("CarTitle").GetComponent<GUIText>().text = CurrentCar.GetComponent<CarDetails>().CarDisplayName;
        GameObject.FindWithTag("CarDetail1").GetComponent<GUIText>().text = "  " + CurrentCar.GetComponent<CarDetails>().CarSpecialty1;
        GameObject.FindWithTag("CarDetail2").GetComponent<GUIText>().text = "  " + CurrentCar.GetComponent<CarDetails>().CarSpecialty2;
		if(LastCarObject!=null){
			GameObject.Destroy(LastCarObject);
		}
		LastCarObject = GameObject.Instantiate(CurrentCar.GetComponent<CarDetails>().CarPicture,new Vector3(Camera.main.transform.position.x-2.2f,-0.33f,-45f),Quaternion.identity);
		LastCarObject.transform.SetParent ( GameObject.FindWithTag("GarageObject").transform );
		GameObject.FindWithTag("CarPrice").GetComponent<GUIText>().text = string.Empty;
	}
	
	/// <summary>
	/// Wraps the index by one array length, so -1 becomes the last car and Cars.Length becomes 0;
	/// this covers the single steps that Left and Right make.
	/// </summary>
	private void LoadCar(int carNumber){
		if(LastCarObject!=null){
			GameObject.Destroy(LastCarObject);
		}
		
		if(carNumber<0){
			carNumber+=Cars.Length;
		}
		if(carNumber>=Cars.Length){
			carNumber-=Cars.Length;
		}

        CurrentCar = Cars[carNumber];
        GameObject.FindWithTag("CarTitle").GetComponent<GUIText>().text = CurrentCar.GetComponent<CarDetails>().CarDisplayName;
        GameObject.FindWithTag("CarDetail1").GetComponent<GUIText>().text = "  " + CurrentCar.GetComponent<CarDetails>().CarSpecialty1;
        GameObject.FindWithTag("CarDetail2").GetComponent<GUIText>().text = "  " + CurrentCar.GetComponent<CarDetails>().CarSpecialty2;
		LastCarObject = GameObject.Instantiate(CurrentCar.GetComponent<CarDetails>().CarPicture,new Vector3(Camera.main.transform.position.x-2.2f,-0.33f,-45f),Quaternion.identity);
		LastCarObject.transform.SetParent ( GameObject.FindWithTag("GarageObject").transform );

		// Owned cars show the Play sprite. Other cars show a price coloured by whether the coins
		// cover it.
		if(GamePlay.isCarUnlocked(Cars[carNumber].GetComponent<CarDetails>().CarMarketName)){
			GameObject.FindWithTag("BuyPlay").GetComponent<SpriteRenderer>().sprite = PlaySprite;
			GameObject.FindWithTag("CarPrice").GetComponent<GUIText>().text = string.Empty;
		}else{
			if(Cars[carNumber].GetComponent<CarDetails>().CarCoinPrice<=GamePlay.GetCoins()){
				GameObject.FindWithTag("BuyPlay").GetComponent<SpriteRenderer>().sprite = CanBuyButtonSprite;
				GameObject.FindWithTag("CarPrice").GetComponent<GUIText>().color = CanBuyColor;
			}else{
				GameObject.FindWithTag("BuyPlay").GetComponent<SpriteRenderer>().sprite = CantBuyButtonSprite;
				GameObject.FindWithTag("CarPrice").GetComponent<GUIText>().color = CantBuyColor;
			}

			// Padding drops one space per extra digit so the price ends in the same place: 50 gets
			// 14 spaces, 1500 gets 12.
			if(Cars[carNumber].GetComponent<CarDetails>().CarCoinPrice<100){
				GameObject.FindWithTag("CarPrice").GetComponent<GUIText>().text = "              " + Cars[carNumber].GetComponent<CarDetails>().CarCoinPrice;
			}else if(Cars[carNumber].GetComponent<CarDetails>().CarCoinPrice<1000){
				GameObject.FindWithTag("CarPrice").GetComponent<GUIText>().text = "             " + Cars[carNumber].GetComponent<CarDetails>().CarCoinPrice;
			}else if(Cars[carNumber].GetComponent<CarDetails>().CarCoinPrice<10000){
				GameObject.FindWithTag("CarPrice").GetComponent<GUIText>().text = "            " + Cars[carNumber].GetComponent<CarDetails>().CarCoinPrice;
			}else{
				GameObject.FindWithTag("CarPrice").GetComponent<GUIText>().text = "           " + Cars[carNumber].GetComponent<CarDetails>().CarCoinPrice;
			}
		}
	}
	
	/// <summary>
	/// Fills the game-over texts; it runs again after each rewarded watch, so it must tolerate
	/// repeated calls.
	/// </summary>
	private void GameEndGUIPostProcess(){
		heyzapHandler.AllowHeavyLoad(true);
		if(GamePlay.isNewHighScore()){
			GameObject.FindWithTag("GameOver").GetComponent<GUIText>().text = "HIGHSCORE!";
		}else{
			GameObject.FindWithTag("GameOver").GetComponent<GUIText>().text = "GAME OVER";
		}
		GameObject.FindWithTag("GUIDistance").GetComponent<GUIText>().text = "Distance: " + GamePlay.GetCurrentDistance() + "m";
		GameObject.FindWithTag("GUICoins").GetComponent<GUIText>().text = "Coins: +" + GamePlay.GetCurrentlyCollectedCoins();
		RefreshSound();
		// The video button is drawn at half opacity while no rewarded ad is ready.
		if(!heyzapHandler.IsRewardedReady()){
			Color newvad = GameObject.FindWithTag("VideoAd").GetComponent<SpriteRenderer>().color;
			newvad.a=0.5f;
			GameObject.FindWithTag("VideoAd").GetComponent<SpriteRenderer>().color = newvad;
		}else{
			Color newvad = GameObject.FindWithTag("VideoAd").GetComponent<SpriteRenderer>().color;
			newvad.a=1f;
			GameObject.FindWithTag("VideoAd").GetComponent<SpriteRenderer>().color = newvad;
			// Above 20 coins this run, the "(+n)" bonus hint is appended once; the ")" check stops
			// repeated calls from appending it again.
			if(GamePlay.GetCurrentlyCollectedCoins()>20){
				if(!GameObject.FindWithTag("GUICoins").GetComponent<GUIText>().text.Contains(")")){
					string newtxt = GameObject.FindWithTag("GUICoins").GetComponent<GUIText>().text;
					newtxt = newtxt + " (+" + GamePlay.GetInterstitialPlusCoins().ToString() + ")";
					GameObject.FindWithTag("GUICoins").GetComponent<GUIText>().text = newtxt;
				}
				// The GetMoreCoins hint goes 2 units below and 1 unit in front of the video
				// button, and only one copy is kept.
				Vector3 watchposition = GameObject.FindWithTag("VideoAd").transform.position;
				watchposition.y-=2;
				watchposition.z-=1;
				if(GameObject.FindWithTag("GetMoreCoins")==null){
					GameObject.Instantiate(GetMoreCoins,watchposition,Quaternion.identity);
				}
			}
		}

	}
	
	/// <summary>
	/// Setting isGameOver moves Update to its menu branch. The game-over screen is centred on the
	/// camera at z -30.
	/// </summary>
	private void ProcessGameOver(){
		Everyplay.PauseRecording ();
		heyzapHandler.AllowHeavyLoad(true);
		GamePlay.isGameOver = true;
		if(GameObject.FindWithTag("Continue")!=null){
			GameObject.FindWithTag("Continue").GetComponent<SpriteRenderer>().sprite = Continue;
		}
		GameObject.Instantiate(GameEnd,new Vector3(Camera.main.transform.position.x,0f,-30),Quaternion.identity);
		GameEndGUIPostProcess();
	}

	/// <summary>
	/// Clears the run state, then reloads the Game scene, so Start runs again and spawns the stored
	/// current car.
	/// </summary>
	private void ProcessRestart(){
		Everyplay.StopRecording ();
		GamePlay.isGameOver = false;
		GamePlay.isPaused = true;
		GamePlay.ClearCurrentDistance ();
		GamePlay.ClearIsNewHighScore ();
		GamePlay.ClearCurrentlyCollectedCoins ();
		GamePlay.SetInterstitialPlusCoins (0);
		SceneManager.LoadScene("Game");
	}
	
	/// <summary>
	/// Closes the game-over screen and resumes play. The counter starts at -3 for a grace period,
	/// and the Continue button hidden by the garage is shown again.
	/// </summary>
	private void ProcessContinue(){
		GameObject.Destroy(GameObject.FindWithTag("GameEnd"));
		GamePlay.isGameOver = false;
		GamePlay.isPaused = false;
		if(GameObject.FindWithTag("Continue")!=null){
			GameObject.FindWithTag("Continue").GetComponent<SpriteRenderer>().sprite = Stop;
		}
		timeCounter = -3;
		GameObject.FindWithTag("Continue").GetComponent<SpriteRenderer>().enabled = true;
		GameObject.FindWithTag("Continue").GetComponent<CircleCollider2D>().enabled = true;
		Everyplay.ResumeRecording ();
		heyzapHandler.AllowHeavyLoad(false);
	}
	
	
	// Update is called once per frame
	void Update () {
		// The coin total is refreshed every frame in both branches.
		MoneyGUI.GetComponent<GUIText>().text = "COINS: " + GamePlay.GetCoins().ToString();
		if(!GamePlay.isGameOver){
			DistanceGUI.GetComponent<GUIText>().text = "DISTANCE: " + GamePlay.GetCurrentDistance().ToString() + "m";
			TopGUI.GetComponent<GUIText>().text = "TOP: " + GamePlay.GetTopDistance().ToString() + "m";
			
			currentCamX = (int)(10*Camera.main.transform.position.x);
			bool stalled = false;
			// A stall counts only after the camera passes x 3, so the start of a run is ignored,
			// and only while no mouse button is held.
			if(currentCamX==lastCamX&&Camera.main.transform.position.x>3){
				if(!Input.GetMouseButton(0)){
					timeCounter+=Time.deltaTime;
					// ProcessGameOver sets isGameOver, so from the next frame the menu branch
					// runs.
					if(timeCounter>1){
						ProcessGameOver();
					}
					stalled = true;
				}
			}
			// Any movement or a held press resets the counter and the reference position.
			if(!stalled){
				timeCounter=0;
				lastCamX=currentCamX;
			}

			// Parallax layers follow the camera at 0.8 and 0.9 of its x, so at camera x 100 they
			// sit at 80 and 90 and seem to scroll slower.
			Vector3 newDesignPosition = MapDesign.transform.position;
			newDesignPosition.x = 0.8f*Camera.main.transform.position.x;
			MapDesign.transform.position = newDesignPosition;

			newDesignPosition = MapDesign2.transform.position;
			newDesignPosition.x = 0.9f*Camera.main.transform.position.x;
			MapDesign2.transform.position = newDesignPosition;



			// A raycast with zero direction returns the collider under the tap point.
			if (Input.GetMouseButtonDown(0)){
				Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Vector2 mousePos2D = new Vector2(mousePos.x, mousePos.y);
				
				RaycastHit2D hit = Physics2D.Raycast(mousePos2D,Vector2.zero);
				if(hit.collider != null){
					// Tapping the Continue button during play opens the game-over screen, where
					// the same button resumes the run.
					if(hit.collider.gameObject.tag=="Continue"){
						ProcessGameOver();
					}
				}
			}
		}else{
			// Any tap removes the GetMoreCoins hint. The tag checks that follow are separate ifs,
			// and the one hit collider's tag picks the action.
			if (Input.GetMouseButtonDown(0)){
				if(GameObject.FindWithTag("GetMoreCoins")!=null){
					GameObject.Destroy(GameObject.FindWithTag("GetMoreCoins"));
				}
				Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Vector2 mousePos2D = new Vector2(mousePos.x, mousePos.y);
				
				RaycastHit2D hit = Physics2D.Raycast(mousePos2D,Vector2.zero);
				if(hit.collider != null){
					if(hit.collider.gameObject.tag=="Restart"){
						ProcessRestart();
					}
					if(hit.collider.gameObject.tag=="VideoAd"){
						// On the game-over screen the button plays a rewarded ad, or dims when
						// none is ready. In the coin window it plays an interstitial, or shows the
						// VideoAdOff marker when none is ready.
						if(GameObject.FindWithTag("GameEnd")!=null){
							if(!heyzapHandler.IsRewardedReady()){
								Color newvad = GameObject.FindWithTag("VideoAd").GetComponent<SpriteRenderer>().color;
								newvad.a=0.5f;
								GameObject.FindWithTag("VideoAd").GetComponent<SpriteRenderer>().color = newvad;
							}else{
								heyzapHandler.ShowRewarded();
							}
						}else if(GameObject.FindWithTag("GetCoinsObject")!=null){
							if(heyzapHandler.IsInterstitialReady()){
								heyzapHandler.ShowInterstitial();
							}else{
								GameObject.Find("VideoAdOff").GetComponent<SpriteRenderer>().enabled=true;
							}
						}
					}
					if(hit.collider.gameObject.tag=="Garage"){
						// The garage takes the game-over screen's position, and the Continue
						// button is hidden and disabled so the run cannot resume behind it.
						GameObject.Instantiate(Garage,GameObject.FindWithTag("GameEnd").transform.position,Quaternion.identity);
						GameObject.Destroy(GameObject.FindWithTag("GameEnd"));
						GarageGUIPostProcess();
						GameObject.FindWithTag("Continue").GetComponent<SpriteRenderer>().enabled = false;
						GameObject.FindWithTag("Continue").GetComponent<CircleCollider2D>().enabled = false;
					}
					if(hit.collider.gameObject.tag=="Leaderboard"){
						GameObject.FindWithTag("CrossPromotion").GetComponent<Leaderboard>().ReportScore(GamePlay.GetTopDistance());
						GameObject.FindWithTag("CrossPromotion").GetComponent<Leaderboard>().ShowLeaderboard();
					}
					if(hit.collider.gameObject.tag=="Share"){
						// Video sharing needs the flag set by OnReadyForRecording; otherwise a
						// screenshot with text is shared.
						if(GamePlay.IsVideoSharingAvailable()){
							Everyplay.PauseRecording ();
							Everyplay.ShowSharingModal();
						}else{
							GameObject.FindWithTag("CrossPromotion").GetComponent<NativeShare>().ShareScreenshotWithText("Yuuuuge score... Tremendous!!! Just made " + GamePlay.GetTopDistance() +" meters in #TheCarGame");
						}

					}
					if(hit.collider.gameObject.tag=="Sound"){
						if(GamePlay.isSoundOn()){
							GamePlay.TurnSound(false);
						}else{
							GamePlay.TurnSound(true);
						}
						RefreshSound();
					}
					if(hit.collider.gameObject.tag=="Continue"){
						ProcessContinue();
					}
					// From the garage, Back returns to the game-over screen; otherwise it is taken
					// to be in the coin window and returns to the garage.
					if(hit.collider.gameObject.tag=="Back"){
						if(GameObject.FindWithTag("GarageObject")!=null){
							GameObject.Instantiate(GameEnd, GameObject.FindWithTag("GarageObject").transform.position, Quaternion.identity);
							GameEndGUIPostProcess();
							GameObject.Destroy(GameObject.FindWithTag("GarageObject"));
							GameObject.FindWithTag("Continue").GetComponent<SpriteRenderer>().enabled=true;
							GameObject.FindWithTag("Continue").GetComponent<CircleCollider2D>().enabled = true;
						}else{
							GameObject.Instantiate(Garage,GameObject.FindWithTag("GetCoinsObject").transform.position,Quaternion.identity);
							GameObject.Destroy(GameObject.FindWithTag("GetCoinsObject"));
							GarageGUIPostProcess();
						}
					}
					if(hit.collider.gameObject.tag=="BuyPlay"){
						// Picking a different owned car stores it and restarts the scene to spawn
						// it. Picking the car in use closes the garage and resumes the run.
						if(GamePlay.isCarUnlocked(CurrentCar.GetComponent<CarDetails>().CarMarketName)){
							if(GamePlay.GetCurrentCarName()!=CurrentCar.GetComponent<CarDetails>().CarMarketName){
								GamePlay.SetCurrentCarName(CurrentCar.GetComponent<CarDetails>().CarMarketName);
								ProcessRestart();
							}else{
								GameObject.Destroy(GameObject.FindWithTag("GarageObject"));
								ProcessContinue();
							}
						}else{
							// Buying unlocks the car, spends the coins, and reloads the same index
							// so the button switches to Play. When the coins are short, nothing
							// happens.
							if(CurrentCar.GetComponent<CarDetails>().CarCoinPrice<=GamePlay.GetCoins()){
								GamePlay.UnlockCar(CurrentCar.GetComponent<CarDetails>().CarMarketName);
								GamePlay.SpendCoins(CurrentCar.GetComponent<CarDetails>().CarCoinPrice);
								LoadCar(GetCarNumber(CurrentCar.GetComponent<CarDetails>().CarMarketName));
							}
						}
					}
					// Left and Right step from the shown car's index, and LoadCar wraps at either
					// end.
					if(hit.collider.gameObject.tag=="Right"){
						LoadCar(GetCarNumber(CurrentCar.GetComponent<CarDetails>().CarMarketName)+1);
					}
					if(hit.collider.gameObject.tag=="Left"){
						LoadCar(GetCarNumber(CurrentCar.GetComponent<CarDetails>().CarMarketName)-1);
					}
					// The coin window replaces the garage at its position; VideoAdOff shows when
					// no interstitial is ready.
					if(hit.collider.gameObject.tag=="GetCoins"){
						GameObject.Instantiate(GetCoinsWindow, GameObject.FindWithTag("GarageObject").transform.position , Quaternion.identity);
						GameObject.Destroy(GameObject.FindWithTag("GarageObject"));
						if(heyzapHandler.IsInterstitialReady()){
							GameObject.Find("VideoAdOff").GetComponent<SpriteRenderer>().enabled=false;
						}else{
							GameObject.Find("VideoAdOff").GetComponent<SpriteRenderer>().enabled=true;
						}
					}
					if(hit.collider.gameObject.tag=="Restore"){
						GameObject.FindWithTag("Purchaser").GetComponent<Purchaser>().RestorePurchases();
					}
					// Each Buy tag maps to one store product; the outcome arrives through the
					// OnPurchase methods below.
					if(hit.collider.gameObject.tag=="Buy1" ||hit.collider.gameObject.tag=="Buy2" ||hit.collider.gameObject.tag=="Buy3" ||hit.collider.gameObject.tag=="Buy4" ||hit.collider.gameObject.tag=="Buy5" ){
						if(hit.collider.gameObject.tag=="Buy1"){
							GameObject.FindWithTag("Purchaser").GetComponent<Purchaser>().BuyProductID("com.solnevik.thecargame.buy10000");
						}
						if(hit.collider.gameObject.tag=="Buy2"){
							GameObject.FindWithTag("Purchaser").GetComponent<Purchaser>().BuyProductID("com.solnevik.thecargame.buy25000");
						}
						if(hit.collider.gameObject.tag=="Buy3"){
							GameObject.FindWithTag("Purchaser").GetComponent<Purchaser>().BuyProductID("com.solnevik.thecargame.buy75000");
						}
						if(hit.collider.gameObject.tag=="Buy4"){
							GameObject.FindWithTag("Purchaser").GetComponent<Purchaser>().BuyProductID("com.solnevik.thecargame.buy200000");
						}
						if(hit.collider.gameObject.tag=="Buy5"){
							GameObject.FindWithTag("Purchaser").GetComponent<Purchaser>().BuyProductID("com.solnevik.thecargame.buy500000");
						}
					}
				}
			}
		}
	}
	public void OnPurchaseInitializationFailed(){
		
	}
	public void OnPurchaseFailed(){
		GameObject.Instantiate(PurchaseFailed,new Vector3(Camera.main.transform.position.x,0f,-90f),Quaternion.identity);
	}
	/// <summary>
	/// A success notice is only shown while a menu screen is open. An open coin window is rebuilt
	/// at the same position, and the notice goes in front of it at z -90.
	/// </summary>
	public void OnPurchaseSucceeded(){
		if(GameObject.FindWithTag("GetCoinsObject")!=null||GameObject.FindWithTag("GameEnd")!=null||GameObject.FindWithTag("GarageObject")!=null){
			if(GameObject.FindWithTag("GetCoinsObject")!=null){
				Vector3 getcoinswinpos = GameObject.FindWithTag("GetCoinsObject").transform.position;
				GameObject.Destroy(GameObject.FindWithTag("GetCoinsObject"));
				GameObject.Instantiate(GetCoinsWindow,getcoinswinpos , Quaternion.identity);
			}
			GameObject.Instantiate(PurchaseVerified,new Vector3(Camera.main.transform.position.x,0f,-90f),Quaternion.identity);
		}
	}

	/// <summary>
	/// Adds 99 coins to the total but not to this run's collected count.
	/// </summary>
	public void OnInterstitialWasWatched(){
		GamePlay.AddCoins (99);
	}
	/// <summary>
	/// The reward is the bonus count, at least 20 coins. Each watch raises the bonus by 110 percent of
	/// the reward, truncated: from a bonus of 0 the rewards are 20, 22, 46, 96. The run coin total
	/// also grows, so the game-over text is then rebuilt.
	/// </summary>
	public void OnRewardedWasWatched(){
		// The reward is the stored bonus, raised to at least 20. From a bonus of 0 the reward is
		// 20 and the new bonus is (int)(20*1.1f) = 22; the next rewards are 22, then 24, then 26.
		int coinstoadd = GamePlay.GetInterstitialPlusCoins ();
		if (coinstoadd < 20) {
			coinstoadd=20;
		}
		GamePlay.AddCoins (coinstoadd);
		GamePlay.AddCurrentlyCollectedCoins (coinstoadd);
		// The raised bonus is the next reward, and it is what the "(+n)" hint displays.
		GamePlay.SetInterstitialPlusCoins ((int)(coinstoadd*1.1f));
		// Rebuilds the game-over texts so the run's coin count includes the reward.
		GameEndGUIPostProcess ();
	}

	
}
