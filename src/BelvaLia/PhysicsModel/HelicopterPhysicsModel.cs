/*
 * Flies a helicopter by pushing forces and torques into the rigidbody `Model`, using tuning values
 * from a `HelicopterPhysicSettings`. `ApplyPhysicActions` turns the pressed action codes into
 * direct pushes. It also changes the engine force and the lift target. It feeds a lean input,
 * `hMove`, that decays toward zero unless a key pushes it. `ProcessingPhysics` then reads that
 * shared state to apply lift, forward thrust, yaw and visual tilt. Every read of settings throws
 * if `PhysicSettings` is not a `HelicopterPhysicSettings`.
 */
namespace BelvaLia.PhysicsModel
{
	using System;
	using System.Collections.Generic;

	using UnityEngine;

	/// <summary>
	/// Tuning values for the helicopter model; the Slow fields apply only while the SlowTransform
	/// action is held.
	/// </summary>
	public class HelicopterPhysicSettings : PhysicSettings
	{
		/// <summary>
		/// Force used for turning
		/// </summary>
		public float TurnForce = 3.0f;

		/// <summary>
		/// Force use for move forward
		/// </summary>
		public float ForwardForce = 15.0f;

		/// <summary>
		/// How sensitive is TurnForce to FB(forward back) tilt
		/// </summary>
		[Range( 1.0f, 3.0f )] public float TurnForceSensitivity = 1.5f;

		/// <summary>
		/// How sensitive is rotation to LR(left right) tilt
		/// </summary>
		[Range(1.0f, 10.0f)] public float RotateForceSensitivity = 1.3f;

		/// <summary>
		/// Tilt in FB(forward back) axis
		/// </summary>
		public float FBTiltAngle = 20.0f;

		/// <summary>
		/// Tilt in LR(left right) axis
		/// </summary>
		public float LRTiltAngle = 30.0f;

		/// <summary>
		/// Max upward force cause by engines
		/// </summary>
		public float MaxHeigthUpForce = 100.0f;

		/// <summary>
		/// Max engine force
		/// </summary>
		public float EngineForceMax = 60.0f;

		/// <summary>
		/// Step of increasing vertical force while speed up button is pressed
		/// </summary>
		public float HeightForceUpStep = 0.2f;

		/// <summary>
		/// Step of decresing vertical force while speed down button is pressed
		/// </summary>
		public float HeightForceDownStep = 0.22f;

		/// <summary>
		/// Step of increasing engine force while engine force up button is pressed
		/// </summary>
		public float EngineUpStep = 0.2f;

		/// <summary>
		/// Step of decreasing engine force while engine force down button is pressed
		/// </summary>
		public float EngineDownStep = 0.5f;

		/// <summary>
		/// The two AngleSensitive values bound `hMove` in slow mode, and the two Force values scale
		/// the direct forward/back and left/right pushes there.
		/// </summary>
		public float SlowFBAngleSensitive = 0.1f;
		public float SlowLRAngleSensitive = 0.1f;
		public float SlowFBForce = 8.0f;
		public float SlowLRForce = 3.0f;

		/// <summary>
		/// The int converts to a layer bitmask, so 2 selects only layer index 1 for the ground
		/// raycast.
		/// </summary>
		public LayerMask GroundLayerMask = 2;
	}

	public class HelicopterPhysicsModel : PlayerPhysicsModel
	{
		#region Private fields

		// Horizontal move axis
		private Vector2 hMove = Vector2.zero;

		// Horizontal tilt axis
		private Vector2 hTilt = Vector2.zero;

		/// <summary>
		/// Capped at `EngineForceMax` by the `EngineForce` setter; every force is scaled by
		/// `EngineValue`, derived from it.
		/// </summary>
		private float engineForce;

		/// <summary>
		/// Updated only when the downward ray hits, so a miss leaves the last hit's values in
		/// place.
		/// </summary>
		private float distanceToGround;
		private Vector3 pointToGround;
		/// <summary>
		/// Acts both as lift strength and as a target height, because `LiftProcess` compares it
		/// with the world y position.
		/// </summary>
		private float currentHeightForce;

