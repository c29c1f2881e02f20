/*
 * Looks up and stores the attached SpriteRenderer when the object wakes.
 */
using UnityEngine;

public class ModeHighlight : MonoBehaviour {

	public SpriteRenderer spriteRenderer;

	void Awake(){
		spriteRenderer = GetComponent<SpriteRenderer> ();
	}

	public void warpForMode(int newMode){
	}
}
