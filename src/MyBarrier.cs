using UnityEngine;
using DG.Tweening;

/// <summary>
/// Barrier arm: across the road at localScale.x 1, back at 0.
/// </summary>
public class MyBarrier : MonoBehaviour {

	public float time = 1;

	public void Init(bool closed){
		transform.localScale = Arm (closed);
	}

	public void CloseBarrier(){
		transform.DOScale (Arm (true), time);
	}

	public void OpenBarrier(){
		transform.DOScale (Arm (false), time);
	}

	Vector3 Arm(bool closed){
		return new Vector3 (closed ? 1f : 0f, transform.localScale.y, transform.localScale.z);
	}
}
