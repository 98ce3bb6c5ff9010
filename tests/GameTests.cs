/*
 * Drives the whole game through its host and checks the results. Each test builds the scene with
 * Scene.Build, advances time with Program.Run or single Engine.Step frames, and sends click, hold,
 * tilt and touch commands through Program.Command. It then inspects the singleton controllers,
 * PlayerPrefs and the Program.Status line. The tests share static singletons, PlayerPrefs and the
 * console, so the assembly attribute turns off parallel runs. Each test sets up its own state,
 * most of them through Round.
 */
using UnityEngine;
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// What the game does, each part from the start as the host runs it: Scene.Build, frames of Engine.Step
/// and the host's typed commands.
/// </summary>
public class GameTests {

	/// <summary>
	/// These accessors look up the singleton on every call, so they still point at the live objects
	/// after a test calls Scene.Build again.
	/// </summary>
	static PlaygroundController Game { get { return PlaygroundController.Instance; } }
	static WorldMove World { get { return WorldMove.Instance; } }
	static float X { get { return PlayerController.Instance.transform.position.x; } }

	/// <summary>
	/// A fresh start with no saved data, through the splash, then Restart.
	/// </summary>
	static void Round(){
		// The fixed seed makes the random choices of the round repeat from run to run.
		Random.InitState (7);
		// Saved values survive Scene.Build, so clearing them removes a best score or opened heroes
		// left by an earlier test.
		PlayerPrefs.DeleteAll ();
		Scene.Build ();
		// 2.1 seconds is past the splash, which the start test finds still active at 1.9 seconds
		// and gone by 2.1.
		Program.Run (2.1f);
		Program.Command ("click Restart");
	}

	/// <summary>
	/// Builds a bare collider on the named layer. The tests use it to stand for a car on the
	/// crossing or road marks over the spawn area, and it stays in the scene until deactivated.
	/// </summary>
	static GameObject Box(string layer, float width, float height){
		GameObject box = new GameObject ("box");
		box.layer = LayerMask.NameToLayer (layer);
		box.AddComponent<BoxCollider2D> ().size = new Vector2 (width, height);
		return box;
	}

	[Fact]
	public void StartShowsTheSplashThenWaitsInThePlayground(){
		// The console is captured to check the banner, music and sound lines the host writes. The
		// finally block restores it even when an assertion fails.
		var stdout = System.Console.Out;
		var output = new System.IO.StringWriter ();
		System.Console.SetOut (output);
		try {
			Scene.Build ();
			Program.Run (1.9f);
			Assert.True (SplashController.Instance.gameObject.activeSelf);
			Program.Run (0.2f);
			Assert.False (SplashController.Instance.gameObject.activeSelf);
			// Holding Down while the menu shows does not start the round, so the status still
			// reads speed 0.00 and distance 0.
			Program.Command ("hold Down 1");
		} finally {
			System.Console.SetOut (stdout);
		}
		Assert.StartsWith ("[Menu] PAUSE False | Score \"0 m\" | lives 3 | speed 0.00 distance 0 |", Program.Status ());
		Assert.Contains ("| menus |", Program.Status ());
		// The expected lines must appear in this order.
		Assert.Contains ("banner\nmusic music\nsound startGame\n", output.ToString ());
	}

	[Fact]
	public void SpeedStepsStayWithinLimitsAndTheScoreIsTheDistance(){
		Round ();
		// The checks expect one SpeedUp click to leave the velocity at minSpeed. A second of Down
		// reaches maxSpeed, and a second of Up returns it to minSpeed.
		Program.Command ("click SpeedUp");
		Assert.Equal (MyConstants.minSpeed, World.GetVelosity ());
		Program.Command ("hold Down 1");
		Assert.Equal (MyConstants.maxSpeed, World.GetVelosity ());
		Program.Command ("hold Up 1");
		Assert.Equal (MyConstants.minSpeed, World.GetVelosity ());
		Program.Run (1f);
		// After one second at minSpeed the distance is between 5 and 10. The Score label shows the
		// same number followed by " m".
		Assert.InRange (World.getDistance (), 5, 10);
		Assert.Equal (World.getDistance () + " m", Game.Score.text);
		Assert.Equal (0.02f, PlayerController.Instance.transform.position.z, 4);
		// Every active car's depth must equal its height divided by distanceHide, within 0.02.
		foreach(Transform car in Game.ObjectsAll)
			if(car.gameObject.activeSelf)
				Assert.InRange (car.position.z - car.position.y / MyConstants.distanceHide, -0.02f, 0.02f);
	}

	[Fact]
	public void DepthFollowsHeightOnBothSides(){
		// Traced examples: a height of 5 gives a depth of 0.5 and a height of -2.5 gives -0.25.
		Assert.Equal (0.5f, PlaygroundController.calcZpositionCar (5f), 4);
		Assert.Equal (-0.25f, PlaygroundController.calcZpositionCar (-2.5f), 4);
	}

