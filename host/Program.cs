/*
 * Builds the scene, then reads standard input line by line; each line becomes a command that runs
 * the game for a while or acts on it, and is followed by a one-line status. Command chooses a case
 * by the first word and the word count. It sets the static Input state only while Run is going and
 * resets it afterwards. Run advances Engine in steps of frame seconds. Status reads the Instance
 * fields of the game's singletons and the objects that Scene.Build made, so Build must run first.
 */
using UnityEngine;
using System.Globalization;
using System.Text;

/// <summary>
/// The start: builds the scene and runs it in frames of 0.02 s, reading typed commands from standard
/// input, one a line, as the player's keys, tilt and taps and the physics' contacts.
/// </summary>
public static class Program {

	public const float frame = 0.02f;

	static string[] buttons = { "Restart", "Pause", "Continue", "ShowGameOver", "SpeedUp", "SpeedDown", "Close" };

	static void Main(){
		// With the invariant culture, formats such as {3:0.00} in Status write a point, not a
		// locale's comma.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Scene.Build ();
		string line;
		// ReadLine gives null at the end of input, which ends the program.
		while((line = System.Console.ReadLine ()) != null)
			Command (line);
	}

	public static void Run(float seconds){
		// Rounds the time to whole frames: 1 s gives 50 steps of 0.02 s. Zero or negative seconds
		// step nothing.
		for(int i = (int) System.Math.Round (seconds / frame); i > 0; i--)
			Engine.Step (frame);
	}

	static bool Number(string word, out float value){
		// NumberStyles.Float allows a sign, a decimal point and an exponent, so "1e-1" reads as
		// 0.1.
		return float.TryParse (word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	public static void Command(string line){
		// Text after '#' is dropped, so a blank or comment-only line does nothing and prints
		// nothing.
		string[] words = line.Split ('#')[0].Split (new [] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0)
			return;
		PlaygroundController playground = PlaygroundController.Instance;
		float seconds, tilt;
		// A known name with the wrong word count falls to default. For example, "wait" alone makes
		// "wait/1" and prints the usage.
		switch(words[0] + "/" + words.Length){
		case "wait/2":
			if(!Number (words[1], out seconds))
				goto default;
			Run (seconds);
			break;
		case "hold/3":
			// Case is ignored and "Arrow" is appended, so "hold left 2" holds LeftArrow for 100
			// frames.
			if(!System.Enum.TryParse (words[1] + "Arrow", true, out KeyCode key) || !Number (words[2], out seconds))
				goto default;
			Input.held.Add (key);
			Run (seconds);
			Input.held.Clear ();
			break;
		case "tilt/3":
			if(!Number (words[1], out tilt) || !Number (words[2], out seconds))
				goto default;
			Input.acceleration = new Vector3 (tilt, 0f, 0f);
			Run (seconds);
			Input.acceleration = Vector3.zero;
			break;
		case "click/2":
			// Close belongs to the achievement panel, not to PlaygroundController. Any other
			// listed name is called by reflection as a method of that name with no arguments. An
			// unknown name still reaches the status line below.
			if(words[1] == "Close")
				playground.achievement.Close ();
			else if(System.Array.IndexOf (buttons, words[1]) >= 0)
				typeof (PlaygroundController).GetMethod (words[1]).Invoke (playground, null);
			else System.Console.WriteLine ("no button " + words[1] + "; buttons: " + string.Join (", ", buttons));
			break;
		case "touch/2":
			// Takes the first enabled collider on an active object whose tag matches exactly. It
			// is sent to every component of the player as OnTriggerEnter2D, standing in for a
			// physics contact.
			Collider2D hit = System.Array.Find (Object.FindObjectsOfType<Collider2D> (), c => c.enabled && c.gameObject.tag == words[1]);
			if(hit)
				PlayerController.Instance.gameObject.SendMessage ("OnTriggerEnter2D", hit);
			else System.Console.WriteLine ("nothing tagged " + words[1] + " is there");
			break;
		case "status/1":
			break;
		// Only this case returns before the status line.
		default:
			System.Console.WriteLine ("commands: wait S | hold Left|Right|Up|Down S | tilt X S | click " + string.Join ("|", buttons) + " | touch TAG | status");
			return;
		}
		System.Console.WriteLine (Status ());
	}

	/// <summary>
	/// Reports the colour of the first traffic light only, as an exact match with Color.red, yellow
	/// or green. A road with no light adds nothing.
	/// </summary>
	static string Light(RoadController road){
		if(road.trafficLight.Count == 0)
			return "";
		Color c = road.trafficLight[0].GetComponent<SpriteRenderer> ().color;
		return c.Equals (Color.red) ? " red" : c.Equals (Color.yellow) ? " yellow" : c.Equals (Color.green) ? " green" : " off";
	}

	public static string Status(){
		PlaygroundController playground = PlaygroundController.Instance;
		var s = new StringBuilder ();
		// Layout indexes are cast to Scenes, so an active playground prints as "[Menu]".
		for(int i = 0; i < GameManager.Instance.layouts.Count; i++)
			if(GameManager.Instance.layouts[i].gameObject.activeSelf)
				s.Append ("[" + (GameManager.Scenes) i + "]");
		// Counts only the life icons whose x scale is above zero.
		int lives = playground.Lifes.FindAll (life => life.transform.localScale.x > 0f).Count;
		Transform runner = PlayerController.Instance.transform;
		s.AppendFormat (" PAUSE {0} | Score \"{1}\" | lives {2} | speed {3:0.00} distance {4} | runner x {5:0.00} vx {6:0.00} |",
			playground.PAUSE, playground.Score.text, lives, WorldMove.Instance.GetVelosity (), WorldMove.Instance.getDistance (),
			runner.position.x, runner.GetComponent<Rigidbody2D> ().velocity.x);
		// Lists only active segments. "closed" means the road's ON flag is set.
		foreach(Transform fone in WorldMove.Instance.fones){
			RoadController road = fone.GetComponent<RoadController> ();
			if(fone.gameObject.activeSelf)
				s.AppendFormat (" {0} y {1:0.00} {2}{3},", road.currentRoadType, fone.position.y, road.ON ? "closed" : "open", Light (road));
		}
		s.AppendFormat (" | cars {0} | menus", TrafficController.Instance.cars.FindAll (car => car.isShow ()).Count);
		// A menu is listed while its show flag is set, including while it is scaling out.
		foreach(MyMenu menu in new [] { playground.menuPause, playground.menuGameOver, playground.achievement })
			if(menu.show)
				s.Append (" " + menu.gameObject.name);
		s.AppendFormat (" | scoreValue \"{0}\" bestValue \"{1}\" countHeroes \"{2}\"", playground.scoreValue.text, playground.bestValue.text, playground.achievement.countHeroes.text);
		return s.ToString ();
	}
}
