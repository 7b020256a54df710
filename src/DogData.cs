/*
 * Eye and mouth offsets BuyDogButton.SetData uses to place face features.
 */
using UnityEngine;

public class DogData {
	public Vector2 eyePos;
	public Vector2 mouthPos;
	
	public DogData(Vector2 eyePos, Vector2 mouthPos) {
		this.eyePos = eyePos;
		this.mouthPos = mouthPos;
	}
}
