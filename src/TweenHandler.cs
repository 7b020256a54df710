using UnityEngine;

/// <summary>
/// Tweens one GameObject's local position, scale and alpha; the owner calls FixedUpdate once per
/// fixed step. When the last running tween ends, onCompleteCallback is cleared and then called
/// once, so the callback may set the next one.
/// </summary>
public class TweenHandler {
	public enum TweenTransition { LINEAR, QUADRATIC, SMOOTHSTART2, SMOOTHSTOP2, SMOOTHSTEP, SMOOTHSTART3, BACKSTOP, BOUNCESTART }

	public delegate void OnCompleteCallback();

	public OnCompleteCallback onCompleteCallback;
	// Position and scale tweens read these as they run, so callers may set them after SetTargetPos.
	public float moveDuration = 0.5f;
	public int transition = (int) TweenTransition.LINEAR;
	public int alphaTransition = (int) TweenTransition.LINEAR;

	private GameObject gameObject;
	private CanvasGroup canvasGroup;
	private Vector3 origPos;
	private float delay;

	private bool bMoving, bScaling, bFading;
	private float moveTime, scaleTime, scaleDuration, alphaTime, alphaDuration;
	private Vector3 startPos, targetPos, startScale, targetScale;
	private float startAlpha, targetAlpha;

	public TweenHandler(GameObject gameObject) {
		this.gameObject = gameObject;
		origPos = gameObject.transform.localPosition;
	}

	public void FixedUpdate() {
		if(!bMoving && !bScaling && !bFading) return;
		// A delay holds every running tween until it has passed, then it is spent.
		if(delay > 0) {
			delay -= Time.deltaTime;
			return;
		}

		if(bMoving) {
			moveTime += Time.deltaTime;
			float t = Progress(moveTime, moveDuration, transition, ref bMoving);
			gameObject.transform.localPosition = Lerp(startPos, targetPos, t);
		}
		if(bScaling) {
			scaleTime += Time.deltaTime;
			float t = Progress(scaleTime, scaleDuration, transition, ref bScaling);
			gameObject.transform.localScale = Lerp(startScale, targetScale, t);
		}
		if(bFading) {
			alphaTime += Time.deltaTime;
			float t = Progress(alphaTime, alphaDuration, alphaTransition, ref bFading);
			GetCanvasGroup().alpha = t == 1f ? targetAlpha : startAlpha + (targetAlpha - startAlpha) * t;
		}

		if(!bMoving && !bScaling && !bFading && onCompleteCallback != null) {
			OnCompleteCallback callback = onCompleteCallback;
			onCompleteCallback = null;
			callback();
		}
	}

	/// <summary>
	/// Eased progress from 0 to 1; it is exactly 1 on the step that ends the tween, so the value
	/// lands exactly on its target.
	/// </summary>
	private static float Progress(float time, float duration, int transition, ref bool bRunning) {
		if(time >= duration) {
			bRunning = false;
			return 1f;
		}
		return Ease(transition, time / duration);
	}

	private static float Ease(int transition, float t) {
		switch((TweenTransition) transition) {
			case TweenTransition.QUADRATIC:		return t < 0.5f ? 2*t*t : 1 - 2*(1-t)*(1-t);
			case TweenTransition.SMOOTHSTART2:	return t*t;
			case TweenTransition.SMOOTHSTOP2:	return 1 - (1-t)*(1-t);
			case TweenTransition.SMOOTHSTEP:	return t*t*(3 - 2*t);
			case TweenTransition.SMOOTHSTART3:	return t*t*t;
			case TweenTransition.BACKSTOP:		return 1 + 2.70158f*(t-1)*(t-1)*(t-1) + 1.70158f*(t-1)*(t-1);
			case TweenTransition.BOUNCESTART:	return 1 - BounceStop(1 - t);
			default:							return t;
		}
	}

	private static float BounceStop(float t) {
		if(t < 1/2.75f) return 7.5625f*t*t;
		if(t < 2/2.75f) { t -= 1.5f/2.75f; return 7.5625f*t*t + 0.75f; }
		if(t < 2.5f/2.75f) { t -= 2.25f/2.75f; return 7.5625f*t*t + 0.9375f; }
		t -= 2.625f/2.75f;
		return 7.5625f*t*t + 0.984375f;
	}

	private static Vector3 Lerp(Vector3 from, Vector3 to, float t) {
		if(t == 1f) return to;
		return new Vector3(from.x + (to.x - from.x)*t, from.y + (to.y - from.y)*t, from.z + (to.z - from.z)*t);
	}

	private CanvasGroup GetCanvasGroup() {
		if(canvasGroup == null) {
			canvasGroup = gameObject.GetComponent<CanvasGroup>();
			if(canvasGroup == null)
				canvasGroup = gameObject.AddComponent<CanvasGroup>();
		}
		return canvasGroup;
	}

	// Setting a value at once ends that value's running tween.
	public void SetPos(float x, float y) {
		bMoving = false;
		gameObject.transform.localPosition = new Vector3(x, y, gameObject.transform.localPosition.z);
	}

	public void SetScale(float x, float y, float z) {
		bScaling = false;
		gameObject.transform.localScale = new Vector3(x, y, z);
	}

	public void SetAlpha(float alpha) {
		bFading = false;
		GetCanvasGroup().alpha = alpha;
	}

	public void SetTargetPos(float x, float y) {
		startPos = gameObject.transform.localPosition;
		targetPos = new Vector3(x, y, startPos.z);
		moveTime = 0;
		bMoving = true;
	}

	public void SetTargetScale(float x, float y, float z, float duration) {
		startScale = gameObject.transform.localScale;
		targetScale = new Vector3(x, y, z);
		scaleTime = 0;
		scaleDuration = duration;
		bScaling = true;
	}

	public void SetTargetAlpha(float alpha, float duration) {
		startAlpha = GetCanvasGroup().alpha;
		targetAlpha = alpha;
		alphaTime = 0;
		alphaDuration = duration;
		bFading = true;
	}

	public void DisplacePos(float x, float y) {
		Vector3 pos = gameObject.transform.localPosition;
		SetPos(pos.x + x, pos.y + y);
	}

	public void DisplaceTargetPos(float x, float y) {
		Vector3 pos = gameObject.transform.localPosition;
		SetTargetPos(pos.x + x, pos.y + y);
	}

	public void SetToOrigPos() {
		SetPos(origPos.x, origPos.y);
	}

	public void GoToOrigPos() {
		SetTargetPos(origPos.x, origPos.y);
	}

	/// <summary>
	/// The running and next tweens wait this many seconds, once.
	/// </summary>
	public void SetDelay(float seconds) {
		delay = seconds;
	}

	/// <summary>
	/// Every tween ends where it is, and the pending callback is dropped.
	/// </summary>
	public void Stop() {
		bMoving = bScaling = bFading = false;
		onCompleteCallback = null;
	}
}

/// <summary>
/// Names for TweenHandler.transition and alphaTransition, in TweenHandler.TweenTransition's numbering.
/// </summary>
public static class TweenTransition {
	public const int Linear = (int) TweenHandler.TweenTransition.LINEAR;
	public const int EaseInOut = (int) TweenHandler.TweenTransition.SMOOTHSTEP;
	public const int EaseInCubic = (int) TweenHandler.TweenTransition.SMOOTHSTART3;
	public const int EaseOutBack = (int) TweenHandler.TweenTransition.BACKSTOP;
	public const int EaseInBounce = (int) TweenHandler.TweenTransition.BOUNCESTART;
}
