using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Heroes open at the distances in heroDistance. The panel shows this run's count; a hero never
/// opened before (PlayerPrefs "openHeroes") shows the panel.
/// </summary>
public class MyAchievement : MyMenu {

	public bool gameOver;
	public List<int> heroDistance;
	public Text countHeroes;

	int countOpen;

	public void SetCountOpenHeroes(int score){
		while(countOpen < heroDistance.Count && score >= heroDistance[countOpen])
			countOpen++;
		countHeroes.text = countOpen + " / " + heroDistance.Count;
	}

	public void ShowNewPerson(int score){
		int opened = PlayerPrefs.GetInt ("openHeroes");
		if(opened < heroDistance.Count && score >= heroDistance[opened]){
			PlayerPrefs.SetInt ("openHeroes", opened + 1);
			PlaygroundController.Instance.ShowMyAchieve (false);
		}
	}

	public void Reset(){
		countOpen = 0;
	}

	public void Close(){
		if(MyConstants.anim)
			return;
		if(gameOver)
			PlaygroundController.Instance.ShowGameOver ();
		else PlaygroundController.Instance.Continue ();
		Hide (MyConstants.timeHide);
	}
}
