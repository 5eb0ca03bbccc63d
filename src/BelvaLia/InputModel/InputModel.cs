/*
 * Input models turn current keyboard or touch input into a list of action codes.
 */
using System.Collections.Generic;

namespace BelvaLia.InputModel
{
	public enum InputModelType
	{
		Keyboard,
		Mobile
	}

	public abstract class InputModel
	{
		public InputModelType inputModelType;

		public abstract List<ActionCode> ProcessingInput();
	}
}
