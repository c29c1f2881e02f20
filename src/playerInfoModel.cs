/*
 * Shows a player's name as a label over a background, positioned by moveTo, and forwards mouse
 * press, drag and release on it as events carrying its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class playerInfoModel : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;

	public GameObject playerName;

	public Image playerInfoBackground;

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

	public void updatePlayerInfo(string pName, bool showName = true)
	{
		// The name text is set even when showName is false; the label and its background are then
		// only deactivated.
		playerName.GetComponentInChildren<Text>().text = pName;
		playerInfoBackground.gameObject.SetActive(showName);
		playerName.gameObject.SetActive(showName);
	}

	public void moveTo(Vector3 endPosition, bool withAnimation)
	{
		// With animation, only the target and smoothing time are stored; without it, the transform
		// jumps to endPosition at once.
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
