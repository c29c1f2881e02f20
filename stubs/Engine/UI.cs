// Plain stand-in for Unity's engine: the UI (Canvas, CanvasGroup, Animation, UnityEngine.UI's Text, Image
// and Button, UnityEngine.Events' UnityAction and UnityEvent). Nothing is drawn; EngineHost.ScreenText
// lists the texts and EngineHost.Tap presses the buttons.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}

	/// <summary>Has no clips: playing or rewinding shows nothing.</summary>
	public class Animation : Behaviour
	{
		public bool Play()
		{
			return true;
		}

		public void Rewind()
		{
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) => listeners.Add(call);

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToList())
				call();
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;

		/// <summary>The Image on the same object.</summary>
		public Image image => GetComponent<Image>();
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}
}
