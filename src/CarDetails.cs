using UnityEngine;

public class CarDetails : MonoBehaviour {

	// CarMarketName is the car's key: its unlock flag in PlayerPrefs and the stored current car.
	public string CarMarketName;
	public string CarDisplayName;
	public string CarSpecialty1;
	public string CarSpecialty2;
	// Shown in the garage.
	public GameObject CarPicture;
	public int CarCoinPrice;
}
