using UnityEngine;

/// <summary>
/// How large a card is drawn: stacked in the deck, as a seat's covered card, or fanned face up in a hand.
/// </summary>
public enum CardType
{
	Deck,
	Covered,
	Uncovered
}

/// <summary>
/// One of the 40 cards. cardIndex is suit * 10 + value - 1. The card glides toward targetPosition
/// each frame and reports taps, drags and releases.
/// </summary>
public class CardModel : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;

	public int cardIndex;

	public int deckIndex;

	public bool played;

	/// <summary>
	/// True while the back shows.
	/// </summary>
	public bool dorso = true;

	public bool stillHidden;

	public float smoothTime;

	public Vector3 targetPosition = new Vector3(-10f, -10f, 0f);

	public Vector3 relativePosition = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// The card's size in world units as resizeCard sets it; actualHeight adds the zoom.
	/// </summary>
	public float relativeWidth;

	public float relativeHeight;

	public float actualHeight;

	private float runningSmoothTime = 0.15f;

	private Vector3 velocity = Vector3.zero;

	private float distanceEpsilon = 0.01f;

	/// <summary>
	/// A card is this fraction of the screen's height, and 100x160 pixels when it has no sprite.
	/// </summary>
	private float heightToScreen = 0.12f;

	private Vector2 defaultSpriteSize = new Vector2(1f, 1.6f);

	private float zoom = 1f;

	private float tiltAngle = 0f;

	private bool highlighted;

	private bool playable;

	private bool selected;

	private void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	public event AnimationCompletion AnimCompleted;

	private void Update()
	{
		// As in playerBudgetModel, AnimCompleted fires on every frame spent at the target, so a card
		// put on the animation stack after it has arrived still completes.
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

	/// <summary>
	/// Values run 1 to 10 within each suit.
	/// </summary>
	public int cardValue()
	{
		return cardIndex % 10 + 1;
	}

	public void ToggleFace(bool faceUp, deckAssetsHandler handler)
	{
		dorso = !faceUp;
		spriteRenderer.sprite = (faceUp ? handler.cardFaces[cardIndex] : handler.cardBack);
		scaleCard();
	}

	public void resizeCard()
	{
		relativeHeight = heightToScreen * Camera.main.orthographicSize * 2f;
		relativeWidth = relativeHeight * defaultSpriteSize.x / defaultSpriteSize.y;
		scaleCard();
	}

	public void cardZoomType(CardType type)
	{
		zoom = ((type == CardType.Deck) ? 0.8f : 1f);
		scaleCard();
	}

	public void SelectCard(bool doSelect)
	{
		selected = doSelect;
		scaleCard();
	}

	public void HighlightCard(bool doHighlight)
	{
		highlighted = doHighlight;
		tintCard();
	}

	public void cardCouldBePlayed(bool couldBePlayed)
	{
		playable = couldBePlayed;
		tintCard();
	}

	/// <summary>
	/// A tilted card turns a few degrees more than asked.
	/// </summary>
	public void TiltCard(bool doTilt)
	{
		tiltAngle = (doTilt ? 8f : 0f);
		base.transform.rotation = Quaternion.AngleAxis(tiltAngle, Vector3.forward);
	}

	/// <summary>
	/// The turn is applied at once either way; the move itself is what glides.
	/// </summary>
	public void rotateCard(float degrees, bool withAnimation)
	{
		base.transform.rotation = Quaternion.AngleAxis(degrees + tiltAngle, Vector3.forward);
	}

	private void scaleCard()
	{
		actualHeight = relativeHeight * zoom * (selected ? 1.1f : 1f);
		float spriteHeight = ((spriteRenderer.sprite != null) ? spriteRenderer.sprite.bounds.size.y : defaultSpriteSize.y);
		base.transform.localScale = new Vector3(actualHeight / spriteHeight, actualHeight / spriteHeight, 1f);
	}

	private void tintCard()
	{
		if (highlighted)
		{
			spriteRenderer.color = Color.yellow;
		}
		else if (playable)
		{
			spriteRenderer.color = new Color(0.8f, 1f, 0.8f, 1f);
		}
		else
		{
			spriteRenderer.color = Color.white;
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
