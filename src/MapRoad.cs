using UnityEngine;

public class MapRoad : MonoBehaviour {

	// The height, 1 to 4, at which this piece ends and the next one starts.
	public int EndingHeight;
}
