/*
 * Pools the dog targets that appear on stage and animates their motion and hit reaction through a
 * TweenHandler. After GetInstance takes a target from the pool, Init picks a movement pattern and
 * start point, SetData applies the dog's face and feature positions, and Spawn fades it in and
 * starts Move. Move re-queues itself as each tween completes, so a line-moving target swings back
 * and forth between two points. Hit ends that loop, bursts particles, and fades, shrinks and
 * drifts the target before HideUI returns it to the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class Target : MonoBehaviour
{
	public const int POOL_SIZE = 1;

	/// <summary>
	/// MOVEMENT_START holds the target at (0, 70), while MOVEMENT_LINE swings it 120 to either side
	/// of its start x.
	/// </summary>
	public const int MOVEMENT_START = 0;
	public const int MOVEMENT_LINE = 1;

	public const float START_POS_Y = 70f;

	public static ArrayList pool;
	public static ArrayList actives;

	public Image dogFace;
	public GameObject leftEye;
	public GameObject rightEye;
	public GameObject mouth;
	public GameObject shades;
	public Animator animator;
	public ParticleSystem particles;
	public ParticleSystem angelParticles;

	private TweenHandler tweenHandler;
	private bool bAlive = true;
	private float startX;
	private float startY = START_POS_Y;
	private float moveSpeed = 1f;
	private int movement;
	/// <summary>
	/// Parity picks the next end of the line: even heads to startX + 120 and odd to startX - 120.
	/// </summary>
	private int moveCounter;
	private bool bStarDog;

	private void OnCreate()
	{
		DontDestroyOnLoad(gameObject);
	}

	private void FixedUpdate()
	{
		if(tweenHandler != null)
			tweenHandler.FixedUpdate();
	}

	public void Move()
	{
		// Once Hit has cleared bAlive, a later call to Move does nothing.
		if(!bAlive)
		{
			return;
		}

		switch(movement)
		{
		case MOVEMENT_START:
			break;
		case MOVEMENT_LINE:
			tweenHandler.transition = TweenTransition.EaseInOut;
			tweenHandler.moveDuration = moveSpeed;
			if(moveCounter % 2 == 0)
				tweenHandler.SetTargetPos(startX + 120f, startY);
			else
				tweenHandler.SetTargetPos(startX - 120f, startY);
			break;
		}

		// Move sets itself as the next completion callback, so the movement repeats until Init,
		// Spawn or Hit replaces the callback.
		tweenHandler.onCompleteCallback = Move;

		moveCounter++;
	}

	public void Init(int movement)
	{
		if(tweenHandler == null)
			tweenHandler = new TweenHandler(gameObject);

		this.movement = movement;

		animator.Play("PuppyIdle");

		// Alpha, scale and callback are reset because a pooled target can come back faded and
		// shrunk from Hit.
		tweenHandler.SetAlpha(1f);
		tweenHandler.SetScale(1f, 1f, 1f);
		tweenHandler.onCompleteCallback = null;

		bAlive = true;

		switch(movement)
		{
		case MOVEMENT_START:
			startX = 0;
			startY = START_POS_Y;
			tweenHandler.SetPos(startX, startY);
			break;
		case MOVEMENT_LINE:
			// Randomize(5, 25) / 10 gives each leg a duration of roughly 0.5 to 2.5.
			moveSpeed = MathLibrary.Randomize(5f, 25f) / 10f;
			startX = 0f;
			startY = MathLibrary.Randomize(-60f, 160f);
			// With counter 0 the target starts at the left end, and the first Move (even) heads
			// right to +120; with counter 1 it starts right and heads left.
			moveCounter = MathLibrary.Randomize(0, 1);
			if(moveCounter == 0)
				tweenHandler.SetPos(startX - 120f, startY);
			else
				tweenHandler.SetPos(startX + 120f, startY);
			break;
		}
	}

	public void Spawn()
	{
		angelParticles.Play();

		// Spawn needs the tween handler that Init creates, so Init must come first.
		tweenHandler.SetAlpha(0f);
		tweenHandler.SetTargetAlpha(1f, 0.25f);
		tweenHandler.onCompleteCallback = Move;
	}

	public void SetData(Sprite dogFaceSprite, DogData dogData, bool bStarDog)
	{
		this.bStarDog = bStarDog;

		dogFace.sprite = dogFaceSprite;
		leftEye.transform.localPosition = new Vector2(dogData.eyePos.x, dogData.eyePos.y);
		// The right eye mirrors the left eye's x.
		rightEye.transform.localPosition = new Vector2(-dogData.eyePos.x, dogData.eyePos.y);
		shades.transform.localPosition = new Vector2(0, dogData.eyePos.y);
		mouth.transform.localPosition = new Vector2(dogData.mouthPos.x, dogData.mouthPos.y);
		angelParticles.gameObject.SetActive(bStarDog);
		if(bStarDog)
			angelParticles.Play();

		shades.gameObject.SetActive(bStarDog);
	}

	/// <summary>
	/// Overrides the start point after Init has picked one, and moves the position Init set by
	/// the same offset.
	/// </summary>
	public void Init(int movement, int startX, int startY)
	{
		Init(movement);

		// For example, MOVEMENT_START gives (0, 70), and with (30, 100) the position shifts by
		// (30, 30) before the new start is stored.
		tweenHandler.DisplacePos(startX - this.startX, startY - this.startY);
		this.startX = startX;
		this.startY = startY;
	}

	public void Hit()
	{
		// Invoke works in seconds, so the star particles stop 0.75 s into the hit reaction.
		Invoke("StopAngelParticles", 0.75f);

		particles.Emit(25);

		bAlive = false;

		animator.Play("PuppyHit");

		tweenHandler.Stop();
		tweenHandler.moveDuration = 3;
		tweenHandler.transition = TweenTransition.Linear;
		tweenHandler.alphaTransition = TweenTransition.EaseInCubic;
		tweenHandler.SetTargetAlpha(0f, 0.9f);
		tweenHandler.SetTargetScale(0.5f, 0.5f, 0.5f, 0.9f);
		// The target drifts up to 180 horizontally and 100 vertically from its current target
		// position while fading and shrinking over 0.9.
		tweenHandler.DisplaceTargetPos(MathLibrary.Randomize(-180, 180), MathLibrary.Randomize(-100, 100));
		tweenHandler.onCompleteCallback = HideUI;
	}

	private void StopAngelParticles()
	{
		angelParticles.Stop();
	}

	public bool IsStarDog()
	{
		return bStarDog;
	}

	public static Target GetInstance()
	{
		if(pool.Count < 1)
		{
			pool.Add(MakeInstance());
		}

		// Like the popup pools, this needs InitPool to have created pool and actives.
		Target instance = (Target) pool[0];
		pool.Remove(instance);
		actives.Add(instance);

		return instance;
	}

	static Target MakeInstance()
	{
		AssetManager assetManager = AssetManager.GetInstance();

		GameObject gameObject = Instantiate(assetManager.targetPrefab.gameObject);
		Target targetScript = gameObject.GetComponent<Target>();
		targetScript.OnCreate();
		targetScript.gameObject.SetActive(false);
		targetScript.gameObject.transform.SetParent(assetManager.transform);

		return targetScript;
	}

	public static void InitPool()
	{
		if(pool == null)
		{
			pool = new ArrayList();
			actives = new ArrayList();
		}

		if(pool.Count < POOL_SIZE)
		{
			for(int i = 0; i < POOL_SIZE; i++)
			{
				pool.Add(MakeInstance());
			}
		}
	}

	public void HideUI()
	{
		gameObject.SetActive(false);
		gameObject.transform.SetParent(AssetManager.GetInstance().gameObject.transform);

		// HideUI leaves actives alone, so Cleanup can hide a target that Hit already pooled;
		// Contains keeps it from entering the pool twice.
		if(!pool.Contains(this))
			pool.Add(this);
	}

	public static void Cleanup()
	{
		if(actives == null)
		{
			return;
		}

		while(actives.Count > 0)
		{
			Target script = (Target) actives[0];
			actives.RemoveAt(0);

			// Destroyed targets compare as null under Unity's == and are skipped.
			if(script == null || script.gameObject == null)
				continue;

			script.HideUI();
		}
	}

	/// <summary>
	/// Destroys only pooled targets, leaving active ones and both lists in place.
	/// </summary>
	public static void DestroyPool()
	{
		if(pool == null)
		{
			return;
		}

		while(pool.Count > 0)
		{
			Target script = (Target) pool[0];
			pool.RemoveAt(0);

			Destroy(script.gameObject);
		}
	}
}