		/// <summary>
		/// Smoothed yaw rate that `MoveProcess` eases toward the lean-derived turn.
		/// </summary>
		private float hTurn;

		/// <summary>
		/// True when the last ray hit was under 2 units away; it blocks movement and turning
		/// actions but not engine or height changes.
		/// </summary>
		private bool isOnGround;

		/// <summary>
		/// Recomputed on every `ApplyPhysicActions` call from whether SlowTransform is in the list.
		/// </summary>
		private bool isSlowTransform;

		#endregion

		#region Getters-Setters

		private HelicopterPhysicSettings settings
		{
			get
			{
				var helicSettings = this.PhysicSettings as HelicopterPhysicSettings;

				if ( helicSettings == null )
				{
					throw new Exception( "No compatible type" );
				}

				return helicSettings;
			}
		}

		public float EngineValue
		{
			get{ return this.engineForce / this.settings.EngineForceMax; }
		}

		public float EngineForce
		{
			get
			{
				return this.engineForce;
			}
			// Caps only from above; the engine-down action clamps negatives itself.
			private set
			{
				this.engineForce = value > this.settings.EngineForceMax ? this.settings.EngineForceMax : value;
			}
		}

		public float DistanceToGround
		{
			get
			{
				return this.distanceToGround;
			}
		}

		public Vector3 PointToGround
		{
			get
			{
				return this.pointToGround;
			}
		}

		public float CurrentHeightForce
		{
			get
			{
				return this.currentHeightForce;
			}
		}

		#endregion

		#region Methods

		public override void InitializeModel( Transform model )
		{
			base.InitializeModel( model );
			this.InitStartState();
		}

		/// <summary>
		/// A settings object of another type becomes null through `as`, so `InitStartState` then
		/// throws when the `EngineForce` setter reads settings.
		/// </summary>
		public override void InitializeModel( Transform model, PhysicSettings settings )
		{
			base.InitializeModel( model );

			if ( settings != null )
			{
				this.PhysicSettings = settings as HelicopterPhysicSettings;
			}
			this.InitStartState();
		}

		/// <summary>
		/// Starts the lift target at the current height, so the craft begins by trying to hold its
		/// altitude; 60 is still capped by `EngineForceMax`.
		/// </summary>
		private void InitStartState()
		{
			this.currentHeightForce = 0f;
			this.EngineForce = 60.0f;
			this.currentHeightForce = this.transform.position.y;
		}

