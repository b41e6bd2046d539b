/*
 * Shares one static life count, reset to 3 whenever a LifeScript starts.
 */
using UnityEngine;

[System.Serializable]
public class LifeScript : MonoBehaviour {
	[System.NonSerialized]
	public static int lives = 3;
	
	void Start() {
		lives = 3;
	}
}
