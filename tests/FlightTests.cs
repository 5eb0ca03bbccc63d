/*
 * Checks input and flight: the input tests read action codes straight from an InputController, and
 * the flight tests build level 2's scene, hold keyboard axes for counted 0.02 s steps and check
 * positions, angles and engine power against ranges. Each test starts from a reset world.
 */
using BelvaLia;
using BelvaLia.Controllers;
using BelvaLia.InputModel;
using CnControls;
using UnityEngine;
using Xunit;
using static BelvaLia.ActionCode;

// The stand-in's scene is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FlightTests
{
	private static List<ActionCode> Codes(InputModelType type)
	{
		// A bare object that is never stepped: ProcessingInput needs no Awake or Start.
		var input = new GameObject().AddComponent<InputController>();
		input.inputModelType = type;
		return input.ProcessingInput();
	}

	[Fact]
	public void Keyboard_axes_and_buttons_give_their_action_codes()
	{
		Host.Reset();
		// Nothing set: every axis reads 0 and no code comes out.
		Assert.Empty(Codes(InputModelType.Keyboard));
		string[] axes = { "Shift", "Vertical", "Horizontal", "Energy", "TurnForce", "Strafe", "Mouse ScrollWheel" };
		foreach (var axis in axes)
			Input.Axes[axis] = 1f;
		// Positive values: Energy raises engine power, while TurnForce and Strafe give the left
		// codes; the list is compared in order, so the model's order of checks matters.
		Assert.Equal(new[] { SpeedUpPressed, ForwardPressed, RightPressed, EngineUpSpeedPressed, TurnLeftPressed, StrafeLeft, WeaponSwitchUp }, Codes(InputModelType.Keyboard));
		foreach (var axis in axes)
			Input.Axes[axis] = -1f;
		Input.Axes["Slow"] = 1f;
		Input.Buttons.Add("Fire1");
		Assert.Equal(new[] { SpeedDownPressed, BackPressed, LeftPressed, EngineDownSpeedPressed, TurnRightPressed, StrafeRight, SlowTransform, WeaponFire, WeaponSwitchDown }, Codes(InputModelType.Keyboard));
	}

	[Fact]
	public void Touch_sticks_give_their_codes_beyond_the_dead_zone_and_slow_mode_under_half()
	{
		Host.Reset();
		// 0.2 and −0.1 stay inside the dead zone, so no move comes out, yet both are under half,
		// so SlowTransform does.
		CnInputManager.Axes["Vertical"] = 0.2f;
		CnInputManager.Axes["Horizontal"] = -0.1f;
		Assert.Equal(new[] { SlowTransform }, Codes(InputModelType.Mobile));
		CnInputManager.Axes["Vertical"] = 0.3f;
		CnInputManager.Axes["Horizontal"] = -0.3f;
		Assert.Equal(new[] { SlowTransform, ForwardPressed, LeftPressed }, Codes(InputModelType.Mobile));
		// At 0.6 the sticks pass half and SlowTransform stops; touch fires with Fire2, not Fire1.
		CnInputManager.Axes["Vertical"] = -0.6f;
		CnInputManager.Axes["Horizontal"] = 0.6f;
		CnInputManager.Axes["Energy"] = 1f;
		CnInputManager.Axes["Shift"] = -1f;
		CnInputManager.Axes["TurnForce"] = -1f;
		CnInputManager.Axes["Strafe"] = 1f;
		CnInputManager.Buttons.Add("Fire2");
		Assert.Equal(new[] { BackPressed, RightPressed, EngineUpSpeedPressed, SpeedDownPressed, TurnRightPressed, StrafeLeft, WeaponFire }, Codes(InputModelType.Mobile));
	}

	private static Transform Climb()
	{
		// Level 2; after 1 s the craft rests on the ground at y = 0.
		Scene.Build(2);
		Host.Step(50);
		var craft = Scene.Player.transform;
		Assert.Equal(0f, craft.position.y);
		// 3 s of Shift, then 5 s with it released.
		Input.Axes["Shift"] = 1f;
		Host.Step(150);
		Input.Axes["Shift"] = 0f;
		Host.Step(250);
		return craft;
	}

	[Fact]
	public void Shift_climbs_and_holds_Vertical_tilts_and_flies_forward_and_the_turn_keys_turn()
	{
		var craft = Climb();
		Assert.InRange(craft.position.y, 20.5f, 22f);
		Host.Step(100);
		Assert.InRange(craft.position.y, 20.5f, 22f);
		Input.Axes["Vertical"] = 1f;
		Host.Step(100);
		Assert.InRange(craft.position.z, 5f, 20f);
		Assert.InRange(craft.localEulerAngles.x, 10f, 20f);
		Input.Axes["Vertical"] = 0f;
		Input.Axes["TurnForce"] = -1f;
		Host.Step(20);
		Assert.InRange(craft.localEulerAngles.y, 5f, 90f);
	}

	[Fact]
	public void On_the_ground_the_moves_do_nothing_and_power_and_slow_tilt_keep_their_ranges()
	{
		Scene.Build(2);
		Host.Step(50);
		var craft = Scene.Player.transform;
		var model = craft.GetComponent<PlayerController>().PhysicsModel;
		foreach (var axis in new[] { "Vertical", "Horizontal", "TurnForce", "Strafe", "Energy" })
			Input.Axes[axis] = 1f;
		Input.Axes["Shift"] = -1f;
		Host.Step(50);
		Assert.Equal("(10.00, 0.00, 0.00)", craft.position.ToString());
		Assert.Equal(0f, craft.localEulerAngles.y);
		Assert.Equal(1f, model.EngineValue);

		// Climb rebuilds the scene, and Reset clears the axes set above.
		craft = Climb();
		Input.Axes["Slow"] = 1f;
		Input.Axes["Horizontal"] = 1f;
		Host.Step(400);
		// After 8 s of Slow and Horizontal, roll sits 2.5–3° below 360, a small tilt to one side.
		Assert.InRange(360f - craft.localEulerAngles.z, 2.5f, 3f);

		Input.Axes.Clear();
		Input.Axes["Energy"] = -1f;
		Host.Step(300);
		// 6 s of Energy −1 cut power to 0, and the craft comes down to y = 0.
		Assert.Equal(0f, craft.GetComponent<PlayerController>().PhysicsModel.EngineValue);
		Assert.Equal(0f, craft.position.y);
	}
}