	[Fact]
	public void SteeringFollowsTiltAndKeysWithinTheRoad(){
		Round ();
		// Full tilt for half a second ends exactly on line[2].
		Program.Command ("tilt 1 0.5");
		Assert.Equal (MyConstants.line [2], X);
		Program.Command ("hold Down 1");
		float x = X;
		// A tilt of -0.5 held for 0.2 seconds moves the player 0.4 to the left.
		Program.Command ("tilt -0.5 0.2");
		Assert.Equal (x - 0.4f, X, 3);
		// Keys are put straight into Input.held and cleared afterwards so they do not carry into
		// later steps. From x - 0.4 the player ends at x + 0.2, a gain of 0.6 with both arrows
		// held.
		Input.held.UnionWith (new [] { KeyCode.LeftArrow, KeyCode.RightArrow });
		Program.Run (0.2f);
		Input.held.Clear ();
		Assert.Equal (x + 0.2f, X, 3);
		Program.Command ("hold Right 2");
		// Two seconds of Right ends near 1.8, with 0.06 of slack.
		Assert.InRange (X, 1.8f, 1.8f + 0.06f);
	}

	[Fact]
	public void PassedSegmentGoesBackAndReturnsItsBarriers(){
		Round ();
		Transform first = World.fones [1];
		List<SmallBarrier> pool = first.GetComponent<RoadController> ().SmallBarrier;
		Program.Command ("hold Down 1");
		// The loop is capped at 500 frames so that a segment which never passes cannot hang the
		// test.
		for(int i = 0; i < 500 && first.position.y >= 0f; i++)
			Engine.Step (Program.frame);
		// The passed segment is parked at -markLenght and disabled.
		Assert.Equal (-MyConstants.markLenght, first.position.y);
		Assert.False (first.gameObject.activeSelf);
		List<Transform> moving = World.fones.FindAll (fone => fone.gameObject.activeSelf);
		// The two segments still moving are about 10 units apart.
		Assert.Equal (2, moving.Count);
		Assert.InRange (Mathf.Abs (moving[0].position.y - moving[1].position.y), 9.99f, 10.1f);
		// Barriers from the first segment's pool now sit on the moving segments. Each segment
		// holds at most two, and two on one segment never share an x.
		List<SmallBarrier> used = pool.FindAll (barrier => barrier.isActive ());
		Assert.NotEmpty (used);
		foreach(Transform fone in moving){
			List<SmallBarrier> own = used.FindAll (barrier => barrier.GetParent () == fone);
			Assert.InRange (own.Count, 0, 2);
			if(own.Count == 2)
				Assert.NotEqual (own[0].transform.position.x, own[1].transform.position.x);
		}
		Assert.All (used, barrier => Assert.Contains (barrier.GetParent (), moving));
	}

	[Fact]
	public void IntersectionPhasesWaitForCarsOnTheCrossing(){
		Round ();
		RoadController road = World.fones [1].GetComponent<RoadController> ();
		SpriteRenderer light = road.trafficLight[0].GetComponent<SpriteRenderer> ();
		// Car colliders are switched off so that only the Box created below counts as a car on the
		// crossing.
		foreach(CarController car in TrafficController.Instance.cars)
			car.GetComponent<BoxCollider2D> ().enabled = false;
		Program.Run (5.2f);
		Assert.Equal (Color.green, light.color);
		Assert.False (road.ON || road.GetComponent<Collider2D> ().enabled);
		// While the Cars box is present, the light stays yellow for a full second and the road
		// stays off.
		GameObject crossing = Box ("Cars", 1f, 1f);
		Program.Run (1f);
		Assert.Equal (Color.yellow, light.color);
		Assert.False (road.ON);
		// Once the crossing is clear, red follows within 0.2 seconds. The road and its collider
		// turn on, and one figure appears with skin 2 to 5 and moved off x 0.
		crossing.SetActive (false);
		Program.Run (0.2f);
		Assert.Equal (Color.red, light.color);
		Assert.True (road.ON && road.GetComponent<Collider2D> ().enabled);
		Transform figure = road.objList.Find (tf => tf.gameObject.activeSelf);
		Assert.Contains (figure.GetComponent<SkeletonAnimation> ().skeleton.skin, new [] { "2", "3", "4", "5" });
		Assert.NotEqual (0f, figure.localPosition.x);
		// About 2.6 seconds after red the light turns yellow with the road still on. 0.4 seconds
		// later it is green, the road, collider and figure are off, and the figure is back at x 0.
		Program.Run (2.6f);
		Assert.Equal (Color.yellow, light.color);
		Assert.True (road.ON);
		Program.Run (0.4f);
		Assert.Equal (Color.green, light.color);
		Assert.False (road.ON || road.GetComponent<Collider2D> ().enabled || figure.gameObject.activeSelf);
		Assert.Equal (0f, figure.localPosition.x);
	}

