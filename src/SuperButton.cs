/*
 * Base for sprite buttons: Awake fetches the SpriteRenderer, and a press shows buttonDown and
 * records the world position. On release, buttonUp is restored and DoAction runs only if the
 * pointer moved less than tapMargin world units, so drags do not count as taps.
 */
using UnityEngine;

public abstract class SuperButton : MonoBehaviour
{
	protected SpriteRenderer buttonSprite;
	public Sprite buttonDown;
	public Sprite buttonUp;
	protected Vector2 clickPosition = Vector2.zero;
	private float tapMargin = 20f;

	void Awake()
	{
		buttonSprite = transform.GetComponent<SpriteRenderer> ();
	}

	public virtual void OnMouseDown()
	{
		buttonSprite.sprite = buttonDown;
		clickPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
	}

	public abstract void DoAction();

	void OnMouseUp()
	{
		buttonSprite.sprite = buttonUp;
		
		Vector2 releasePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		
		float distance = Vector2.Distance(releasePos, clickPosition);
		
		if (distance < tapMargin)
		{
			DoAction();
		}
	}
}
