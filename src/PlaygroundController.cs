/*
 * Runs a game session on top of BaseController. Init resets the score, lives, menus and best
 * score, then calls Init on WorldMove, PlayerController and TrafficController. While PAUSE is
 * false, Process runs each frame: it reorders depth, recomputes the score from the world distance,
 * and updates the player, the world and the traffic in that order. Pause, ShowGameOver and
 * ShowMyAchieve set PAUSE, stop the car with one more MyUpdate and pause every DOTween tween. Most
 * transitions are ignored while MyConstants.anim is true.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class PlaygroundController : BaseController{

	public static PlaygroundController Instance;

	public Text Score, scoreValue, bestValue;
	public List<GameObject> Lifes;
	public List<Transform> ObjectsAll;
	public MyMenu menuGameOver, menuPause;
	public MyAchievement achievement;

	public AudioClip music, sound_startGame, sound_Menu;

	/// <summary>
	/// Counts accidents taken so far, starting at 1. Lifes.Count - countLife picks the icon to
	/// remove next.
	/// </summary>
	int countLife = 1;

	int IntBestScore, IntScore;

	public bool PAUSE;
	bool showMenu;


	void Awake(){
		Instance = this;
	}


	/// <summary>
	/// Both speed steps are ignored while paused.
	/// </summary>
	public void SpeedUp(){
		if(!PAUSE)
		WorldMove.Instance.SetVelosity (MyConstants.speedstep);
	}

	public void SpeedDown(){
		if(!PAUSE)
		WorldMove.Instance.SetVelosity (-MyConstants.speedstep);
	}

	public void Restart(){
		if(!MyConstants.anim){
			// Init pauses GameManager, so the run is unpaused right after it. WorldMove.Restart
			// then resets the distance and the segments that Init already prepared.
			Init ();
			GameManager.Instance.Pause (false);
			WorldMove.Instance.Restart();
			AudioController.PlaySound (sound_startGame, new Vector3 ());
			achievement.Reset ();
		}
	}

	public void Pause(){

		// The extra MyUpdate call after PAUSE is set zeroes the car's velocity.
		if(!MyConstants.anim && !PAUSE){
			PAUSE = true;
			PlayerController.Instance.MyUpdate ();
			DOTween.PauseAll ();
			GameManager.Instance.Pause (true);
			AudioController.PlaySound (sound_Menu, new Vector3 ());
			menuPause.Show (MyConstants.timeShow);
		}
	}

	public void Continue(){

		if(!MyConstants.anim ){
		PAUSE = false;
		DOTween.PlayAll ();
		GameManager.Instance.Pause (false);
			AudioController.PlaySound (sound_startGame, new Vector3 ());
		menuPause.Hide (MyConstants.timeHide);
		}
	}

	public void ShowGameOver(){

		if(!MyConstants.anim){
			PAUSE = true;
			PlayerController.Instance.MyUpdate ();
			DOTween.PauseAll ();
			AudioController.PlaySound (sound_Menu, new Vector3 ());
			WorldMove.Instance.SetVelosity (0);
			achievement.Reset ();

			// getDistance is already rounded. The cast keeps the whole metres.
			IntScore = (int) WorldMove.Instance.getDistance();
			if(IntScore > IntBestScore){
				IntBestScore = IntScore;
				// The best score is saved only when it is beaten.
				PlayerPrefs.SetInt ("bestScore",IntBestScore);
			}

			bestValue.text = "" + IntBestScore;
			scoreValue.text = "" + IntScore;
			menuGameOver.Show (MyConstants.timeShow);
			menuPause.Hide (0f);
		}
	}

	public void Accident(){

		if(PAUSE)
			return;
		// Icons are removed from the end of the list. With 3 icons, the hits take index 2, then 1,
		// then 0. At the third hit countLife equals 3, which equals Lifes.Count, so the
		// achievement screen opens as game over.
		Lifes[Lifes.Count - countLife].transform.DOShakeScale (0.7f, 1f, 10,90f).OnComplete (()=>{ 
			Lifes[Lifes.Count - countLife].transform.DOScale (Vector3.zero, 0.5f ).OnComplete (()=>{ 
				if(countLife ==  Lifes.Count){
					ShowMyAchieve(true);
				}else
					countLife++;
			});
		});
	}

	public void ShowMyAchieve(bool gameOver){
		if(!MyConstants.anim && !PAUSE){
			PAUSE = true;
			PlayerController.Instance.MyUpdate ();
			DOTween.PauseAll ();
			AudioController.PlaySound (sound_Menu, new Vector3 ());
			achievement.Show (MyConstants.timeShow);
			achievement.gameOver = gameOver;
		}
	}

	public override void Init(){

		GameManager.Instance.Pause (true);
		ManagerGoogle.Instance.ShowSmallBanner () ;
		AudioController.PlayMusic (GameManager.Instance.music,music, true);
		AudioController.PlaySound (sound_startGame, new Vector3 ());

		WorldMove.Instance.Init ();

		// The value read is written back, so the key exists from here on (0 if it was missing).
		IntBestScore = PlayerPrefs.GetInt ("bestScore");
		PlayerPrefs.SetInt ("bestScore",IntBestScore);

		bestValue.text = "";
		scoreValue.text = "";
		Score.text = 0 + " m";
		countLife = 1;
		IntScore = 0;

		PAUSE = false;

		menuGameOver.SetMyActive (true);
		menuGameOver.show = true;
		menuGameOver.Hide (0f);

		menuPause.SetMyActive (true);
		menuPause.show = true;
		menuPause.Hide (0f);

		achievement.SetMyActive (true);
		achievement.show = true;
		achievement.Hide (0f);
		achievement.Reset ();

		// Clearing the flag lets Restart, Pause, Continue and the end screens run again.
		MyConstants.anim = false;
		// The life icons' tweens are killed first: completed, their callbacks would take a life
		// from the new run.
		foreach (var liv in Lifes) {
			DOTween.Kill (liv.transform);
		}
		PlayerController.Instance.CleanTween ();
		PlayerController.Instance.Init ();
		TrafficController.Instance.Init ();

		foreach (var liv in Lifes) {
			liv.transform.localScale = new Vector3 (1.5f, 1.5f, 1.5f);
		}

	}

	public override void Release(){
		menuPause.Hide (0f);
		menuGameOver.Hide (0f);
		achievement.Hide (0f);
		achievement.Reset ();
		Init ();
	}

	public override void Process(){

		if(PAUSE)
			return;

		SetZposition ();

		IntScore = (int) WorldMove.Instance.getDistance();

		achievement.SetCountOpenHeroes (IntScore);
		achievement.ShowNewPerson (IntScore);

		Score.text = IntScore + " m";

		PlayerController.Instance.MyUpdate ();
		WorldMove.Instance.MyUpdate ();
		TrafficController.Instance.MyUpdate ();
	}



	 /// <summary>
	 /// The result is y / distanceHide with y's sign. With distanceHide 10 and y = 5, KZ is 0.5 and
	 /// the result is 0.5; y = -5 gives -0.5 and y = 0 gives 0.
	 /// </summary>
	 public static float calcZpositionCar (float positionY){

		float KZ = (MyConstants.distanceHide - Mathf.Abs (positionY))/MyConstants.distanceHide;

		if(positionY > 0)
		return 1- KZ;
		else return -(1-KZ);

	}

	void SetZposition(){

		foreach(Transform tf in ObjectsAll){
		// MyConstants.vec is a shared scratch vector, reused for each transform.
		MyConstants.vec = tf.position;
		MyConstants.vec.z = calcZpositionCar (MyConstants.vec.y);
		tf.position = MyConstants.vec;
		}


	}
}
