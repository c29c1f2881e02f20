/*
 * Drives a movable budget tag: moveTo sets a target, and Update eases the transform toward it with
 * SmoothDamp, raising AnimCompleted once close enough. updatePlayerBudget writes the amount and
 * currency into the child Text, shows or hides the tag and its background, and plays the inner
 * canvas animation when shown. Mouse press, drag and release on the object are forwarded as events
 * carrying this GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class playerBudgetModel : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;

	public GameObject playerBudget;

	public Image budgetBackground;

	public float smoothTime;

	public Canvas innerCanvas;

	public Vector3 targetPosition = new Vector3(-10f, -10f, 0f);

	public Vector3 relativePosition = new Vector3(0f, 0f, 0f);

	private float runningSmoothTime = 0.15f;

	private Vector3 velocity = Vector3.zero;

	/// <summary>
	/// Compared against the squared distance, so 0.01 means within 0.1 world units of the target.
	/// </summary>
	private float distanceEpsilon = 0.01f;

	private void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	public event AnimationCompletion AnimCompleted;

	private void Update()
	{
		// AnimCompleted is raised on every frame the object stays within range, not only on the
		// frame it arrives.
		if (Vector3.SqrMagnitude(base.transform.position - targetPosition) < distanceEpsilon)
		{
			if (this.AnimCompleted != null)
			{
				this.AnimCompleted(base.transform.gameObject);
			}
		}
		else
		{
			base.transform.position = Vector3.SmoothDamp(base.transform.position, targetPosition, ref velocity, smoothTime);
		}
	}

	public void updatePlayerBudget(float newBudget, string currentCurrency, bool showBudget = true)
	{
		// For example 150 and "EUR" give "150 EUR"; the text is written even when the tag is then
		// hidden.
		playerBudget.GetComponentInChildren<Text>().text = string.Empty + newBudget + " " + currentCurrency;
		playerBudget.gameObject.SetActive(showBudget);
		budgetBackground.gameObject.SetActive(showBudget);
		if (showBudget)
		{
			innerCanvas.GetComponentInChildren<Animation>().Play();
		}
	}

	public void moveTo(Vector3 endPosition, bool withAnimation)
	{
		if (withAnimation)
		{
			smoothTime = runningSmoothTime;
		}
		else
		{
			// An instant move snaps the transform here, so the next Update already finds it at the
			// target and raises AnimCompleted.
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
