/*
 * Scales a sprite background uniformly to fill the main orthographic camera's view, and raises
 * OnTapDown with its GameObject when clicked. resizeBackground resets scale first so bounds give
 * the unscaled size.
 */
using UnityEngine;

public class gameViewBackground : MonoBehaviour
{
	public delegate void OnClickEvent(GameObject g);
	public event OnClickEvent OnTapDown;

	public SpriteRenderer spriteRenderer;
		
	void Awake(){
		spriteRenderer = GetComponent<SpriteRenderer> ();
	}

	public void resizeBackground(){
		this.transform.localScale = new Vector3 (1f, 1f, 1f);

		float width = spriteRenderer.bounds.size.x;
		float height = spriteRenderer.bounds.size.y;

		float worldScreenHeight = Camera.main.orthographicSize * 2f;
		float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;


		// Zero-size bounds fall back to screen size, keeping both ratios finite.
		if (width == 0f) {
			width = worldScreenWidth;
		}
		if (height == 0f) {
			height = worldScreenHeight;
		}

		float bgRatio = height / width;
		float screenRatio = worldScreenHeight / worldScreenWidth;

		float WhRatio = 1f;
		// A background relatively taller than the screen fits width and overflows vertically, e.g.
		// 10x20 on 16x9 world units: 2 >= 0.5625, scale 1.6.
		if(bgRatio >= screenRatio){
			WhRatio = worldScreenWidth/width;
			this.transform.localScale = new Vector3 (WhRatio, WhRatio, this.transform.localScale.z);
		}else{
			WhRatio = worldScreenHeight / height;
			this.transform.localScale = new Vector3 (WhRatio, WhRatio, this.transform.localScale.z);
		}
	}

	void OnMouseDown(){
		if (OnTapDown != null) {
			OnTapDown (this.transform.gameObject);
		}
	}
}
