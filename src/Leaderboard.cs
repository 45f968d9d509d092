using UnityEngine;

public class Leaderboard : MonoBehaviour {

	public string LeaderboardID = "TopDistance";
	
	/// <summary>
	/// Signs in first when needed. The service keeps the best score reported.
	/// </summary>
	public void ReportScore(int score){
		Social.localUser.Authenticate(success => {
			if(success){
				Social.ReportScore(score, LeaderboardID, reported => {});
			}
		});
	}
	
	public void ShowLeaderboard(){
		Social.ShowLeaderboardUI();
	}
}
