using BelvaLia.InputModel;
using BelvaLia.PhysicsModel;

namespace BelvaLia.Controllers
{
	public class PlayerController : AdventureBehaviour
	{
		public HelicopterPhysicSettings PhysicSettings = new HelicopterPhysicSettings();
		public InputController InputController;

		public HelicopterPhysicsModel PhysicsModel { get; private set; }

		void Start()
		{
			// After GameController has placed the craft, so the model starts at the spawn height.
			PhysicsModel = new HelicopterPhysicsModel();
			PhysicsModel.InitializeModel(transform, PhysicSettings);
		}

		void FixedUpdate()
		{
			PhysicsModel.ApplyPhysicActions(InputController.ProcessingInput());
			PhysicsModel.ProcessingPhysics();
		}
	}
}
