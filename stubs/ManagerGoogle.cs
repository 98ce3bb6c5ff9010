// Stand-in for the ad service: shows no ad, only says that a banner was asked for.
using UnityEngine;

public class ManagerGoogle {
	public static ManagerGoogle Instance = new ManagerGoogle ();

	public void ShowSmallBanner (){
		Debug.Log ("banner");
	}
}
