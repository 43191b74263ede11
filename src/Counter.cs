/*
 * A static stopwatch: StartTime stores the current clock time and PrintTime logs the time elapsed
 * since then.
 */
using UnityEngine;

public class Counter : MonoBehaviour 
{
		private static System.DateTime startTime;
	
		public static void StartTime()
		{
			startTime = System.DateTime.Now;
		}
	
		public static void PrintTime()
		{
			LORNEREX.Debug.LogDebug("**********************  TIME  "+System.DateTime.Now.Subtract(startTime));
		}
}
