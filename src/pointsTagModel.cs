/*
 * Shows a total and a visible score, each as text over its own background, hiding either one whose
 * value is zero. convertScore turns a float score into display text, reading -1 and -2 as markers
 * and any fraction as a half-point suffix. moveTo positions the tag, and mouse press, drag and
 * release are forwarded as events carrying its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class pointsTagModel : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;

	public GameObject totalPoints;

	public GameObject visiblePoints;

	public Image totalPointsBackground;

	public Image visiblePointsBackground;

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

	private string convertScore(float actualScore)
	{
		// -1 shows as "?" and -2 as "-"; both are exact float comparisons.
		if (actualScore == -1f)
		{
			return "?";
		}
		if (actualScore == -2f)
		{
			return "-";
		}
		if (actualScore > 0f)
		{
			// Any fractional part is shown as a half: 2.5 gives Ceil 3 minus 1, so "2½", and 2.25
			// also gives "2½"; 0.5 gives 0 and so only "½".
			if (Mathf.Abs(actualScore - Mathf.Round(actualScore)) > 0f)
			{
				if (Mathf.Ceil(actualScore) - 1f <= 0f)
				{
					return "½";
				}
				return string.Empty + (Mathf.Ceil(actualScore) - 1f) + "½";
			}
			return string.Empty + actualScore;
		}
		// Zero and negatives other than the two markers fall through to plain float text, such as
		// "-3".
		return string.Empty + actualScore;
	}

	public void updatePoints(float tPoints = 0f, float vPoints = 0f)
	{
		totalPoints.GetComponentInChildren<Text>().text = convertScore(tPoints);
		visiblePoints.GetComponentInChildren<Text>().text = convertScore(vPoints);
		// Only an exact zero hides a score; the markers -1 and -2 stay visible.
		visiblePointsBackground.gameObject.SetActive(!(vPoints == 0f));
		visiblePoints.gameObject.SetActive(!(vPoints == 0f));
		totalPointsBackground.gameObject.SetActive(!(tPoints == 0f));
		totalPoints.gameObject.SetActive(!(tPoints == 0f));
	}

	public void moveTo(Vector3 endPosition, bool withAnimation)
	{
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
