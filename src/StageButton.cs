using UnityEngine;

/// <summary>
/// Title-screen button that ShootStage fades in with Show and fades out with Hide.
/// </summary>
public class StageButton : MonoBehaviour {
	private TweenHandler tweenHandler;

	void Awake() {
		tweenHandler = new TweenHandler(gameObject);
	}

	void FixedUpdate() {
		tweenHandler.FixedUpdate();
	}

	public void Show() {
		gameObject.SetActive(true);
		// Stop drops a pending deactivation from a Hide that has not finished.
		tweenHandler.Stop();
		tweenHandler.SetTargetAlpha(1f, 0.25f);
	}

	public void Hide() {
		tweenHandler.Stop();
		tweenHandler.SetTargetAlpha(0f, 0.25f);
		// The button is deactivated only once it has faded out.
		tweenHandler.onCompleteCallback = Deactivate;
	}

	private void Deactivate() {
		gameObject.SetActive(false);
	}
}
