/*
 * A pooled barrier that RoadController places: active means its GameObject is active. X is set in
 * world space and Y in local space, and both setters force z to 0.
 */
using UnityEngine;

public class SmallBarrier : MonoBehaviour {

	public bool isActive(){
		return gameObject.activeSelf;
	}

	public void Show(){
		gameObject.SetActive (true);
	}

	public void Hide(){
		gameObject.SetActive (false);
	}

	public void SetPositionX(float x){
		transform.position = new Vector3 (x, transform.position.y, 0f);
	}

	public void SetPositionY(float y){
		transform.localPosition  = new Vector3 (transform.localPosition.x, y, 0f);
	}

	public Transform GetParent(){
		return transform.parent;
	}

}
