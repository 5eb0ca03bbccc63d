// Stand-in for the part of Unity's UI (UnityEngine.UI) that these scripts call: nothing is drawn.
namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		private float fill = 1f;

		public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
	}

	public class Text : MonoBehaviour
	{
		public string text = "";
	}

	public class Button : MonoBehaviour
	{
		public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent
		{
			private Action listeners;

			public void AddListener(Action call) => listeners += call;

			// A click.
			public void Invoke() => listeners?.Invoke();
		}
	}
}