	[Fact]
	public void CarsTakeFreeSlotsDriveWithTheRoadAndLeaveAtTheEnds(){
		Round ();
		// A RoadMarks box 10 by 30 keeps every car from showing for as long as it exists.
		GameObject marks = Box ("RoadMarks", 10f, 30f);
		Program.Run (1f);
		Assert.DoesNotContain (TrafficController.Instance.cars, car => car.isShow ());
		marks.SetActive (false);
		Program.Command ("click SpeedUp");
		for(int i = 0; i < 1000; i++){
			List<CarController> shown = TrafficController.Instance.cars.FindAll (car => car.isShow ());
			// Heights are read before the step. Only cars still shown after the step are checked,
			// so cars leaving at the ends are skipped.
			float[] y = shown.ConvertAll (car => car.GetCurrentPos ().y).ToArray ();
			Engine.Step (Program.frame);
			Assert.InRange (shown.Count, 0, MyConstants.visibleCarMax - 1);
			Assert.Equal (shown.Count, new HashSet<Vector2> (shown.ConvertAll (car => car.getShowPos ())).Count);
			for(int n = 0; n < shown.Count; n++)
				if(shown[n].isShow ()){
					// A car in slot x 0 moves by 2 plus the road velocity each second, and any
					// other slot by -2 plus the velocity.
					Assert.Equal (y[n] + ((shown[n].getShowPos ().x == 0 ? 2f : -2f) + World.GetVelosity ()) * Program.frame, shown[n].GetCurrentPos ().y, 3);
					Assert.InRange (shown[n].GetCurrentPos ().y, -10f, 10f);
				}
		}
		Assert.NotEmpty (TrafficController.Instance.cars.FindAll (car => car.isShow ()));
	}

	[Fact]
	public void ThirdAccidentEndsTheRoundAndBlinkingProtects(){
		Round ();
		Program.Run (0.3f);
		Collider2D barrier = World.fones[1].GetComponent<RoadController> ().SmallBarrier[0].GetComponent<Collider2D> ();
		// The barrier trigger is sent directly. The check expects it and the road-marking touch
		// together to cost one life.
		PlayerController.Instance.gameObject.SendMessage ("OnTriggerEnter2D", barrier);
		Program.Command ("touch roadMarking");
		// The 3.3-second waits separate the accidents, and each of the next touches costs one
		// life.
		Program.Run (3.3f);
		Assert.Contains ("lives 2", Program.Status ());
		Program.Command ("touch roadMarking");
		Program.Run (3.3f);
		Assert.Contains ("lives 1", Program.Status ());
		Program.Command ("touch roadMarking");
		Program.Run (1.6f);
		Assert.Contains ("lives 0", Program.Status ());
		// At zero lives the round pauses and the achievement panel opens in game-over mode.
		// Closing it shows the game-over menu 0.4 seconds later.
		Assert.True (Game.PAUSE && Game.achievement.show && Game.achievement.gameOver);
		Program.Command ("click Close");
		Program.Run (0.4f);
		Assert.True (Game.menuGameOver.show);
		Assert.False (Game.achievement.show);
	}

	[Fact]
	public void ClosedDrawbridgeIsDeadly(){
		Round ();
		List<Transform> fones = World.fones;
		// Swapping fones[1] and fones[3] and clicking Restart puts the drawbridge segment first.
		Transform drawbridge = fones [3];
		fones [3] = fones [1];
		fones [1] = drawbridge;
		Program.Command ("click Restart");
		RoadController road = drawbridge.GetComponent<RoadController> ();
		Program.Run (1f);
		// Touching the open drawbridge does not end the round.
		Program.Command ("touch drawbridge");
		Assert.False (Game.PAUSE);
		// The loop waits at most 1000 frames for the road to turn on.
		for(int i = 0; i < 1000 && !road.ON; i++)
			Engine.Step (Program.frame);
		Program.Run (1.1f);
		// After 1.1 seconds the barrier is fully shown and the bridge is collapsed, so the bridge
		// is closed, and touching it now ends the game.
		Assert.Equal (1f, road.barrier[0].transform.localScale.x);
		Assert.Equal (0f, road.bridge[0].transform.localScale.y);
		Program.Command ("touch drawbridge");
		Program.Run (0.4f);
		Assert.True (Game.PAUSE && Game.achievement.show && Game.achievement.gameOver);
	}

