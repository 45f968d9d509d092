/*
 * Keeps the main camera trailing the car horizontally while the game runs, and passes road and
 * background pieces that touch this object's trigger collider to the GeneralHandler.
 */
using UnityEngine;

public class CameraHandler : MonoBehaviour {

	//# = Car
	//* = Own
	
	GameObject Car; //#
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(!GamePlay.isGameOver && Car != null){
	
			Camera.main.transform.position = new Vector3 (Car.transform.position.x + 5, this.transform.position.y, this.transform.position.z);
            
		}
	}
	
	/// <summary>
	/// A null argument falls back to a Car-tagged object, then to the GeneralHandler's CurrentCar.
	/// </summary>
	public void SetCar(GameObject toSet){
		Car = toSet;
		
		if (Car == null){
			Car = GameObject.FindWithTag("Car");
			if (Car == null){
				Car = GameObject.Find ("Scripts").GetComponent<GeneralHandler>().CurrentCar;
			}
		}
	}
	
	void OnTriggerEnter2D (Collider2D coll) {
	
		if(coll.gameObject.tag == "MapRoad" || coll.gameObject.tag == "Background"){
			GameObject.FindWithTag("Scripts").GetComponent<GeneralHandler>().AssetLeftMap(coll.gameObject);
		}
	
	}
}