		/// <summary>
		/// Starts from a pull of `hMove` back toward zero. Each directional key then overwrites one
		/// axis with a push of `fixedDeltaTime`. The result is added to `hMove` at the end. A code
		/// listed twice applies its force and step twice.
		/// </summary>
		public override void ApplyPhysicActions( List<ActionCode> actionCodes )
		{
			var stableState = this.GetStableState();
			
			this.isSlowTransform = actionCodes.Contains( ActionCode.SlowTransform );

			foreach ( ActionCode actionCode in actionCodes )
			{
				switch ( actionCode )
				{
					case ActionCode.SpeedUpPressed:
						// The step shrinks with engine power; at `EngineValue` 0.5 each press adds
						// 0.2 × 0.5 = 0.1.
						this.currentHeightForce += this.settings.HeightForceUpStep * this.EngineValue;
						this.currentHeightForce = Math.Min( this.currentHeightForce, this.settings.MaxHeigthUpForce );
						break;

					case ActionCode.SpeedDownPressed:
						this.currentHeightForce -= this.settings.HeightForceDownStep * this.EngineValue;
						if ( this.currentHeightForce < 0f )
						{
							this.currentHeightForce = 0f;
						}
						break;
					case ActionCode.ForwardPressed:
						// On the ground a key leaves `stableState` unchanged, so the decay toward
						// zero still applies.
						if ( this.isOnGround )
						{
							break;
						}
						if ( this.isSlowTransform )
						{
							// Slow mode adds this direct push on top of the lean change below.
							this.Model.AddRelativeForce( Vector3.forward * Mathf.Max( 0f, this.settings.SlowFBForce * Model.mass * this.EngineValue ) );
						}
						stableState.y = Time.fixedDeltaTime;
						break;

					case ActionCode.BackPressed:
						if ( this.isOnGround )
						{
							break;
						}
						if ( this.isSlowTransform )
						{
							this.Model.AddRelativeForce( Vector3.back * Mathf.Max( 0f, this.settings.SlowFBForce * Model.mass * this.EngineValue ) );
						}
						stableState.y = -Time.fixedDeltaTime;
						break;
					case ActionCode.LeftPressed:
						if ( this.isOnGround )
						{
							break;
						}
						if ( this.isSlowTransform )
						{
							this.Model.AddRelativeForce( Vector3.left * this.settings.SlowLRForce * this.EngineValue * Model.mass );
						}
						stableState.x = -Time.fixedDeltaTime;
						break;

					case ActionCode.RightPressed:
						if ( this.isOnGround )
						{
							break;
						}
						if ( this.isSlowTransform )
						{
							this.Model.AddRelativeForce( Vector3.right * this.settings.SlowLRForce * this.EngineValue * Model.mass );
						}
						stableState.x = Time.fixedDeltaTime;

						break;

					case ActionCode.EngineUpSpeedPressed:
						this.EngineForce += this.settings.EngineUpStep;
						break;

					case ActionCode.EngineDownSpeedPressed:
						this.EngineForce -= this.settings.EngineDownStep;
						if ( this.EngineForce < 0f )
						{
							this.EngineForce = 0f;
						}
						break;

					case ActionCode.TurnRightPressed:
						if ( this.isOnGround )
						{
							break;
						}

						// Yaw torque ignores engine power; with the defaults it is 1.3 × mass × 5
						// = 6.5 × mass per press.
						var rightTorqueForce = this.settings.RotateForceSensitivity * Model.mass;
						this.Model.AddRelativeTorque( 0f, rightTorqueForce * 5f, 0f );

						break;

					case ActionCode.TurnLeftPressed:
						if ( this.isOnGround )
						{
							break;
						}

						var leftTorqueForce = -this.settings.RotateForceSensitivity * Model.mass;
						this.Model.AddRelativeTorque( 0f, leftTorqueForce * 5f, 0f );

						break;

					case ActionCode.StrafeRight:
						if ( this.isOnGround )
						{
							break;
						}
						if ( this.isSlowTransform )
						{
							this.Model.AddRelativeForce( Vector3.right * Mathf.Max( 0f, this.settings.ForwardForce * Model.mass * this.EngineValue ) );
						}
						stableState.x = Time.fixedDeltaTime;
						break;

					case ActionCode.StrafeLeft:
						if ( this.isOnGround )
						{
							break;
						}
						if ( this.isSlowTransform )
						{
							this.Model.AddRelativeForce( Vector3.left * Mathf.Max( 0f, this.settings.ForwardForce * Model.mass * this.EngineValue ) );
						}
						stableState.x = -Time.fixedDeltaTime;
						
						break;
				}
			}

			this.ProcessingStableState( stableState );
		}

		/// <summary>
		/// Returns, per axis, a step of `Time.deltaTime` opposite to the sign of `hMove`; an axis
		/// at exactly zero gets no step.
		/// </summary>
		private Vector2 GetStableState()
		{
			Vector2 stableState = Vector2.zero;

			if ( this.hMove.y > 0.0f )
			{
				stableState.y = -Time.deltaTime;
			}
			else if ( this.hMove.y < 0.0f )
			{
				stableState.y = Time.deltaTime;
			}

			if ( hMove.x > 0.0f )
			{
				stableState.x = -Time.deltaTime;
			}
			else if ( hMove.x < 0.0f )
			{
				stableState.x = Time.deltaTime;
			}

			return stableState;
		}

