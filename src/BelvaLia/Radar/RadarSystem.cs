/*
 * Each Update while a player is set, writes the craft's straight distance to the first active
 * Fire-tagged object, e.g. 60.8 m shown as "Fire: 61 m", or blank without one.
 */
using BelvaLia.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace BelvaLia.Radar
{
	public class RadarSystem : MonoBehaviour
	{
		public Text DistanceText;
		private PlayerController playerController;

		public void SetPlayer(PlayerController player)
		{
			playerController = player;
		}

		public void DeletePlayer(PlayerController player)
		{
			playerController = null;
			DistanceText.text = "";
		}

		void Update()
		{
			if(!playerController) return;
			GameObject fire = GameObject.FindGameObjectWithTag("Fire");
			DistanceText.text = fire ? string.Format("Fire: {0:0} m", Vector3.Distance(playerController.transform.position, fire.transform.position)) : "";
		}
	}
}
