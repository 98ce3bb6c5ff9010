/*
 * Times one road segment between a normal phase lasting `time` and an animated phase lasting
 * `timeAnim`. WorldMove calls MyUdate each frame for moving segments, and calls Show and Hide when
 * a segment enters or leaves. Init picks the durations by RoadType and, half of the time, places
 * small barriers in free lanes. The animated phase turns the traffic lights red, sends random
 * objects across, closes barriers and bridges, and enables the colliders. It starts only once no
 * car lies on the lineCheking segments.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class RoadController : MonoBehaviour {

	public enum RoadType{none,train,intersection,crosswalk,bridge,drawbridge};

	public bool anim;
	float currentTime;
	float time;
	float timeAnim;

	public bool ON;

	public BoxCollider2D check;
	public List<Transform> objList;
	public List<Transform> objListAnim;
	public List<Transform> line;
	public List<Transform> lineCheking;

	public List<SmallBarrier> SmallBarrier;
	bool showBarrier;

	public Transform parentSmallBarrier;

	Sequence animwent;

	public List<MyTrafficLight> trafficLight;
	public List<MyBarrier> barrier;
	public List<MyBridge> bridge;

	Vector3 Vector = Vector3.zero;

	public RoadType currentRoadType;

	/// <summary>
	/// One flag per lane in MyConstants.line that already holds a small barrier. The flags are
	/// cleared in cleanBarriers.
	/// </summary>
	bool[] position = new bool[4];

	float factor = 1;

    
	public void Init(){

		switch (currentRoadType){
		case RoadType.train:
				time = MyConstants.TRAIN_Time;
				timeAnim = MyConstants.TRAIN_Time_Anim;
			// The sideways distance of crossing objects is doubled for trains.
			factor = 2f;

			if(Random.Range(0f,1f)< 0.5f) addBarriers();

			foreach (MyBarrier bar in barrier) {
				bar.Init (ON);
			}
			break;

		case RoadType.bridge:
				// These durations are so large that a bridge effectively never leaves its normal
				// phase.
				time = 1e18f;
				timeAnim = 1e15f;


			if(Random.Range(0f,1f)< 0.5f) addBarriers();
			break;
		case RoadType.crosswalk:
				time = MyConstants.CROSSWALK_Time;
				timeAnim = MyConstants.CROSSWALK_Time_Anim;


			if(Random.Range(0f,1f)< 0.5f) addBarriers();
			break;

		case RoadType.intersection:
				time = MyConstants.INRERSECTION_Time;
				timeAnim = MyConstants.INRERSECTION_Time_Anim;

			if(Random.Range(0f,1f)< 0.5f) addBarriers();
			break;

		case RoadType.drawbridge:
				time = MyConstants.DRAWBRIDGE_Time;
				timeAnim = MyConstants.DRAWBRIDGE_Time_Anim;

			if(Random.Range(0f,1f)< 0.5f) addBarriers();

			foreach (MyBarrier bar in barrier) {
				bar.Init (ON);
			}

			break;
		}
			
			
		// Lights start green. The collider and check box follow ON until the next MyUdate
		// overwrites them with anim.
		if(trafficLight.Count > 0){
			for(int i = 0; i < trafficLight.Count; i++){
				trafficLight[i].setColor("green");
			}
		}
		if(GetComponent<Collider2D>()){
			GetComponent<Collider2D>().enabled = ON;
			if(check) {
				check.enabled = ON;
			}
		}
	}

	/// <summary>
	/// Adds the barriers.
	/// </summary>
	public void addBarriers(){

			// The upper bound of the int overload is exclusive, so each call places 1 or 2
			// barriers.
			int colBarrier = Random.Range(1, position.Length-1);
			for(int x = 0; x < colBarrier; x++){
				int barr = Random.Range (0, position.Length);
				// Rejection sampling picks a free lane. There must be a free lane and an inactive
				// SmallBarrier, or these loops keep drawing.
				while (position[barr]) {
					barr = Random.Range (0, position.Length);
				}
				position [barr] = true;
				print (position[0] + "  " + position[1] + "  " + position[2] + "  " + position[3]);

				int current = Random.Range(0, SmallBarrier.Count);
				while (SmallBarrier[current].isActive()){
					current = Random.Range(0, SmallBarrier.Count);
				}

				SmallBarrier[current].Show ();
				// The barrier is reparented to this segment so it moves with it. cleanBarriers
				// recognises it by this parent.
				SmallBarrier[current].gameObject.transform.SetParent (this.transform);
				SmallBarrier[current].SetPositionX (MyConstants.line [barr]);
				// x is a world lane position, while y is local, between 6 and 7.5 on the segment.
				SmallBarrier[current].SetPositionY (Random.Range (6f, 7.5f));

			}
			print ("  ");
	}

	public void cleanBarriers(){
		for (int i = 0; i < position.Length; i++) {
			position [i] = false;
		}
		for(int i = 0; i < SmallBarrier.Count; i ++){

			if(transform == SmallBarrier[i].GetParent()){
				SmallBarrier [i].gameObject.transform.SetParent (parentSmallBarrier);
				SmallBarrier [i].Hide ();
			}
		}
	}

	public void MyUdate(){


		// All three values are zero only before any Init. This covers segments that start moving
		// without Show, such as the two that WorldMove.Init adds.
		if(currentTime == 0 && time == 0 && timeAnim ==0){
			Init ();
		}
		currentTime += Time.deltaTime;

		if(anim){
			SetColorTrafficLight ("red");


			// Lights turn yellow in the last 10%. With timeAnim 10, that is from 9 s on.
			if(currentTime >= timeAnim * 0.9f){
				SetColorTrafficLight ("yellow");
			}

			if(currentTime >= timeAnim){
				currentTime = 0f;
				anim = false;
				EndAnim ();
                Open (true);


            }
		}else{
			SetColorTrafficLight ("green");

			if(currentTime >= time * 0.9f){
				SetColorTrafficLight ("yellow");
			}

			// The switch waits while any car is on the check lines, so the normal phase can last
			// longer than time.
			if(currentTime >= time && !ChackCarInRoad ()){
				currentTime = 0f;
				anim = true;
                     StartAnim ();
                    Open (false);
			}

		}

        // The colliders are active only during the animated phase. A bridge keeps its collider on
        // regardless.
        if (GetComponent<Collider2D>())
        {
            GetComponent<Collider2D>().enabled = anim;
            if (check) {
                check.enabled = anim;
            }
        }

        if (currentRoadType == RoadType.bridge){
			GetComponent<Collider2D>().enabled = true;
		}
		// line and lineCheking are read in pairs (i, i+1), so each needs an even count.
		for (int i = 0; i < line.Count; i+=2) {
			Debug.DrawLine (line [i].position, line [i + 1].position, Color.white);
		}

		for (int i = 0; i < lineCheking.Count; i+=2) {
			Debug.DrawLine (lineCheking [i].position, lineCheking [i + 1].position, Color.cyan);
		}

	}

	bool ChackCarInRoad(){

		// A layer mask holding only the Cars layer. Each check pair is linecast against it.
		int layer = (1 << LayerMask.NameToLayer("Cars"));

		for (int i = 0; i < lineCheking.Count; i+=2) {
			if(Physics2D.Linecast (lineCheking [i].position, lineCheking [i + 1].position,layer))
				return true;
		}
		return false;
	}

    void SetColorTrafficLight(string str){
		if(trafficLight.Count > 0){
			for(int i = 0; i < trafficLight.Count; i++){
				trafficLight[i].setColor(str);
			}
		}
	}

	public void Open(bool on){
        // Open(true) runs after the animation, opening barriers and bridges and clearing ON.
        // Open(false) closes them and sets ON. Types not listed only update ON.
        ON = !on;
		switch (currentRoadType){
		case RoadType.train:
				foreach (MyBarrier bar in barrier) {
					if(on)
					bar.OpenBarrier ();
					else bar.CloseBarrier ();
				}
			break;
			case RoadType.drawbridge:
				foreach (MyBridge bri in bridge) {
					if(on)
						bri.OpenBridge ();
					else bri.CloseBridge ();
				}
				foreach (MyBarrier bar in barrier) {
					if(on)
						bar.OpenBarrier ();
					else bar.CloseBarrier ();
				}
				break;

			case RoadType.none:
				break;
		}
	}

	public void StartAnim(){

        if (objList.Count == 0)
            return;
		objListAnim.Clear ();
		// Picks line.Count / 2 distinct objects, so 4 lines give 2 objects. objList must hold at
		// least that many, or the rejection loop keeps drawing.
		for (int i = 0; i < line.Count * 0.5f; i++) {
			Transform tf = objList [Random.Range (0, objList.Count)];
			while (objListAnim.Contains (tf)) {
				tf = objList [Random.Range (0, objList.Count)];
			}
			tf.gameObject.SetActive (true);

			if(tf.GetComponentsInChildren<SkeletonAnimation>().Length > 0){
				foreach(SkeletonAnimation sk in tf.GetComponentsInChildren<SkeletonAnimation>()){
					// The int range's upper bound is exclusive, so skins are named from 2 to 5.
					sk.skeleton.SetSkin (Random.Range(2,6) + "");
				}
			}

			objListAnim.Add (tf);

			int scale = 1; 
			// A random direction flips the x scale and moves the object to ±roadWidht × factor
			// within 90% of timeAnim.
			if(Random.Range(0, 2) == 0){
				scale = -1;
			}

			Vector = tf.localScale;
			Vector.x *= scale;
			tf.localScale = Vector;
			tf.DOLocalMoveX (MyConstants.roadWidht * scale * factor,timeAnim * 0.9f);

		}
	}

	public void EndAnim(){

		objListAnim.Clear ();

		for (int i = 0; i < objList.Count; i++) {

			// Every object is reset, not just the animated ones: x goes back to 0, the x scale
			// becomes positive again, and the object is hidden.
			Vector =objList [i].localPosition;
			Vector.x = 0;
			objList [i].localPosition = Vector;

			Vector =objList [i].localScale;

			int scale = Vector.x < 0? -1 : 1; 
			Vector.x *= scale;
			objList [i].localScale = Vector;

			objList [i].gameObject.SetActive (false);
		}
	}

	public void Show(){
		Init ();
		print (gameObject.name + "  Show");
	}

	public void Hide(){
		cleanBarriers ();
		print (gameObject.name + "  Hide");
	}

}
