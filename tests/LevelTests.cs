/*
 * Drives the level runtime through a scripted scene and checks, step by step, what the player,
 * HUD, camera, radar, tank, fire gauge and level counter show. Each test builds a fresh scene for
 * one level with Scene.Build, advances it with Host.Step, and feeds input through Input.Axes,
 * button clicks and trigger calls from Scene.Stay and Scene.Touch. The craft appears only after
 * the first step, so nearly every test steps once before touching Scene.Player.
 */
using System.Reflection;
using BelvaLia.Controllers;
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>
	/// Records that Awake ran, so the set-up test can tell the bell object was awake before it
	/// ended up inactive.
	/// </summary>
	private class Wakes : MonoBehaviour
	{
		public bool awoken;

		private void Awake()
		{
			awoken = true;
		}
	}

	/// <summary>
	/// The magnet is read as the craft's child at index 5, so reordering the craft's children
	/// breaks the magnet tests.
	/// </summary>
	private static GameObject Magnet => Scene.Player.transform.GetChild(5).gameObject;

	[Fact]
	public void Level_start_puts_a_craft_at_the_spawn_point_and_hands_it_on()
	{
		var s = Scene.Build(2);
		Host.Step();
		var craft = Scene.Player;
		Assert.Equal("(10.00, 1.00, 0.00)", craft.transform.position.ToString());
		Assert.Same(s.Controls, craft.GetComponent<PlayerController>().InputController);
		Assert.Equal("Engine: 100%  Ground: 1.0 m", s.Hud.text);
		// With the craft at (10, 1, 0), this camera place means an offset of (0, 5, -10).
		Assert.Equal("(10.00, 6.00, -10.00)", s.Camera.transform.position.ToString());
		Assert.Equal("Fire: 61 m", s.Radar.text);

		// An empty slot falls back to the GameController's own place.
		s = Scene.Build(3);
		s.Game.transform.position = new Vector3(5f, 2f, 5f);
		// Level 3 reads slot 2, so the slots are indexed by level minus one.
		s.Game.PlayerInstancePosition[2] = null;
		Host.Step();
		Assert.Equal("(5.00, 2.00, 5.00)", Scene.Player.transform.position.ToString());
	}

	[Fact]
	public void A_destroyed_craft_leaves_the_hud_camera_and_radar_and_a_new_one_comes_3_s_later()
	{
		var s = Scene.Build(2);
		Host.Step();
		GameObject.Destroy(Scene.Player);
		Host.Step();
		Assert.Null(Scene.Player);
		Assert.Equal("", s.Hud.text);
		Assert.Equal("", s.Radar.text);
		// After 148 steps the craft is still gone, and it is back after 3 more.
		Host.Step(148);
		Assert.Null(Scene.Player);
		Host.Step(3);
		Assert.Equal("(10.00, 1.00, 0.00)", Scene.Player.transform.position.ToString());
		Assert.Equal((Scene.Player.transform.position + s.Camera.Offset).ToString(), s.Camera.transform.position.ToString());
		Assert.Equal("Engine: 100%  Ground: 1.0 m", s.Hud.text);
	}

	[Fact]
	public void The_hud_shows_power_and_height_the_camera_follows_and_the_radar_finds_the_fire()
	{
		var s = Scene.Build(2);
		Input.Axes["Shift"] = 1f;
		Host.Step(250);
		Input.Axes["Shift"] = 0f;
		Input.Axes["Energy"] = -1f;
		Host.Step(60);
		var craft = Scene.Player.transform;
		var model = craft.GetComponent<PlayerController>().PhysicsModel;
		// The lower bound shows the craft climbed, and the upper bound keeps the ground distance
		// no larger than the height plus one.
		Assert.InRange(model.DistanceToGround, 10f, craft.position.y + 1f);
		Assert.Equal($"Engine: 50%  Ground: {model.DistanceToGround:0.0} m", s.Hud.text);
		Assert.Equal((craft.position + s.Camera.Offset).ToString(), s.Camera.transform.position.ToString());
		Assert.Equal($"Fire: {Vector3.Distance(craft.position, s.Fire.transform.position):0} m", s.Radar.text);
		GameObject.Destroy(s.Fire);
		Host.Step(2);
		Assert.Equal("", s.Radar.text);
	}

	[Fact]
	public void Staying_in_the_water_fills_the_tank_by_a_hundredth_a_step_up_to_full()
	{
		var s = Scene.Build(2);
		Host.Step();
		// Fifty stays in the water give 0.5, so each stay adds 0.01.
		Scene.Stay(Scene.Player, s.Water, 50);
		Assert.Equal(0.5f, s.Tank.fillAmount, 3);
		Scene.Stay(Scene.Player, s.Fire, 10);
		Assert.Equal(0.5f, s.Tank.fillAmount, 3);
		// Sixty more stays would reach 1.1, so the exact 1 shows the fill is capped at full.
		Scene.Stay(Scene.Player, s.Water, 60);
		Assert.Equal(1f, s.Tank.fillAmount);
	}

	[Fact]
	public void Spraying_over_the_fire_puts_it_out_and_completes_the_task_once_none_is_left()
	{
		var s = Scene.Build(2);
		s.Tank.fillAmount = 1f;
		Host.Step();
		s.WaterOn.onClick.Invoke();
		Assert.True(s.WaterOff.gameObject.activeSelf);
		Assert.False(s.WaterOn.gameObject.activeSelf);
		Host.Step(10);
		Assert.Equal("Above Fire: No", s.AboveFire.text);
		// Spraying drains 0.002 a step, so 10 steps take 1 down to 0.98.
		Assert.Equal(0.98f, s.Tank.fillAmount, 3);
		Scene.Touch(Scene.Player, s.Fire, "OnTriggerEnter");
		Host.Step(50);
		Assert.Equal("Above Fire: Yes", s.AboveFire.text);
		Assert.Equal(0.5f, s.FireGauge.fillAmount, 3);
		// After 101 steps over the fire, it is destroyed and the gauge is full, yet the level only
		// moves on 50 steps later.
		Host.Step(51);
		Assert.False(s.Fire);
		Assert.Equal(1f, s.FireGauge.fillAmount);
		Assert.Equal(2, GameManager.Instance.CurrentLevel);
		Host.Step(50);
		Assert.Equal("Above Fire: No", s.AboveFire.text);
		Assert.Equal(3, GameManager.Instance.CurrentLevel);
		Assert.Equal(0f, s.FireGauge.fillAmount);
		s.WaterOff.onClick.Invoke();
		Host.Step(10);
		// The drain ran for 10 + 50 + 51 + 50 = 161 steps, which gives 1 - 0.322 = 0.678, so the
		// 10 steps after WaterOff drain nothing.
		Assert.Equal(0.678f, s.Tank.fillAmount, 3);
	}

	[Fact]
	public void Fire_branches_one_fire_of_two_leaving_the_fire_and_an_empty_tank()
	{
		var s = Scene.Build(2);
		var second = new GameObject("Fire2") { tag = "Fire" };
		second.AddComponent<Collider>();
		s.Tank.fillAmount = 0.05f;
		Host.Step();
		s.WaterOn.onClick.Invoke();
		Scene.Touch(Scene.Player, second, "OnTriggerEnter");
		Scene.Touch(Scene.Player, second, "OnTriggerExit");
		Host.Step(5);
		// Entering and leaving again before any step leaves the craft not above a fire.
		Assert.Equal("Above Fire: No", s.AboveFire.text);
		Assert.Equal(1f, s.FireGauge.fillAmount);
		Scene.Touch(Scene.Player, second, "OnTriggerEnter");
		Host.Step(30);
		// The tank starts at 0.05, and 5 steps take it to 0.04. The remaining 20 steps over the
		// fire empty it, after which the water switches off by itself.
		Assert.Equal(0f, s.Tank.fillAmount);
		Assert.True(s.WaterOn.gameObject.activeSelf);
		Assert.False(s.WaterOff.gameObject.activeSelf);
		// The fire got only the 20 steps of water before the tank ran dry, so the gauge stops at
		// 0.8.
		Assert.Equal(0.8f, s.FireGauge.fillAmount, 3);

		s.Tank.fillAmount = 1f;
		s.WaterOn.onClick.Invoke();
		Host.Step(200);
		Assert.False(second);
		Assert.True(s.Fire);
		// Putting out one fire of two keeps the level at 2, and the radar then points at the fire
		// that is left.
		Assert.Equal(2, GameManager.Instance.CurrentLevel);
		Assert.Equal($"Fire: {Vector3.Distance(Scene.Player.transform.position, s.Fire.transform.position):0} m", s.Radar.text);
	}

	[Fact]
	public void The_magnet_carries_the_car_and_lets_it_go_at_the_drop_point_once()
	{
		var s = Scene.Build(2);
		Host.Step();
		var magnet = Magnet;
		s.Attach.onClick.Invoke();
		Scene.Stay(s.Car, magnet, 1);
		Assert.Same(magnet.transform, s.Car.transform.parent);
		Assert.True(s.Car.GetComponent<Rigidbody>().isKinematic);
		Assert.True(s.Car.GetComponent<bl_Hud>().hidden);
		Assert.False(s.Attach.gameObject.activeSelf);
		Assert.True(s.Release.gameObject.activeSelf);
		Input.Axes["Shift"] = 1f;
		Host.Step(150);
		Assert.InRange(Scene.Player.transform.position.y, 3f, 30f);
		// The carried car rides one unit below the magnet's second child.
		Assert.Equal((magnet.transform.GetChild(1).position + Vector3.down).ToString(), s.Car.transform.position.ToString());

		s.Release.onClick.Invoke();
		Scene.Stay(s.Car, magnet, 1);
		Assert.Null(s.Car.transform.parent);
		Assert.False(s.Car.GetComponent<Rigidbody>().isKinematic);
		Assert.True(s.Attach.gameObject.activeSelf);
		// The car is released before it reaches the drop point, and only then does the level
		// advance.
		Scene.Stay(s.Car, s.DropPoint, 3);
		Assert.Equal(3, GameManager.Instance.CurrentLevel);
	}

	[Fact]
	public void Magnet_branches_a_magnet_off_takes_nothing_and_a_carried_car_does_not_complete()
	{
		var s = Scene.Build(2);
		Host.Step();
		// Without Attach, the magnet does not pick up the car.
		Scene.Stay(s.Car, Magnet, 1);
		Assert.Null(s.Car.transform.parent);
		s.Attach.onClick.Invoke();
		Scene.Stay(s.Car, Magnet, 1);
		Scene.Stay(s.Car, s.DropPoint, 1);
		// A car that is still carried does not finish the level at the drop point.
		Assert.NotNull(s.Car.transform.parent);
		Assert.Equal(2, GameManager.Instance.CurrentLevel);
	}

	[Theory]
	[InlineData(1, false)]
	[InlineData(8, false)]
	[InlineData(2, true)]
	public void Level_set_up_shows_what_the_level_uses(int level, bool shown)
	{
		var s = Scene.Build(level);
		var bell = s.Bell.AddComponent<Wakes>();
		var console = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		Host.Step();
		Console.SetOut(console);
		// Set-up must write nothing to the console.
		Assert.Equal("", log.ToString());
		var m = s.Mechanics;
		foreach (var go in new[] { Scene.Player.transform.GetChild(6).gameObject, m.abv_fire, m.distance, m.att_car, m.wat_butt, m.wat_butt1, m.Fire, m.Water })
			Assert.Equal(shown, go.activeSelf);
		for (int i = 0; i < 8; i++)
			Assert.Equal(i == level - 1, s.Levels.GetChild(i).gameObject.activeSelf);
		Assert.True(bell.awoken);
		Assert.False(s.Bell.activeSelf);
		// Reflection reads the private check_points array, which must hold the first three
		// children in order.
		var points = typeof(CheckPoints).GetField("check_points", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(s.CheckPoints);
		Assert.Equal(Enumerable.Range(0, 3).Select(i => s.CheckPoints.transform.GetChild(i).gameObject), (GameObject[])points);
	}

	[Fact]
	public void Task_complete_makes_the_next_level_current()
	{
		var s = Scene.Build(5);
		// GameManager and Mechanics each advance the level by one.
		GameManager.Instance.TaskComplete();
		Assert.Equal(6, GameManager.Instance.CurrentLevel);
		s.Mechanics.TaskComplete();
		Assert.Equal(7, GameManager.Instance.CurrentLevel);
	}
}
