using UnityEngine;
using DG.Tweening;

/// <summary>
/// Panel that scales in and out. MyConstants.anim is set while it moves.
/// </summary>
public class MyMenu : MonoBehaviour {

	public bool show;

	public void SetMyActive(bool on){
		gameObject.SetActive (on);
	}

	public void Show(float time){
		if(show)
			return;
		SetMyActive (true);
		show = true;
		MyConstants.anim = true;
		transform.localScale = Vector3.zero;
		transform.DOScale (Vector3.one, time).OnComplete (()=>{
			MyConstants.anim = false;
		});
	}

	public void Hide(float time){
		if(!show)
			return;
		show = false;
		MyConstants.anim = true;
		transform.DOScale (Vector3.zero, time).OnComplete (()=>{
			SetMyActive (false);
			MyConstants.anim = false;
		});
	}
}
