/*
 * Makes a button grow to targetBulge when tapped and then settle back to normal size, firing
 * onButtonTap only once the growth reaches its peak.
 */
using UnityEngine;
using UnityEngine.UI;

public class BulgeButton : MonoBehaviour
{
	public delegate void OnBulgeButtonTap();

	public OnBulgeButtonTap onButtonTap;
	public TweenHandler tweenHandler;
	public float targetBulge = 1.2f;

	private bool bEnlarge = false;

	void Awake()
	{
		tweenHandler = new TweenHandler(gameObject);

		Button button = GetComponent<Button>();
		if(button != null)
		{
			button.onClick.AddListener(OnTap);
		}
	}

	void FixedUpdate()
	{
		tweenHandler.FixedUpdate();

		if(bEnlarge)
		{
			// Tap fires only on the step where scale x equals targetBulge exactly, and then the
			// button shrinks back to 1 over 0.1.
			if(transform.localScale.x == targetBulge)
			{
				bEnlarge = false;
				tweenHandler.SetTargetScale(1f, 1f, 1f, 0.1f);
				Tap();
			}
		}
	}

	public void OnTap()
	{
		Bulge();
	}

	public void Bulge()
	{
		bEnlarge = true;
		// Starting from the current scale lets a tap during a bulge continue from its present
		// size.
		tweenHandler.SetScale(gameObject.transform.localScale.x, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
		tweenHandler.SetTargetScale(targetBulge, targetBulge, targetBulge, 0.1f);
	}

	void Tap()
	{
		if(onButtonTap != null)
			onButtonTap();
	}

	public void Reset()
	{
		bEnlarge = false;
		if(tweenHandler != null)
		{
			tweenHandler.SetTargetScale(1f, 1f, 1f, 0f);
			tweenHandler.SetScale(1f, 1f, 1f);
			tweenHandler.onCompleteCallback = null;
		}
	}
}
