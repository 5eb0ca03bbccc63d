// Stand-in for the CnControls asset's input manager: the on-screen touch sticks and buttons, whose values the
// host sets.
namespace CnControls
{
	public static class CnInputManager
	{
		public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
		public static readonly HashSet<string> Buttons = new HashSet<string>();

		public static float GetAxis(string axisName) => Axes.GetValueOrDefault(axisName);

		public static bool GetButton(string buttonName) => Buttons.Contains(buttonName);
	}
}
