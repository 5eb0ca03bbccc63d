/*
 * Base for a player's physics model: the base InitializeModel keeps the object's transform and
 * Rigidbody, and PlayerController's FixedUpdate calls ApplyPhysicActions with the step's action
 * codes, then ProcessingPhysics, in that order.
 */
namespace BelvaLia.PhysicsModel
{
	using System;
	using System.Collections.Generic;

	using UnityEngine;

	[Serializable]
	public class PhysicSettings
	{
	}

	public abstract class PlayerPhysicsModel
	{
		public PhysicSettings PhysicSettings { get; protected set; }

		public Rigidbody Model { get; private set; }

		protected Transform transform;

		public virtual void InitializeModel( Transform model )
		{
			this.transform = model;
			this.Model = model.GetComponent<Rigidbody>();
		}

		public abstract void InitializeModel( Transform model, PhysicSettings settings );

		public abstract void ApplyPhysicActions( List<ActionCode> actionCodes );

		public abstract void ProcessingPhysics();
	}
}
