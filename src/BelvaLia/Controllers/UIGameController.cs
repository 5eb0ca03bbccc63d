/*
 * Writes the player's engine power and ground distance to InfoText each Update, e.g. EngineValue
 * 0.75 and 3.04 m give "Engine: 75%  Ground: 3.0 m"; DeletePlayer blanks it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelvaLia.Controllers
{
	public class UIGameController : MonoBehaviour
	{
		public Text InfoText;
		private PlayerController playerController;

		public void SetPlayer(PlayerController player)
		{
			playerController = player;
		}

		public void DeletePlayer(PlayerController player)
		{
			playerController = null;
			InfoText.text = "";
		}

		void Update()
		{
			if(!playerController) return;
			var model = playerController.PhysicsModel;
			InfoText.text = string.Format("Engine: {0:0}%  Ground: {1:0.0} m", model.EngineValue * 100f, model.DistanceToGround);
		}
	}
}
