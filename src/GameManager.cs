/*
 * Keeps one layout active at a time. Start opens Splash, and Update calls the current layout's
 * Process each frame unless paused. LayoutTransition releases and hides the old layout before it
 * shows and initialises the new one.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

	public static GameManager Instance;

	public enum Scenes{Splash,Menu};

	/// <summary>
	/// One layout per Scenes entry, in its order.
	/// </summary>
	public List<BaseController> layouts;

	public bool music = true;

	BaseController current;
	bool pause;

	void Awake(){
		Instance = this;
	}

	void Start(){
		LayoutTransition (Scenes.Splash);
	}

	void Update(){
		if(current && !pause)
			current.Process ();
	}

	public void Pause(bool on){
		pause = on;
	}

	public void LayoutTransition(Scenes scene){
		if(current){
			current.Release ();
			current.gameObject.SetActive (false);
		}
		current = layouts [(int) scene];
		current.gameObject.SetActive (true);
		current.Init ();
	}
}