	[Fact]
	public void SurfacesChangeTheRunnersStep(){
		Round ();
		Program.Command ("hold Down 1");
		Animator anim = PlayerController.Instance.GetComponentInChildren<Animator> ();
		Program.Command ("touch paving");
		Engine.Step (Program.frame);
		// On paving the animation speed is 1.5 plus the current speed for one frame, then returns
		// to 1.
		Assert.Equal (1.5f + MyConstants.maxSpeed, anim.speed);
		Engine.Step (Program.frame);
		Assert.Equal (1f, anim.speed);
		// The shadow is the third SpriteRenderer under the player.
		Transform shadow = PlayerController.Instance.transform.GetComponentsInChildren<SpriteRenderer> ()[2].transform;
		float y = shadow.localPosition.y, x = X;
		Program.Command ("touch sleepingPoliceman");
		Program.Run (0.32f);
		// After a speed bump the shadow sits 1.4 to 1.5 lower at 0.32 seconds and is back in place
		// by 0.72 seconds.
		Assert.InRange (shadow.localPosition.y, y - 1.5f, y - 1.4f);
		Program.Run (0.4f);
		Assert.Equal (y, shadow.localPosition.y, 3);
		Program.Command ("touch puddel");
		Program.Run (0.4f);
		Assert.NotEqual (x, X);
		// A puddle shifts the player sideways by less than 0.3.
		Assert.InRange (X, x - 0.3f, x + 0.3f);
	}

	[Fact]
	public void PauseFreezesTheRoundAndItsTweensUntilContinue(){
		Round ();
		Program.Command ("hold Down 0.5");
		Program.Command ("touch roadMarking");
		Program.Command ("hold Left 0.1");
		Program.Command ("click Pause");
		// A Continue clicked right after Pause leaves the round paused with the menu shown. The
		// status then stays unchanged for two seconds, and the pending accident has not yet cost a
		// life.
		Program.Command ("click Continue");
		string paused = Program.Status ();
		Program.Run (2f);
		Assert.Equal (paused, Program.Status ());
		Assert.Contains ("lives 3", paused);
		Assert.True (Game.PAUSE && Game.menuPause.show);
		Program.Command ("click Continue");
		Program.Run (1.5f);
		Assert.Contains ("lives 2", Program.Status ());
		Assert.False (Game.PAUSE || Game.menuPause.show);
		Program.Run (1.7f);
		Program.Command ("touch roadMarking");
		Program.Command ("click Pause");
		Program.Run (0.4f);
		// Restart from the pause menu brings the lives back to 3.
		Program.Command ("click Restart");
		Program.Run (1f);
		Assert.Contains ("lives 3", Program.Status ());
	}

	[Fact]
	public void BestScoreIsKeptOnlyWhenBeaten(){
		Round ();
		Program.Command ("hold Down 1");
		Program.Run (2f);
		// ShowGameOver stops the road and saves a best score above 10, shown equal to the score.
		Program.Command ("click ShowGameOver");
		Assert.Equal (0f, World.GetVelosity ());
		Assert.True (Game.menuGameOver.show);
		int best = PlayerPrefs.GetInt ("bestScore");
		Assert.True (best > 10);
		Assert.Equal (best + "", Game.bestValue.text);
		Assert.Equal (Game.scoreValue.text, Game.bestValue.text);
		// The scene is rebuilt without clearing PlayerPrefs, so the lower score of 1 leaves the
		// saved best unchanged.
		Scene.Build ();
		Program.Run (2.1f);
		Program.Command ("click Restart");
		Program.Command ("click SpeedUp");
		Program.Run (1f);
		Program.Command ("click ShowGameOver");
		Assert.Equal ("1", Game.scoreValue.text);
		Assert.Equal (best + "", Game.bestValue.text);
		Assert.Equal (best, PlayerPrefs.GetInt ("bestScore"));
	}

	[Fact]
	public void NewHeroPausesTheRoundOnlyTheFirstTime(){
		Round ();
		Program.Command ("hold Down 1");
		// 20.5 seconds at full speed opens the first hero, which pauses the round without game
		// over and shows 1 / 4.
		Program.Run (20.5f);
		Assert.True (Game.PAUSE && Game.achievement.show);
		Assert.False (Game.achievement.gameOver);
		Assert.Equal ("1 / 4", Game.achievement.countHeroes.text);
		Program.Command ("click Close");
		Program.Run (0.4f);
		Assert.False (Game.PAUSE || Game.achievement.show);
		Program.Command ("click Restart");
		Program.Command ("hold Down 1");
		// The same run again opens no new hero, so nothing pauses and openHeroes stays at 1.
		Program.Run (20.5f);
		Assert.False (Game.PAUSE);
		Assert.Equal ("1 / 4", Game.achievement.countHeroes.text);
		Assert.Equal (1, PlayerPrefs.GetInt ("openHeroes"));
	}
}
