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
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	/// <summary>Has no clips, so a played animation ends within the frame it was played in.</summary>
	public class Animation : Behaviour
	{
		int playedFrame = -1;

		public bool isPlaying => playedFrame == Time.frameCount;

		public bool Play()
		{
			playedFrame = Time.frameCount;
			return true;
		}

		public void Rewind()
		{
			playedFrame = -1;
		}

		public void Stop()
		{
			playedFrame = -1;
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
		public void RemoveListener(UnityAction call) => listeners.Remove(call);
		public void RemoveAllListeners() => listeners.Clear();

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
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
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
