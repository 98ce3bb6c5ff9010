/*
 * Builds in code the object tree that the game scripts expect. It has a GameManager with two
 * layouts, splash and playground. Under the playground it places texts, three lives, three menus,
 * sounds, the player, a pool of 12 small barriers, five road segments under World and six pooled
 * cars. Build first clears the engine's objects and all tweens, so it can run again for a fresh
 * game. AddComponent runs Awake at once, so the fields set after it are filled after Awake but
 * before any Start, which the first Engine.Step calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// The scene that a Unity scene file would hold, built in code: the objects, their components and
/// the fields that the scripts read. Art is a bare SpriteRenderer.
/// </summary>
public static class Scene {

	/// <summary>
	/// The tag and parent are set first. localPosition then overwrites the world position that
	/// SetParent kept, so x and y are relative to the parent. A null parent makes a root object.
	/// </summary>
	static GameObject Make(string name, Transform parent, float x = 0f, float y = 0f, string tag = "Untagged"){
		GameObject go = new GameObject (name);
		go.tag = tag;
		go.transform.SetParent (parent);
		go.transform.localPosition = new Vector3 (x, y, 0f);
		return go;
	}

	static Text MakeText(string name, Transform parent){
		return Make (name, parent).AddComponent<Text> ();
	}

	/// <summary>
	/// A clip that holds only its name, which the audio calls print.
	/// </summary>
	static AudioClip Clip(string name){
		return new AudioClip { name = name };
	}

	/// <summary>
	/// The menu starts inactive and with show false, so its first Show scales it in from zero.
	/// </summary>
	static T MakeMenu<T>(string name, Transform parent) where T : MyMenu, new(){
		GameObject go = Make (name, parent);
		go.SetActive (false);
		return go.AddComponent<T> ();
	}

	public static void Build(){
		Engine.Clear ();
		DOTween.KillAll ();
		// Layer numbers are looked up by name. The markings must be on "RoadMarks" for the
		// linecast in CarController.CheckRoadMarks to find them.
		int cars = LayerMask.NameToLayer ("Cars"), roadMarks = LayerMask.NameToLayer ("RoadMarks");

		GameManager manager = Make ("GameManager", null).AddComponent<GameManager> ();
		SplashController splash = Make ("Splash", null).AddComponent<SplashController> ();
		GameObject playground = Make ("Playground", null);
		// The playground starts hidden. Its place in layouts must match Scenes: Splash is 0, and
		// Menu is 1, which is the playground.
		playground.SetActive (false);
		PlaygroundController controller = playground.AddComponent<PlaygroundController> ();
		manager.layouts = new List<BaseController> { splash, controller };
		Transform root = playground.transform;

		controller.Score = MakeText ("Score", root);
		controller.scoreValue = MakeText ("scoreValue", root);
		controller.bestValue = MakeText ("bestValue", root);
		controller.Lifes = new List<GameObject> ();
		// Three life icons, 0.3 apart in x.
		for(int i = 0; i < 3; i++)
			controller.Lifes.Add (Make ("Life" + i, root, i * 0.3f));
		controller.menuPause = MakeMenu<MyMenu> ("menuPause", root);
		controller.menuGameOver = MakeMenu<MyMenu> ("menuGameOver", root);
		controller.achievement = MakeMenu<MyAchievement> ("achievement", root);
		// Hero thresholds in ascending order. For example, a score of 300 passes 100 and 250, so
		// the count reads "2 / 4".
		controller.achievement.heroDistance = new List<int> { 100, 250, 500, 1000 };
		controller.achievement.countHeroes = MakeText ("countHeroes", controller.achievement.transform);
		controller.music = Clip ("music");
		controller.sound_startGame = Clip ("startGame");
		controller.sound_Menu = Clip ("menu");

		// The player stands at y 0.2 inside the playground. Its Rigidbody2D lets Engine.Step move
		// it by its velocity.
		GameObject player = Make ("Player", root, 0f, 0.2f);
		PlayerController runner = player.AddComponent<PlayerController> ();
		runner.sound_jump = Clip ("jump");
		runner.sound_accident = Clip ("accident");
		runner.sound_puddle = Clip ("puddle");
		player.AddComponent<Rigidbody2D> ();
		player.AddComponent<BoxCollider2D> ();
		player.AddComponent<SpriteRenderer> ();
		GameObject body = Make ("Body", player.transform);
		body.AddComponent<SpriteRenderer> ();
		body.AddComponent<Animator> ();
		Make ("Shadow", player.transform, 0f, -0.2f, "playerShadow").AddComponent<SpriteRenderer> ();

		GameObject barriers = Make ("Barriers", root);
		var pool = new List<SmallBarrier> ();
		// Twelve inactive barriers. Every road gets the same list object, so they share one pool.
		for(int i = 0; i < 12; i++){
			GameObject barrier = Make ("SmallBarrier" + i, barriers.transform, 0f, 0f, "barrier");
			barrier.AddComponent<BoxCollider2D> ().size = new Vector2 (0.8f, 0.3f);
			barrier.SetActive (false);
			pool.Add (barrier.AddComponent<SmallBarrier> ());
		}

		WorldMove world = Make ("World", root).AddComponent<WorldMove> ();
		world.fones = new List<Transform> ();
		// types and tags are read at the same index, so the intersection and the crosswalk are
		// both tagged "barrier".
		var types = new [] { RoadController.RoadType.train, RoadController.RoadType.intersection, RoadController.RoadType.crosswalk, RoadController.RoadType.drawbridge, RoadController.RoadType.bridge };
		var tags = new [] { "train", "barrier", "barrier", "drawbridge", "bridge" };
		var surfaces = new [] { "paving", "puddel", "sleepingPoliceman", "roadMarking" };
		for(int i = 0; i < types.Length; i++){
			// The train is placed one mark length (10) above, the intersection at 0, and the
			// others 10 below. Only the first two start active.
			float y = i == 0 ? MyConstants.markLenght : i == 1 ? 0f : -MyConstants.markLenght;
			GameObject segment = Make (types[i].ToString (), world.transform, 0f, y, tags[i]);
			segment.SetActive (i < 2);
			BoxCollider2D crossing = segment.AddComponent<BoxCollider2D> ();
			crossing.size = new Vector2 (MyConstants.roadWidht, 1f);
			// Each road starts open: only a bridge's collider is on.
			crossing.enabled = types[i] == RoadController.RoadType.bridge;
			RoadController road = segment.AddComponent<RoadController> ();
			road.currentRoadType = types[i];
			road.objList = new List<Transform> ();
			road.objListAnim = new List<Transform> ();
			road.trafficLight = new List<MyTrafficLight> ();
			road.barrier = new List<MyBarrier> ();
			road.bridge = new List<MyBridge> ();
			road.SmallBarrier = pool;
			road.parentSmallBarrier = barriers.transform;
			road.line = new List<Transform> { Make ("line0", segment.transform, -MyConstants.roadWidht / 2).transform, Make ("line1", segment.transform, MyConstants.roadWidht / 2).transform };
			road.lineCheking = new List<Transform> { Make ("check0", segment.transform, -MyConstants.roadWidht / 2).transform, Make ("check1", segment.transform, MyConstants.roadWidht / 2).transform };
			// Traffic lights go on the train, intersection and crosswalk. Barrier arms go on the
			// train and drawbridge, and a bridge leaf only on the drawbridge.
			if(i < 3){
				GameObject light = Make ("TrafficLight", segment.transform, MyConstants.roadWidht / 2);
				light.AddComponent<SpriteRenderer> ();
				road.trafficLight.Add (light.AddComponent<MyTrafficLight> ());
			}
			if(i == 0 || i == 3)
				road.barrier.Add (Make ("Barrier", segment.transform, -MyConstants.roadWidht / 2).AddComponent<MyBarrier> ());
			if(i == 3)
				road.bridge.Add (Make ("Bridge", segment.transform).AddComponent<MyBridge> ());
			// The intersection and crosswalk each get two hidden figures carrying a
			// SkeletonAnimation in objList.
			if(i == 1 || i == 2){
				for(int n = 0; n < 2; n++){
					GameObject figure = Make ("Figure" + n, segment.transform, 0f, 0.5f);
					figure.AddComponent<SkeletonAnimation> ();
					figure.SetActive (false);
					road.objList.Add (figure.transform);
				}
			}
			// There is one surface per lane, at that lane's x from MyConstants.line and local y 3,
			// tagged with its own name. Both arrays have four entries, so the indexes line up.
			for(int n = 0; n < surfaces.Length; n++){
				GameObject surface = Make (surfaces[n], segment.transform, MyConstants.line [n], 3f, surfaces[n]);
				surface.AddComponent<BoxCollider2D> ().size = new Vector2 (0.8f, 0.5f);
				// Only the road marking is on the RoadMarks layer, the one that cars test for.
				if(n == 3)
					surface.layer = roadMarks;
			}
			world.fones.Add (segment.transform);
		}

		TrafficController traffic = Make ("Traffic", root).AddComponent<TrafficController> ();
		traffic.cars = new List<CarController> ();
		controller.ObjectsAll = new List<Transform> ();
		// Six inactive cars on the Cars layer, each also added to the playground's ObjectsAll.
		for(int i = 0; i < 6; i++){
			GameObject car = Make ("Car" + i, traffic.transform);
			car.layer = cars;
			car.AddComponent<BoxCollider2D> ().size = new Vector2 (0.6f, 1f);
			car.SetActive (false);
			traffic.cars.Add (car.AddComponent<CarController> ());
			controller.ObjectsAll.Add (car.transform);
		}
	}
}
