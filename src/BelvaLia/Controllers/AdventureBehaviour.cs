/*
 * On destruction, passes the script to OnDestroyAction, if set, so a listener can react.
 */
using System;
using UnityEngine;

namespace BelvaLia.Controllers
{
	public class AdventureBehaviour : MonoBehaviour
	{
		public Action<AdventureBehaviour> OnDestroyAction;

		protected virtual void OnDestroy()
		{
			if(OnDestroyAction != null) OnDestroyAction(this);
		}
	}
}
