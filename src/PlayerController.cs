/*
 * Steers the player's car sideways and reacts to whatever it drives into. PlaygroundController
 * calls Init at the start of a run and MyUpdate once per unpaused frame. MyUpdate turns device
 * tilt or the arrow keys into a horizontal Rigidbody2D velocity, scales it by the world's current
 * speed, and stops the car at the road edges. Trigger contacts are sorted by tag into an accident,
 * a death, a paving hit, a jump or a puddle. Accident passes the life loss to
 * PlaygroundController, then blinks the sprites while the body is kinematic.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerController : MonoBehaviour {

	public static PlayerController Instance;

	public AudioClip sound_jump;
	public AudioClip sound_accident;
	public AudioClip sound_puddle;

	Animator anim;

	/// <summary>
	/// Set by a paving trigger and used up by the next MyUpdate.
	/// </summary>
	bool paving;
	float speed =4f;
	/// <summary>
	/// Half-width of the allowed x range, so the car stops at ±1.8.
	/// </summary>
	float whith = 1.8f;
	Vector3 MyVector;
	/// <summary>
	/// World velocity as a fraction of MyConstants.maxSpeed. It scales both tilt and key steering.
	/// </summary>
	float factor;

	WorldMove world;

	void Awake(){
		Instance = this;
	}

	public void Init(){
		transform.position = new Vector3(MyConstants.line[2],0.2f,-0.02f);
		GetComponent<Rigidbody2D>().isKinematic = false;

		foreach(SpriteRenderer sp in GetComponentsInChildren<SpriteRenderer>()){
			if(sp.gameObject.tag == "playerShadow"){
				// Shadow sprites fade to half alpha and all other sprites to full alpha, over 0.2
				// s.
				sp.DOFade (0.5f, 0.2f );
			}else
				sp.DOFade (1f, 0.2f);
		}
		MyVector = transform.position;
		// z is derived from y with the same formula PlaygroundController uses to order scene
		// objects.
		MyVector.z = PlaygroundController.calcZpositionCar (transform.position.y);
		gameObject.transform.position = MyVector;
		world = WorldMove.Instance;
		anim = GetComponentsInChildren<Animator>()[0];

	}

	public void MyUpdate(){
		if( PlaygroundController.Instance.PAUSE){
			// PlaygroundController calls MyUpdate right after setting PAUSE, so the car stops at
			// once.
			GetComponent<Rigidbody2D>().velocity =  new Vector2(0f,0f);
			return;
		}

		GetComponent<Rigidbody2D>().velocity =  new Vector2(Input.acceleration.x*speed*factor,0f);
		// Example: at half of maxSpeed, factor is 0.5, so an arrow key gives a velocity of ±1.5.
		factor = world.GetVelosity ()/MyConstants.maxSpeed;

		#region KEY ADJUST
		// Held arrow keys replace the tilt velocity set above.
		if (Input.GetKey (KeyCode.LeftArrow)) {
			GetComponent<Rigidbody2D>().velocity =  new Vector2(-3*factor,0f);
		}

		if (Input.GetKey (KeyCode.RightArrow)) {
			GetComponent<Rigidbody2D>().velocity =  new Vector2(3*factor,0f);
		}

		if (Input.GetKey (KeyCode.UpArrow)) {
			PlaygroundController.Instance.SpeedDown ();
		}

		if (Input.GetKey (KeyCode.DownArrow)) {
			PlaygroundController.Instance.SpeedUp ();
		}
		#endregion

		// Only motion toward the nearer edge is blocked. At x = 1.9 moving right the velocity is
		// zeroed, but moving left is kept. A zero velocity takes the left-edge branch.
		if (GetComponent<Rigidbody2D>().velocity.x > 0) {
			if (transform.position.x >= whith) {
				GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
			}
		} else {
			if (transform.position.x <= -whith) {
				GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
			}
		}

		// The paving boost lasts one call: the flag is cleared here, and the next call sets
		// anim.speed back to 1.
		if(paving){
			anim.speed = 1.5f + WorldMove.Instance.GetVelosity ();
			paving = false;
		}else anim.speed = 1f;
	}

	public void SlowDown(GameObject myObject){
		transform.DOMove (new Vector3 (transform.position.x + Random.Range (-0.3f, 0.3f), transform.position.y, transform.position.z), 0.3f).SetEase (Ease.InOutElastic);
	}

	public void Jump(){
		// Iterating a Transform visits its direct children. Each child tagged playerShadow drops
		// 1.5 units over 0.3 s and then rises back.
		foreach(Transform obj in GetComponentInChildren<Transform>()){
			if(obj.gameObject.tag == "playerShadow"){

				AudioController.PlaySound (Instance.sound_jump, new Vector3 ());

				obj.DOLocalMoveY (obj.localPosition.y -1.5f, 0.3f).OnComplete( ()=>{
					obj.DOLocalMoveY (obj.localPosition.y +1.5f, 0.3f);
				});
			}
		}
	}

	public void Die(){
		PlaygroundController.Instance.ShowMyAchieve (true);
	}

	public void Accident(){
		bool paint=false;
		// After this loop, paint holds IsTweening for the last renderer visited, and the accident
		// is applied only when that is false.
		foreach(SpriteRenderer sp in GetComponentsInChildren<SpriteRenderer>()){
			paint = DOTween.IsTweening (sp);
		}
		if(!paint) {
			PlaygroundController.Instance.Accident ();
			GetComponent<Rigidbody2D>().isKinematic = true;
			AudioController.PlaySound (sound_accident, new Vector3 ());
			foreach (SpriteRenderer sp in GetComponentsInChildren<SpriteRenderer>()) {
				// Each renderer fades to 0 six times at 0.5 s per loop. After the loops, the body
				// is made dynamic again and alpha returns to 0.5 for shadows and 1 for all other
				// sprites.
				sp.DOFade (0f, 0.5f).SetLoops (6).OnComplete (()=>{ 
					GetComponent<Rigidbody2D>().isKinematic = false;
					foreach(SpriteRenderer sp2 in GetComponentsInChildren<SpriteRenderer>()){
						if(sp2.gameObject.tag == "playerShadow"){
							sp2.DOFade (0.5f, 0.2f );
						}else
							sp2.DOFade (1f, 0.2f);
					}
				});
			}
		}


	}

	public void CleanTween(){
		DOTween.CompleteAll ();
	}

	public void jumpPaving(){
		anim.speed = 1f + WorldMove.Instance.GetVelosity ();
	}

	void OnCollisionEnter2D(Collision2D coll) {
	}

	void OnTriggerEnter2D(Collider2D coll){

		// The flag is cleared on every trigger, so only a paving contact leaves it set. The first
		// matching tag wins.
		paving = false;

		if(coll.gameObject.tag == "barrier" || coll.gameObject.tag == "roadMarking"){
			Accident ();
			return;
		}

		if(coll.gameObject.tag == "train" ||coll.gameObject.tag == "drawbridge"){
			Die ();
			return;
		}

		if(coll.gameObject.tag == "paving"){
			paving = true;
			return;
		}

        if(coll.gameObject.tag == "sleepingPoliceman")
        {
            Jump();
            return;
        }

		if(coll.gameObject.tag == "puddel"){
			AudioController.PlaySound (sound_puddle, new Vector3 ());
			SlowDown (coll.gameObject);
			return;
		}
	}

}
