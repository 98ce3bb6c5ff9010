using UnityEngine;
using DG.Tweening;

/// <summary>
/// Drawbridge leaf: raised at localScale.y 0, down for the road at 1.
/// </summary>
public class MyBridge : MonoBehaviour {

	public float time = 1;

	public void CloseBridge(){
		Leaf (0f);
	}

	public void OpenBridge(){
		Leaf (1f);
	}

	void Leaf(float y){
		transform.DOScale (new Vector3 (transform.localScale.x, y, transform.localScale.z), time);
	}
}
