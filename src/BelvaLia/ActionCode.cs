/*
 * Names the actions input models return as a list for the physics model to apply.
 */
namespace BelvaLia
{
	public enum ActionCode
	{
		SpeedUpPressed,
		SpeedDownPressed,
		ForwardPressed,
		BackPressed,
		LeftPressed,
		RightPressed,
		EngineUpSpeedPressed,
		EngineDownSpeedPressed,
		TurnLeftPressed,
		TurnRightPressed,
		StrafeLeft,
		StrafeRight,
		SlowTransform,
		WeaponFire,
		WeaponSwitchUp,
		WeaponSwitchDown
	}
}
