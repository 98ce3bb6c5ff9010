/*
 * Shared tuning values that the game scripts read: the speed range and step, menu times, road
 * timings and sizes, and visible car counts.
 */
using UnityEngine;

public static class MyConstants {

	/// <summary>
	/// x of the four lanes.
	/// </summary>
	public static float[] line = {-1.35f, -0.45f, 0.45f, 1.35f};

	/// <summary>
	/// Set while a menu is moving.
	/// </summary>
	public static bool anim;

	public static float minSpeed = 1f, maxSpeed = 5f, speedstep = 0.1f;
	public static float timeShow = 0.3f, timeHide = 0.3f;
	/// <summary>
	/// CarController.Show places a new car this far off the street: y -10 when it enters below, +10
	/// when above.
	/// </summary>
	public static int distanceHide = 10;
	public static Vector3 vec;

	public static float TRAIN_Time = 8f, TRAIN_Time_Anim = 4f;
	public static float CROSSWALK_Time = 6f, CROSSWALK_Time_Anim = 4f;
	public static float INRERSECTION_Time = 6f, INRERSECTION_Time_Anim = 3f;
	public static float DRAWBRIDGE_Time = 10f, DRAWBRIDGE_Time_Anim = 5f;

	public static float roadWidht = 4f, markLenght = 10f, scoreMultiplier = 1f;
	public static int visibleCarMin = 1, visibleCarMax = 4;
}
