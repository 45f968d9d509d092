/*
 * Pulses a pickup coin with a squash-and-stretch animation until a car or wheel touches it. It
 * then records the coin in GamePlay's counters and plays a grow, rise and fade exit before
 * destroying the object.
 */
using UnityEngine;
using System.Collections;

public class CoinPickUpHandler : MonoBehaviour {

	private float growth;
	
	private Transform myTransform;
	private SpriteRenderer spriteRenderer;
	
	private bool up;
	private Vector3 scaleBase;
	
	// Use this for initialization
	void Start () {
		
		growth = 1;
		up = true;
		myTransform = GetComponent<Transform>();
		spriteRenderer = GetComponent<SpriteRenderer>();
		scaleBase = myTransform.localScale;
		
		StartCoroutine(Glow());
	}
	
	void OnTriggerEnter2D(Collider2D newCollision){
		if(newCollision != null)
			if(newCollision.gameObject.tag == "Car" || newCollision.gameObject.tag == "Wheels"){
				GamePlay.AddCoins(1);
				GamePlay.AddCurrentlyCollectedCoins(1);
				GamePlay.SetInterstitialPlusCoins(1);
				// Stopping Glow keeps it from overwriting the scale that DisAppear grows, and
				// disabling the collider stops a second touch from counting the same coin.
				StopAllCoroutines();
				GetComponent<CircleCollider2D>().enabled = false;
				StartCoroutine(DisAppear());
			}
	}
	
	IEnumerator Glow(){
		while(true){
			if(up){
				if(growth > 1.07){
					up = false;
				}
				else{
					growth = growth + 0.004f;
					SetScale(growth);
				}
				yield return null;
			}
			else{
				if(growth < 0.93f){
					up = true;
				}
				else{
					growth = growth - 0.004f;
					SetScale(growth);
				}
				yield return null;
			}
		}
	}
	
	IEnumerator DisAppear(){
		// At 0.08 growth per frame from a scale of 1 times base, the loop ends after thirteen
		// frames at 2.04 times base; alpha starting at 1 reaches zero after ten.
		while (scaleBase.x*2 > myTransform.localScale.x){
			Vector3 scaleto = myTransform.localScale;
			scaleto.x = scaleto.x + 0.08f;
			scaleto.y = scaleto.y + 0.08f;
			myTransform.localScale = scaleto;
			
			Vector3 newPos = transform.localPosition;
			newPos.y = newPos.y + 0.1f;
			transform.localPosition = newPos;
			
			Color colorc = spriteRenderer.color;
			colorc.a = colorc.a - 0.1f;
			spriteRenderer.color = colorc;
			
			yield return null;
		}
		Destroy(gameObject);
		yield return null;
	}
	
	void SetScale(float XYscale){
		Vector3 vect = myTransform.localScale;
		vect.x = XYscale * scaleBase.x;
		// Y scales by 2 minus growth, so growth 1.05 gives 1.05 wide and 0.95 tall, squashing as
		// it stretches.
		vect.y = -1 * (XYscale - 2) * scaleBase.y;
		myTransform.localScale = vect;
	}
}
