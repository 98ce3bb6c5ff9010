/*
 * Colours the sprite by name; any other name leaves the colour as it was.
 */
using UnityEngine;

public class MyTrafficLight : MonoBehaviour {

	public void setColor(string color){
		SpriteRenderer sprite = GetComponent<SpriteRenderer> ();
		if(color == "red")
			sprite.color = Color.red;
		if(color == "yellow")
			sprite.color = Color.yellow;
		if(color == "green")
			sprite.color = Color.green;
	}
}
