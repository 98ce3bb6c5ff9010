/*
 * Spawns cars up to a random target count and retires them. Each MyUpdate tries at most one spawn,
 * using a random car, side and lane. position[side, lane] marks occupied start slots. A car past
 * ±distanceHide frees its slot and draws a new target.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrafficController : MonoBehaviour {

	public static TrafficController Instance;
	public List<CarController> cars;

	int currentVisibleCar, visibleCar;

	float currentTimeAdd, timeAdd;

	Vector3 myVector;

	int distance;
	float zDistance;

	bool[,] position;

	void Awake(){
		Instance = this;
	}

	public void Init(){
		currentVisibleCar = 0;
		visibleCar = 0;

		currentTimeAdd = 0;
		timeAdd = 0;
		myVector = new Vector3 ();

		foreach (CarController car in cars) {
			car.Hide ();
		}

		position = new bool[2,4];

		getCountVisibleCar ();
		distance = MyConstants.distanceHide;
	}

	public void MyUpdate(){

		#region Add car
		if(currentVisibleCar < visibleCar){
			int id = Random.Range (0,cars.Count);
			if(!cars[id].isShow()){
				int posStart = Random.Range (0,2);
				int pos = Random.Range (0, 4);

				if(!position[posStart,pos]){
					cars[id].Show (posStart, pos);
					// The car stays shown only when CheckRoadMarks returns false. Otherwise it is
					// hidden, and neither the slot nor the count is taken.
					if(!cars[id].CheckRoadMarks()){
						position[posStart,pos] = true;
						currentVisibleCar++;
					}else cars[id].Hide ();
				}
			}
		}
		#endregion

		foreach (CarController car in cars) {
			if(car.isShow()){
				car.MyUpdate ();
				if(car.GetCurrentPos().y > MyConstants.distanceHide || car.GetCurrentPos().y < -MyConstants.distanceHide){
					currentVisibleCar--;
					int x = (int)car.getShowPos ().x;
					int y = (int) car.getShowPos ().y;
					position[x ,y] =false;
					car.Hide ();
					getCountVisibleCar ();
				}
			}
		}

	}

	void getCountVisibleCar(){
		// The int overload's upper bound is exclusive, so the target is never visibleCarMax
		// itself.
		visibleCar = Random.Range (MyConstants.visibleCarMin,MyConstants.visibleCarMax) ;
	}


}
