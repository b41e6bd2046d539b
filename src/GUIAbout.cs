/*
 * Declares only static fields (unlocked, koins, unibill, appStore) shared across scenes; the
 * component adds no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class GUIAbout : MonoBehaviour {
	[System.NonSerialized]
	public static bool unlocked = false;
	[System.NonSerialized]
	public static int koins = 0;
	[System.NonSerialized]
	public static bool unibill = false;
	[System.NonSerialized]
	public static AppStore appStore = AppStore.Samsung;
}
