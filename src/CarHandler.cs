using UnityEngine;

public class CarHandler : MonoBehaviour {
	
	//# = Car
	//* = Own

	public GameObject Body; //#
	public GameObject FrontWheels; //#
	public GameObject BackWheels; //#
	
	private float forceToApply; //*
  
    public bool isCarOnGround;
	
	// Force settings
	public float minForce;
	public float maxForce;
	public float increasing;
	public float decreasing;
	
	// Use this for initialization
	void Start () {
		Application.targetFrameRate = 60;
		isCarOnGround = false;
    }
	
	// Update is called once per frame
	void Update () {
			
		if(!GamePlay.isGameOver){
			if (Input.GetMouseButton(0) || Input.GetKey("space")){
				
				// Multiplying a zero force keeps it zero, so the clamp below is what first lifts
				// it to minForce. Holding then grows it geometrically up to maxForce, e.g.
				// minForce 10 and increasing 1.1 give 10, 11, 12.1.
				forceToApply = forceToApply * increasing;
				
				if (forceToApply < minForce) {
					forceToApply = minForce;
				}
				
				if (forceToApply > maxForce) {
					forceToApply = maxForce;
				}
				
				//pushing the car forward so it doesn't get stuck and lose all of its speed
				GetComponent<Rigidbody2D>().AddForceAtPosition(5 * Vector2.right, transform.position);
				
				//moving the wheels, front wheels first
				if(FrontWheels.GetComponent<HingeJoint2D>() != null){
					FrontWheels.GetComponent<Rigidbody2D>().AddTorque(-forceToApply);
				}
				//then the back wheels
				if(BackWheels.GetComponent<HingeJoint2D>() != null){
					BackWheels.GetComponent<Rigidbody2D>().AddTorque(-forceToApply);
				}
				
			}
			else{
				// On release, positive torque opposes the negative drive torque. The force decays
				// by decreasing until it reaches minForce, then drops to 0.
				FrontWheels.GetComponent<Rigidbody2D>().AddTorque(forceToApply);
				BackWheels.GetComponent<Rigidbody2D>().AddTorque(forceToApply);
			
				if (forceToApply > minForce){
					forceToApply = forceToApply * decreasing;
				}
				else{
					forceToApply = 0;
				}
				
			}
			
			GamePlay.UpdateCurrentDistance(transform.position.x);
		}
	}
}
