/*
 * Turns the current frame's input into a list of ActionCode values, so several actions can be
 * reported at once. ProcessingInput creates a fresh list and chooses one filling method by
 * inputModelType: Mobile reads CnControls virtual axes and buttons, and every other type reads
 * Unity's Input. The mobile path ignores small movement values and adds a slow action by itself
 * when the stick is near centre. The keyboard path reacts to any nonzero axis, takes slowing from
 * its own Slow axis, fires with Fire1 instead of Fire2, and alone maps the scroll wheel to weapon
 * switching.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using CnControls;
namespace BelvaLia.InputModel
{
    public class HelicopterInputModel : InputModel {
		
		/// <summary>
		/// Mobile threshold: when both movement axes stay under 0.5 in magnitude, SlowTransform is
		/// added.
		/// </summary>
		private float SlowBoarder = 0.5f;
		private float MinSensitive = 0.2f;//lowest value for mobile input to accept

	public override List<ActionCode> ProcessingInput()
        {
            List<ActionCode> pressedKeys = new List<ActionCode>();
			if (inputModelType == InputModelType.Mobile) {
				MobileBehavior (pressedKeys);
			} else {
				KeyboardBehavior(pressedKeys);

			}
				

            return pressedKeys;
        }


		private void MobileBehavior(List<ActionCode> pressedKeys)
		{

			float turnAxis = CnInputManager.GetAxis("TurnForce");
			float strafeAxis = CnInputManager.GetAxis("Strafe");
			float shiftAxis = CnInputManager.GetAxis("Shift");
			float energyAxis = CnInputManager.GetAxis("Energy");
			float vAxis = CnInputManager.GetAxis("Vertical");
			float hAxis = CnInputManager.GetAxis("Horizontal");

			//SlowBehavior
			if(Math.Abs(hAxis)<SlowBoarder && Math.Abs(vAxis)<SlowBoarder)
			{
				// This check is separate from the dead zone below: with h = 0.3 and v = 0.1, both
				// are under 0.5, so SlowTransform is added, and h also passes 0.2, so RightPressed
				// is added too.
				pressedKeys.Add(ActionCode.SlowTransform);
			}
			
			//MoveBehavior
			if(Math.Abs(vAxis)>MinSensitive){
				// Movement axes must exceed MinSensitive in magnitude; for example vAxis = -0.15
				// yields neither Forward nor Back.
				if (vAxis > 0)
				{
					pressedKeys.Add(ActionCode.ForwardPressed);
				}
				else if (vAxis < 0)
				{
					pressedKeys.Add(ActionCode.BackPressed);
				}
			}

			if(Math.Abs(hAxis)>MinSensitive){
				if (hAxis > 0)
				{
					pressedKeys.Add(ActionCode.RightPressed);
				}
				else if (hAxis < 0)
				{
					pressedKeys.Add(ActionCode.LeftPressed);
				}
			}
			// Energy, shift, turn and strafe have no dead zone, so any nonzero value adds an
			// action.
			if (energyAxis > 0)
			{
				pressedKeys.Add(ActionCode.EngineUpSpeedPressed);
			}
			else if (energyAxis < 0)
			{
				pressedKeys.Add(ActionCode.EngineDownSpeedPressed);
			}

			if (shiftAxis > 0)
			{
				pressedKeys.Add(ActionCode.SpeedUpPressed);
			}else if (shiftAxis < 0)
			{
				pressedKeys.Add(ActionCode.SpeedDownPressed);
			}

			//AimBehavior
			if (turnAxis < 0)
			{
				// The sign mapping is reversed here: a negative turn value means TurnRight and a
				// positive one TurnLeft, and strafe follows the same rule.
				pressedKeys.Add(ActionCode.TurnRightPressed);
			}else if (turnAxis > 0)
			{
				pressedKeys.Add(ActionCode.TurnLeftPressed);
			}

			//AddStrafe
			if (strafeAxis < 0)
			{
				pressedKeys.Add(ActionCode.StrafeRight);
			}else if (strafeAxis > 0)
			{
				pressedKeys.Add(ActionCode.StrafeLeft);
			}

			//ShootBehavior
			if (CnInputManager.GetButton("Fire2")) 
			{
				pressedKeys.Add(ActionCode.WeaponFire);
			}

		}

		private void KeyboardBehavior(List<ActionCode> pressedKeys)
		{
			
			// Every axis here is tested only by its sign, so any smoothing or dead zone comes from
			// the project's Input settings.
			float shiftAxis = Input.GetAxis("Shift");
			float turnAxis = Input.GetAxis("TurnForce");
			float strafeAxis = Input.GetAxis("Strafe");
			float energyAxis = Input.GetAxis("Energy");
			float vAxis = Input.GetAxis("Vertical");
			float hAxis = Input.GetAxis("Horizontal");

			float slowAxis = Input.GetAxis("Slow");

			if (shiftAxis > 0)
			{
				pressedKeys.Add(ActionCode.SpeedUpPressed);
			}else if (shiftAxis < 0)
			{
				pressedKeys.Add(ActionCode.SpeedDownPressed);
			}

			if (vAxis > 0)
			{
				pressedKeys.Add(ActionCode.ForwardPressed);
			}
			else if (vAxis < 0)
			{
				pressedKeys.Add(ActionCode.BackPressed);
			}
			if (hAxis > 0)
			{
				pressedKeys.Add(ActionCode.RightPressed);
			}
			else if (hAxis < 0)
			{
				pressedKeys.Add(ActionCode.LeftPressed);
			}
			if (energyAxis > 0)
			{
				pressedKeys.Add(ActionCode.EngineUpSpeedPressed);
			}
			else if (energyAxis < 0)
			{
				pressedKeys.Add(ActionCode.EngineDownSpeedPressed);
			}
			if (turnAxis < 0)
			{
				pressedKeys.Add(ActionCode.TurnRightPressed);
			}else if (turnAxis > 0)
			{
				pressedKeys.Add(ActionCode.TurnLeftPressed);
			}

			//AddStrafe
			if (strafeAxis < 0)
			{
				pressedKeys.Add(ActionCode.StrafeRight);
			}else if (strafeAxis > 0)
			{
				pressedKeys.Add(ActionCode.StrafeLeft);
			}
			// Any nonzero value on the Slow axis, in either direction, adds SlowTransform.
			if (slowAxis != 0) {
				pressedKeys.Add(ActionCode.SlowTransform);
			}

			//ShootBehavior
			if (Input.GetButton("Fire1")) 
			{
				pressedKeys.Add(ActionCode.WeaponFire);
			}

			// The scroll wheel is read twice in one frame and returns the same value both times,
			// so at most one switch direction is added.
			if (Input.GetAxis("Mouse ScrollWheel") < 0)
			{
				pressedKeys.Add(ActionCode.WeaponSwitchDown);
			}
			if (Input.GetAxis("Mouse ScrollWheel") > 0)
			{
				pressedKeys.Add(ActionCode.WeaponSwitchUp);
			}
		}



	}
}
