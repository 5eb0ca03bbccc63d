// The start: does the host's part for one level, as Unity does with the level's scene. Scene.Build lays out the
// scene's objects with their tags, components and inspector values (art is left out: blank placeholders), and
// Main plays the level as a player would, printing after each part what the game's own objects show.
using BelvaLia.Controllers;
using BelvaLia.InputModel;
using BelvaLia.Radar;
using CnControls;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the objects Build wires together, so Main and the tests can click their buttons, report
/// contacts and print their state.
/// </summary>
public class Scene
{
	public GameController Game;
	public InputController Controls;
	public FollowTargetCamera Camera;
	public GameMechanics Mechanics;
	public Text Hud, Radar, AboveFire;
	public Image Tank, FireGauge;
	public Button WaterOn, WaterOff, Attach, Release;
	public GameObject Water, Fire, DropPoint, Car, Bell;
	public Transform Levels;
	public CheckPoints CheckPoints;

	/// <summary>
	/// Found anew on each use, because the craft can be destroyed and replaced; the inactive prefab
	/// never matches, since the lookup takes only active objects.
	/// </summary>
	public static GameObject Player => GameObject.FindGameObjectWithTag("Player");

	public static Scene Build(int level)
	{
		// Clears the static world (objects, components, timers, input, time) so a later Build, as
		// in the tests, starts empty; GameManager is untouched by it, so the level is set again
		// below.
		Host.Reset();
		GameManager.Instance.CurrentLevel = level;
		var s = new Scene();

		// The craft's prefab, kept inactive: its seventh child is the sprayer, one child the magnet.
		var prefab = Make("Helicopter", "Player");
		// With drag 1 and steps of 0.02 s, the craft keeps 98% of its velocity each step.
		prefab.AddComponent<Rigidbody>().drag = 1f;
		prefab.AddComponent<Collider>();
		prefab.AddComponent<PlayerController>();
		prefab.AddComponent<TriggerSystem>();
		prefab.AddComponent<FillWater>();
		// Built in this order so Magnet is child 5 and WaterPar child 6, the indexes Main passes
		// to GetChild; adding a child before them shifts both.
		foreach (var part in new[] { "Body", "MainRotor", "TailRotor", "Skids", "Cabin" })
			Make(part, parent: prefab);
		var magnet = Make("Magnet", "Magnet", prefab);
		magnet.AddComponent<Collider>();
		Make("Rope", parent: magnet);
		Make("Anchor", parent: magnet, position: new Vector3(0f, -2f, 0f));
		// The module is a struct copy but holds the particle system, so turning it off here stops
		// the sprayer's emission.
		var emission = Make("WaterPar", "WaterPar", prefab).AddComponent<ParticleSystem>().emission;
		emission.enabled = false;
		// Inactive, so its own scripts never wake or start and the Player tag lookup skips it.
		prefab.SetActive(false);

		// One spawn point for each level.
		var spawns = new Transform[8];
		// Spawn k stands at x = 10(k − 1), y = 1, so Spawn2 is at (10, 1, 0).
		for (int i = 0; i < spawns.Length; i++)
			spawns[i] = Make("Spawn" + (i + 1), position: new Vector3(i * 10f, 1f, 0f)).transform;
		s.Game = Make("GameController").AddComponent<GameController>();
		s.Game.PlayerPrefab = prefab.transform;
		s.Game.PlayerInstancePosition = spawns;
		s.Controls = Make("InputController").AddComponent<InputController>();
		s.Hud = Make("HudText").AddComponent<Text>();
		Make("UIGameController").AddComponent<UIGameController>().InfoText = s.Hud;
		s.Camera = Make("Main Camera").AddComponent<FollowTargetCamera>();
		var distance = Make("Distance");
		s.Radar = distance.AddComponent<Text>();
		Make("Radar").AddComponent<RadarSystem>().DistanceText = s.Radar;

		s.Water = Make("Water", "WaterColl", position: new Vector3(30f, 0f, 30f));
		s.Fire = Make("Fire", "Fire", position: new Vector3(0f, 0f, 60f));
		s.DropPoint = Make("DropPoint", "DropPoint", position: new Vector3(-30f, 0f, 40f));
		s.Car = Make("Car", "Car", position: new Vector3(10f, 1f, 20f));
		// Each trigger needs a Collider: Touch sends the other side's collider, and a missing one
		// would arrive as null.
		foreach (var trigger in new[] { s.Water, s.Fire, s.DropPoint, s.Car })
			trigger.AddComponent<Collider>();
		s.Car.transform.localScale = new Vector3(1f, 2f, 1f);
		s.Car.AddComponent<Rigidbody>();
		s.Car.AddComponent<bl_Hud>();
		var attach = s.Car.AddComponent<MagnetAttach>();

		var m = s.Mechanics = Make("GameMechanics").AddComponent<GameMechanics>();
		m.fill = s.Tank = Make("WaterFill", "WaterFill").AddComponent<Image>();
		// An Image starts full, so the tank is emptied here before play.
		s.Tank.fillAmount = 0f;
		m.fire_fill = s.FireGauge = Make("FireFill").AddComponent<Image>();
		m.abv_fire = Make("AboveFire");
		m.Above_Fire = s.AboveFire = m.abv_fire.AddComponent<Text>();
		m.distance = distance;
		m.Water = s.Water;
		m.Fire = s.Fire;
		m.wat_butt = Make("WaterButtons");
		m.wat_butt1 = Make("WaterButtonsTouch");
		m.water_button = Make("WaterOn", parent: m.wat_butt);
		m.water_button1 = Make("WaterOff", parent: m.wat_butt);
		m.water_button1.SetActive(false);
		s.WaterOn = m.water_button.AddComponent<Button>();
		s.WaterOff = m.water_button1.AddComponent<Button>();
		s.WaterOn.onClick.AddListener(m.WaterButton);
		s.WaterOff.onClick.AddListener(m.WaterButton);
		m.att_car = attach.att_car = Make("AttachCar");
		m.att_car1 = attach.att_car1 = Make("ReleaseCar");
		attach.att_car1.SetActive(false);
		attach.attach_car = s.Attach = attach.att_car.AddComponent<Button>();
		s.Release = attach.att_car1.AddComponent<Button>();
		s.Release.onClick.AddListener(attach.MagIns);

		// One panel for each level, all hidden until LevelCanvas shows the current one.
		var canvas = Make("LevelCanvas");
		// Panel Level k is child k − 1, which Main reads to see whether the current level's panel
		// is shown.
		for (int i = 1; i <= 8; i++)
			Make("Level" + i, parent: canvas).SetActive(false);
		canvas.AddComponent<LevelCanvas>();
		s.Levels = canvas.transform;
		s.Bell = Make("Bell");
		s.Bell.SetActive(false);
		Make("HelicopterControls").AddComponent<HelicopterControls>().Bell = s.Bell;
		var points = Make("CheckPoints");
		for (int i = 1; i <= 3; i++)
			Make("CheckPoint" + i, parent: points);
		s.CheckPoints = points.AddComponent<CheckPoints>();
		return s;
	}

