/*
 * Holds the game's shared state: two static flags for game over and pause, plus static helpers
 * that read and write PlayerPrefs. Those helpers cover sound, current and best distance, coins,
 * car unlocks, the chosen car, a device ID, pending bonus coins and a video flag. Start resets the
 * run by clearing game over, pausing, and zeroing the current distance and the new-record flag.
 */
using UnityEngine;

public class GamePlay : MonoBehaviour {
	
	public static bool isGameOver;
	public static bool isPaused;
	
	void Start () {
		isGameOver = false;
		isPaused = true;
		ClearCurrentDistance();
		ClearIsNewHighScore();
		
	}
	
	public static bool isSoundOn(){
		if(PlayerPrefs.GetInt("SoundOn", 0) == 1){return true;}
		else{return false;}
	}
	
	public static void TurnSound(bool OnOff){
		if(OnOff){PlayerPrefs.SetInt("SoundOn", 1);}
		else{PlayerPrefs.SetInt("SoundOn", 0);}
	}

	public static void UpdateCurrentDistance(float newDistance){
		// Distances are stored truncated to int; with a best of 10, passing 12.7 stores 12 and
		// sets the new-high-score flag.
		if(PlayerPrefs.GetInt("CurrentDistance", 0) < newDistance){
			PlayerPrefs.SetInt("CurrentDistance", (int)newDistance);
		}
		if(PlayerPrefs.GetInt("TopDistance", 0) < newDistance){
			PlayerPrefs.SetInt("TopDistance", (int)newDistance);
			PlayerPrefs.SetInt("isNewHighScore", 1);
		}
	}
	
	public static void ClearIsNewHighScore(){
		PlayerPrefs.SetInt("isNewHighScore", 0);
	}
	
	public static bool isNewHighScore(){
		if(PlayerPrefs.GetInt("isNewHighScore", 0) == 1){return true;}
		else{return false;}
	}
	
	public static void ClearCurrentDistance(){PlayerPrefs.SetInt("CurrentDistance", 0);}
	
	public static int GetCurrentDistance(){return(PlayerPrefs.GetInt("CurrentDistance", 0));}
	
	public static int GetTopDistance(){return(PlayerPrefs.GetInt("TopDistance", 0));}
	
	public static void AddCoins(int newCoins){
		// Coin totals persist across launches, while CurrentCoin is a separate tally kept until
		// ClearCurrentlyCollectedCoins zeroes it.
		int totalCoins = PlayerPrefs.GetInt("Coin", 0) + newCoins;
		PlayerPrefs.SetInt("Coin", totalCoins);
	}
	
	public static void SpendCoins(int toSpend){
		int totalCoins = PlayerPrefs.GetInt("Coin", 0) - toSpend;
		PlayerPrefs.SetInt("Coin", totalCoins);
	}
	
	public static int GetCoins(){return(PlayerPrefs.GetInt("Coin", 0));}
	
	public static void AddCurrentlyCollectedCoins(int  newCoins){
		int totalCoins = PlayerPrefs.GetInt("CurrentCoin", 0) + newCoins;
		PlayerPrefs.SetInt("CurrentCoin", totalCoins);
	}
	
	public static int GetCurrentlyCollectedCoins(){return(PlayerPrefs.GetInt("CurrentCoin", 0));}
	
	public static void ClearCurrentlyCollectedCoins(){PlayerPrefs.SetInt("CurrentCoin", 0);}
	
	public static bool isCarUnlocked(string carName){
		// Each car's unlock flag is stored under the car's name itself as the key.
		if(PlayerPrefs.GetInt(carName, 0) == 1) return true;
		else return false;
	}
	
	public static void UnlockCar(string carName){
		PlayerPrefs.SetInt(carName, 1);
	}
	
	public static void SetCurrentCarName(string newName){
		PlayerPrefs.SetString("CurrentCarName", newName);
	}
	
	public static string GetUniqueId(){
		return(PlayerPrefs.GetString("uniqueID", string.Empty));
	}
	
	public static void SetUniqueId(string newID){
		PlayerPrefs.SetString("uniqueID", newID);
	}
	
	public static string GetCurrentCarName(){
		// Falls back to "thecar" when no car name was saved.
		return(PlayerPrefs.GetString("CurrentCarName", "thecar"));
	}
	
	public static void SetInterstitialPlusCoins(int coinsToAdd){
		// Passing zero resets the pending count, since zero is then added to a freshly written
		// zero; any other value adds to the stored total.
		if(coinsToAdd == 0){
			PlayerPrefs.SetInt("CoinsToAdd", 0);
		}
		PlayerPrefs.SetInt("CoinsToAdd", GetInterstitialPlusCoins() + coinsToAdd);
	}
	
	public static int GetInterstitialPlusCoins(){
		return(PlayerPrefs.GetInt("CoinsToAdd", 0));
	}
	
	public static bool IsVideoSharingAvailable(){
		if(PlayerPrefs.GetInt("VideoAvailable", 0) == 1){return true;}
		else{return false;}
	}
	
	public static void SetIfVideoAvailable(bool YesOrNo){
		if(YesOrNo){PlayerPrefs.SetInt("VideoAvailable", 1);}
		else{PlayerPrefs.SetInt("VideoAvailable", 0);}
	}
}
