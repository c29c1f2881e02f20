/*
 * Holds a highlight sprite that moveTo positions and that forwards mouse press, drag and release
 * on it as events carrying its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class playerHighlightModel : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;

	public Image highlightBackground;

	public float smoothTime;

	public Vector3 targetPosition = new Vector3(-10f, -10f, 0f);

	public Vector3 relativePosition = new Vector3(0f, 0f, 0f);

	private float runningSmoothTime = 0.15f;

	private void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	private void Update()
	{
	}

	public void moveTo(Vector3 endPosition, bool withAnimation)
	{
		// An animated move only records targetPosition and smoothTime; nothing in this class moves
		// the transform toward them, since Update is empty.
		if (withAnimation)
		{
			smoothTime = runningSmoothTime;
		}
		else
		{
			smoothTime = 0f;
			base.transform.position = endPosition;
		}
		targetPosition = endPosition;
	}

	public event OnClickEvent OnTapDown;

	private void OnMouseDown()
	{
		// Each handler invokes its event only when at least one listener is subscribed.
		if (this.OnTapDown != null)
		{
			this.OnTapDown(base.transform.gameObject);
		}
	}

	public event OnClickEvent OnDrag;

	private void OnMouseDrag()
	{
		if (this.OnDrag != null)
		{
			this.OnDrag(base.transform.gameObject);
		}
	}

	public event OnClickEvent OnTapUp;

	private void OnMouseUp()
	{
		if (this.OnTapUp != null)
		{
			this.OnTapUp(base.transform.gameObject);
		}
	}

	public delegate void AnimationCompletion(GameObject g);

	public delegate void OnClickEvent(GameObject g);
}