	/// <summary>
	/// Sets position before the parent; the parent setter keeps the world position, so position is
	/// in world coordinates.
	/// </summary>
	private static GameObject Make(string name, string tag = "Untagged", GameObject parent = null, Vector3 position = default)
	{
		var go = new GameObject(name) { tag = tag };
		go.transform.position = position;
		if (parent != null)
			go.transform.parent = parent.transform;
		return go;
	}

	// The physics engine's report of a contact between two triggers: each side hears of the other's collider.
	public static void Touch(GameObject a, GameObject b, string message)
	{
		// Both sides hear the same message, each with the other's Collider, which is null when
		// that object has none.
		a.SendMessage(message, b.GetComponent<Collider>());
		b.SendMessage(message, a.GetComponent<Collider>());
	}

	// Steps the host, reporting the contact before each step.
	public static void Stay(GameObject a, GameObject b, int steps)
	{
		// Each step is preceded by a fresh contact report, as Unity reports OnTriggerStay on every
		// physics step the contact lasts.
		for (int i = 0; i < steps; i++)
		{
			Touch(a, b, "OnTriggerStay");
			Host.Step();
		}
	}

	public void Show(string part)
	{
		var craft = Player;
		Console.WriteLine($"-- {part}");
		// The implicit bool is false for a destroyed or missing craft, which prints as none.
		Console.WriteLine($"   craft {(craft ? craft.transform.position.ToString() : "none")}, camera {Camera.transform.position}, car {Car.transform.position}");
		Console.WriteLine($"   HUD \"{Hud.text}\", radar \"{Radar.text}\", \"{AboveFire.text}\", tank {Tank.fillAmount:0.00}, fire gauge {FireGauge.fillAmount:0.00}, level {GameManager.Instance.CurrentLevel}");
	}

