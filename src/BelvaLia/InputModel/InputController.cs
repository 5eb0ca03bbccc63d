/*
 * Wraps one HelicopterInputModel, copying inputModelType into it on every ProcessingInput call, so
 * a type change applies at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelvaLia.InputModel
{
	public class InputController : MonoBehaviour
	{
		public InputModelType inputModelType;
		private HelicopterInputModel inputModel = new HelicopterInputModel();

		public List<ActionCode> ProcessingInput()
		{
			inputModel.inputModelType = inputModelType;
			return inputModel.ProcessingInput();
		}
	}
}
