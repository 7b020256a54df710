/*
 * Keeps a single projectile that sits at a start point, flies upward when shot and calls game over
 * through ShootStage if its flight finishes untouched. Movement, scale and fade are all driven by
 * a TweenHandler ticked from FixedUpdate, and each flight ends by swapping the completion
 * callback, either to OnMiss or, after Explode, to Reset. bReady blocks a second shot until Reset
 * runs, and bExploded stops further hits while the burst plays.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bullet : MonoBehaviour {
	private const float START_X = 0;
	private const float START_Y = -205.0f;
	
	public Image image;
	public Animator animator;
	public ShootStage shootStage;
	private TweenHandler tweenHandler;
	private bool bExploded = false;
	private bool bReady = true;
	
	// Use this for initialization
	void Awake () {
		// The handler must exist before Reset, which drives every visual through it; animator and
		// image must already be assigned.
		tweenHandler = new TweenHandler(gameObject);
		Reset();
	}
	
	void FixedUpdate () {
		tweenHandler.FixedUpdate();
	}
	
	public void Shoot() {
		if(bReady == false) return;
		AssetManager.PlayShootSFX();
		animator.Play("BulletShoot");
		tweenHandler.transition = (int) TweenHandler.TweenTransition.SMOOTHSTART2;
		tweenHandler.moveDuration = 0.5f;
		tweenHandler.SetTargetPos(0, 350);
		// Explode replaces this callback, so a bullet that hits never reaches game over.
		tweenHandler.onCompleteCallback = OnMiss;
		bReady = false;
	}
	
	public void OnMiss() {
		shootStage.ShowGameOver();
	}
	
	public void Reset() {
		animator.Play("BulletIcon");
		tweenHandler.SetAlpha(0);
		tweenHandler.SetScale(4, 4, 4);
		
		tweenHandler.SetTargetScale(1, 1, 1, 0.1f);
		tweenHandler.SetTargetAlpha(1, 0.1f);
		tweenHandler.SetPos(START_X, START_Y);
		
		image.sprite = DogDB.GetKissFace(MainThread.GetInstance().GetCurrentKissID());
		
		bReady = true;
		bExploded = false;
	}
	
	public void Explode() {
		bExploded = true;
		tweenHandler.Stop();
		tweenHandler.moveDuration = 0.25f;
		// Moves 40 units further up from the current target while growing to four times size and
		// fading out over the same 0.25 seconds.
		tweenHandler.DisplaceTargetPos(0, 40);
		tweenHandler.SetTargetScale(4, 4, 4, 0.25f);
		tweenHandler.SetTargetAlpha(0, 0.25f);
		tweenHandler.onCompleteCallback = Reset;
	}
	
	public bool CheckIfCollides(Target target) {
		// Returning false during the burst keeps a single hit from being counted on later frames.
		if(bExploded == true) return false;
		float targetX = target.transform.localPosition.x;
		float targetY = target.transform.localPosition.y;
		float targetRadius = 40;
		
		float myX = transform.localPosition.x;
		float myY = transform.localPosition.y;
		float myRadius = 20;
		
		return MathLibrary.IsCollidingRadius(targetX, targetY, targetRadius, myX, myY, myRadius);
	}
	
	public bool IsReady() {
		return bReady;
	}
	
	public int GetPoints(Target target) {
		float targetX = target.transform.localPosition.x;
		float myX = transform.localPosition.x;
		// Only horizontal distance counts: a target at x = 3 with the bullet at x = 0 gives 2
		// points, and at x = 5 it gives 1.
		if(System.Math.Abs(targetX - myX) < 5) return 2;
		else return 1;
	}
}