		/// <summary>
		/// In slow mode the defaults hold each axis within ±0.1, so the lean stays small. For
		/// example, `hMove.y` 0.09 plus a forward push of 0.02 is clamped to 0.1.
		/// </summary>
		private void ProcessingStableState( Vector2 stableState )
		{
			if ( this.isSlowTransform )
			{
				this.hMove.x += stableState.x;
				this.hMove.x = Mathf.Clamp( this.hMove.x, -this.settings.SlowLRAngleSensitive, this.settings.SlowLRAngleSensitive );
				
				this.hMove.y += stableState.y;
				this.hMove.y = Mathf.Clamp( this.hMove.y, -this.settings.SlowFBAngleSensitive, this.settings.SlowFBAngleSensitive );
			}
			else
			{
				this.hMove.x += stableState.x;
				this.hMove.x = Mathf.Clamp( this.hMove.x, -1.0f, 1.0f );

				this.hMove.y += stableState.y;
				this.hMove.y = Mathf.Clamp( this.hMove.y, -1f, 1f );
			}
		}

		/// <summary>
		/// Lift, move and tilt run in that order and only read the state left by
		/// `ApplyPhysicActions`.
		/// </summary>
		public override void ProcessingPhysics()
		{
			this.LiftProcess();
			this.MoveProcess();
			this.TiltProcess();
		}

		private void LiftProcess()
		{
			RaycastHit hit;
			var down = this.transform.TransformDirection( Vector3.down );
			var ray = new Ray( this.transform.position, down );

			// Casts along the craft's local down, up to 300 units, against the ground mask only.
			if ( Physics.Raycast( ray, out hit, 300f, this.settings.GroundLayerMask ) )
			{ 
				Debug.DrawLine( this.transform.position, hit.point, Color.cyan );
				this.distanceToGround = hit.distance;
				this.pointToGround = hit.point;
				this.isOnGround = hit.distance < 2;
			}

			// With a target of 50 at y = 40, the factor is 0.8, so lift before gravity is lerp(0,
			// 50, 0.2) = 10. At or above the target it is 0, and a target of 0 also gives 0.
			var heightFactor = this.currentHeightForce == 0f ? 1f : Mathf.Clamp01( transform.position.y / this.currentHeightForce );
			var upForce = Mathf.Lerp( 0f, this.currentHeightForce, 1f - heightFactor );
			// Scales lift by mass and engine power and subtracts gravity; because the force is
			// relative, tilting redirects it.
			upForce = ( upForce * Model.mass * this.EngineValue ) - ( this.Model.mass * 9.8f );

			this.Model.AddRelativeForce( Vector3.up * upForce );
		}

		private void TiltProcess()
		{
			// Eases toward the lean times the tilt angle; `hMove.x` = 1 aims for 30 degrees of
			// roll with the defaults.
			this.hTilt.x = Mathf.Lerp( this.hTilt.x, this.hMove.x * this.settings.LRTiltAngle, Time.deltaTime );
			this.hTilt.y = Mathf.Lerp( this.hTilt.y, this.hMove.y * this.settings.FBTiltAngle, Time.deltaTime );
			// Keeps the current yaw; a rightward lean gives a negative z, rolling the model.
			this.Model.transform.localRotation = Quaternion.Euler( this.hTilt.y, this.Model.transform.localEulerAngles.y, -this.hTilt.x );
		}

		private void MoveProcess()
		{
			// In slow mode the direct pushes in `ApplyPhysicActions` replace this lean-driven
			// motion.
			if ( this.isSlowTransform )
			{
				return;
			}

			// Reduce turn while tilting forward
			var wTurn = this.hMove.x * this.settings.TurnForce * Mathf.Lerp( this.settings.TurnForceSensitivity, this.settings.TurnForceSensitivity - Mathf.Abs( this.hMove.y ), Mathf.Max( 0, this.hMove.y ) );
			// Leaning forward cuts turn strength. With x = 1 and the defaults, y = 0 gives 3 × 1.5
			// = 4.5, while y = 1 gives 3 × (1.5 − 1) = 1.5.
			this.hTurn = Mathf.Lerp( this.hTurn, wTurn, Time.deltaTime * this.settings.TurnForce );
			
			this.Model.AddRelativeTorque( 0f, this.hTurn * Model.mass, 0f );
			
			// Thrust is zero when leaning back, since negative values are clamped by `Max`.
			this.Model.AddRelativeForce( Vector3.forward * Mathf.Max( 0f, this.hMove.y * this.settings.ForwardForce * this.EngineValue * Model.mass ) );
		}

		#endregion
	}
}
