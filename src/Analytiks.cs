/*
 * LogEvent writes the event name and both static session counters to the Unity log, then ends at
 * once as a coroutine.
 */
using UnityEngine;
using System.Collections;

public class Analytiks {
	[System.NonSerialized]
	public static int session = 0;
	[System.NonSerialized]
	public static int totalsessions = 0;
	
	public static IEnumerator LogEvent(string eventName) {
		Debug.Log("Event: " + eventName + " (session " + session + ", total sessions " + totalsessions + ")");
		yield break;
	}
}
