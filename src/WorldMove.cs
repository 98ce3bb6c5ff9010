/*
 * Scrolls the road. fonesMove holds the active segments, starting with the first two in fones.
 * Each one moves up by velocity per second and is recycled at markLenght. distance grows with
 * velocity and becomes the score. SetVelosity keeps speed between minSpeed and maxSpeed, except
 * for an explicit 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldMove : MonoBehaviour {

	public static WorldMove Instance;

	float velocity;
	bool moveUp;
	Vector3 MyVector;
	public List<Transform> fones;
	List<Transform> fonesMove;

	float distance;

	void Awake(){
		Instance = this;
	}

	public void Init(){
		MyVector = new Vector3 ();
		SetVelosity (0f);
		fonesMove = new List<Transform > ();
		for(int i = 0; i < 2; i++){
			fonesMove.Add (fones [i]);
		}
	}

	public void Restart(){
		distance = 0;
		fonesMove.Clear ();
		for(int i = 0; i < fones.Count; i++){
			fones[i].gameObject.SetActive (i<2);
			// Segment 1 starts at the origin. Every other segment starts one markLenght above it,
			// and only the first two are active.
			fones[i].position  = i== 1? Vector3.zero : Vector3.up*MyConstants.markLenght;
		}
		Init ();
	}

	public void MyUpdate(){
		distance += velocity * MyConstants.scoreMultiplier * Time.deltaTime;

		// Backwards, so removing a recycled segment skips no other one this frame.
		for(int i = fonesMove.Count - 1; i >= 0; i--)
			Move (fonesMove[i]);
	}

	void Move (Transform obj){
		MyVector = obj.position;
		MyVector.y += velocity;
		// Lerp(a, a + v, t) is a + v·t, so at velocity 2 and deltaTime 0.02 a segment rises 0.04.
		obj.position = Vector3.Lerp(obj.position, MyVector, Time.deltaTime) ;
		obj.GetComponent<RoadController> ().MyUdate ();
		// A segment past markLenght jumps to -markLenght and is swapped for a random idle pool
		// segment, which takes that place.
		if( obj.position.y >= MyConstants.markLenght){
			MyVector = obj.position;
			MyVector.y = - MyConstants.markLenght;
			obj.position = MyVector ;
			int rand = Random.Range(0,fones.Count);
			while(fonesMove.Contains(fones[rand])){
				rand = Random.Range(0,fones.Count);
			}
			fones[rand].position = MyVector;
			fones[rand].gameObject.SetActive (true);
			fones[rand].GetComponent<RoadController> ().Show ();
			fonesMove.Remove (obj);
			obj.gameObject.SetActive (false);
			obj.GetComponent<RoadController> ().Hide ();
			fonesMove.Add (fones[rand]);

		}
	}

	public void SetVelosity(float value){

		// Zero resets speed outright and bypasses minSpeed. Any other value is added and clamped:
		// at maxSpeed - 0.1, a step of 0.5 gives maxSpeed.
		if(value == 0){
			velocity = 0f;
			return;
		}

		if (velocity + value >= MyConstants.maxSpeed) {
			velocity=MyConstants.maxSpeed;
		}else{
			if (velocity + value <= MyConstants.minSpeed) {
				velocity=MyConstants.minSpeed;
			}else{
				velocity+= value;
			}
		}
	}

	public float GetVelosity(){
		return velocity;
	}

	public double getDistance(){
		// Math.Round rounds midpoints to even, so 2.5 becomes 2 and 3.5 becomes 4.
		return System.Math.Round (distance);
	}

}