	public static void Main(string[] args)
	{
		// Level from the first argument, 2 without one; a non-number throws from int.Parse.
		int level = args.Length > 0 ? int.Parse(args[0]) : 2;
		var s = Build(level);
		// One step wakes and starts the active scripts before the first print.
		Host.Step();
		s.Show($"Level {level}: the craft at its spawn point");
		var sprayer = Player.transform.GetChild(6).gameObject;
		Console.WriteLine($"   sprayer shown {sprayer.activeSelf}, fire shown {s.Fire.activeSelf}, water shown {s.Water.activeSelf}, level panel shown {s.Levels.GetChild(level - 1).gameObject.activeSelf}");

		// At 0.02 s a step, Shift is held 150 steps (3 s), then released for 100 (2 s).
		Input.Axes["Shift"] = 1f;
		Host.Step(150);
		Input.Axes["Shift"] = 0f;
		Host.Step(100);
		s.Show("Keyboard: Shift held, the craft climbs and holds");
		Input.Axes["Vertical"] = 1f;
		Host.Step(100);
		Input.Axes["Vertical"] = 0f;
		s.Show("Keyboard: Vertical held, the craft tilts and flies forward");

		// InputController passes its type to the model on each call, so switching here reads the
		// touch axes at once; after 2 s they are cleared and keyboard restored.
		s.Controls.inputModelType = InputModelType.Mobile;
		CnInputManager.Axes["Horizontal"] = 1f;
		CnInputManager.Axes["TurnForce"] = 1f;
		Host.Step(100);
		CnInputManager.Axes.Clear();
		s.Controls.inputModelType = InputModelType.Keyboard;
		s.Show("Touch: the sticks roll and turn the craft");

		// The fire, water and car parts run only if the fire is still active after the first step.
		if (s.Fire.activeSelf)
		{
			// 110 steps, 2.2 s, inside the water trigger.
			Stay(Player, s.Water, 110);
			s.Show("In the water: the tank fills");
			s.WaterOn.onClick.Invoke();
			// One enter report: TriggerSystem records this fire and sets Above_Fire.
			Touch(Player, s.Fire, "OnTriggerEnter");
			Host.Step(50);
			s.Show("Water button clicked over the fire: spraying");
			Host.Step(60);
			s.Show("The fire is out");
			Host.Step(50);
			s.WaterOff.onClick.Invoke();
			s.Show("1 s later: no fire is left, the task is complete");

			var magnet = Player.transform.GetChild(5).gameObject;
			s.Attach.onClick.Invoke();
			// One contact report between car and magnet right after Attach is clicked.
			Stay(s.Car, magnet, 1);
			Input.Axes["Vertical"] = 1f;
			Host.Step(50);
			Input.Axes["Vertical"] = 0f;
			s.Show("Magnet on: the car hangs under the craft and flies with it");
			s.Release.onClick.Invoke();
			Stay(s.Car, magnet, 1);
			Stay(s.Car, s.DropPoint, 2);
			s.Show("Magnet off: the car is let go at the drop point");
		}

		// Destroy only queues the craft; the next step removes it, running OnDestroy on its woken
		// scripts.
		GameObject.Destroy(Player);
		Host.Step();
		s.Show("The craft is destroyed");
		Host.Step(151);
		s.Show("3 s later: a new craft at the spawn point of the current level");
	}
}
