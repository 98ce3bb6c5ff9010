using UnityEngine;

/// <summary>
/// Car of the traffic pool. It enters at one end of the street (posStart 0 below, 1 above) in a lane
/// and drives away from that end, carried along by the world.
/// </summary>
public class CarController : MonoBehaviour {

	public float speed = 2;
	public float lenght = 1;

	Vector2 showPos;
	float direction;

	public void Show(int posStart, int pos){
		gameObject.SetActive (true);
		showPos = new Vector2 (posStart, pos);
		direction = posStart == 0 ? 1f : -1f;
		transform.position = new Vector3 (MyConstants.line [pos], -direction * MyConstants.distanceHide, 0f);
	}

	public void MyUpdate(){
		Vector3 position = transform.position;
		position.y += (direction * speed + WorldMove.Instance.GetVelosity ()) * Time.deltaTime;
		transform.position = position;
	}

	public bool isShow(){
		return gameObject.activeSelf;
	}

	public void Hide(){
		gameObject.SetActive (false);
	}

	public Vector3 GetCurrentPos(){
		return transform.position;
	}

	public Vector2 getShowPos(){
		return showPos;
	}

	public bool CheckRoadMarks(){
		int layer = (1 << LayerMask.NameToLayer("RoadMarks"));
		Vector3 half = Vector3.up * (lenght / 2);
		return Physics2D.Linecast (transform.position - half, transform.position + half, layer);
	}
}
