/*
 * Keeps the camera at Offset from the player's transform, set in LateUpdate after movement; with
 * no player it stays where it is.
 */
using UnityEngine;

namespace BelvaLia.Controllers
{
	public class FollowTargetCamera : MonoBehaviour
	{
		public Vector3 Offset = new Vector3(0f, 5f, -10f);
		private Transform target;

		public void SetPlayer(PlayerController player)
		{
			target = player.transform;
		}

		public void DeletePlayer(PlayerController player)
		{
			target = null;
		}

		void LateUpdate()
		{
			if(target) transform.position = target.position + Offset;
		}
	}
}
