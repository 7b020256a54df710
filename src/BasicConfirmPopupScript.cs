/*
 * Pools confirm, decline and cancel popups built from the prefab held by AssetManager. InitPool
 * must run before GetInstance, which takes the first pooled popup (making one if the pool is
 * empty), moves it to the static actives list and re-enables its cancel button. Show stores three
 * callbacks and scales the popup in. Each button handler fires its callback and scales the popup
 * out, and when that tween completes HideUI deactivates the popup and returns it to the pool.
 * Cleanup hides every popup still active, and DestroyPool destroys the pooled ones.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class BasicConfirmPopupScript : MonoBehaviour
{
	public const int POOL_SIZE = 1;

	/// <summary>
	/// Both lists stay null until InitPool runs, and GetInstance and HideUI use them without a
	/// check.
	/// </summary>
	public static ArrayList pool;
	public static ArrayList actives;

	public Image popupIcon;
	public Image popupPortrait;
	public Text popupTitle;
	public Text popupSubtitle;
	public Text popupDesc;
	public Text confirmButtonText;
	public Text declineButtonText;
	public Text cancelButtonText;
	public GameObject cancelButton;

	private TweenHandler tweenHandler;
	private BasicConfirmPopupCallback onConfirmCallback;
	private BasicConfirmPopupCallback onDeclineCallback;
	private BasicConfirmPopupCallback onCancelCallback;

	/// <summary>
	/// Called once, from MakeInstance; it keeps the popup across scene loads and creates its tween
	/// handler.
	/// </summary>
	private void OnCreate()
	{
		DontDestroyOnLoad(gameObject);
		Init();
	}

	private void Init()
	{
		if(tweenHandler == null)
			tweenHandler = new TweenHandler(gameObject);
	}

	/// <summary>
	/// Advances the scale tweens each physics step; the completion callback set by a button handler
	/// fires from here and leads to HideUI.
	/// </summary>
	private void FixedUpdate()
	{
		if(tweenHandler != null)
			tweenHandler.FixedUpdate();
	}

	public void Show(BasicConfirmPopupCallback onConfirmCallback, BasicConfirmPopupCallback onDeclineCallback, BasicConfirmPopupCallback onCancelCallback)
	{
		Init();

		this.onConfirmCallback = onConfirmCallback;
		this.onDeclineCallback = onDeclineCallback;
		this.onCancelCallback = onCancelCallback;

		RectTransform rt = gameObject.GetComponent<RectTransform>();
		// Zero offsets put the rect's edges exactly on its anchors.
		rt.offsetMax = new Vector2(0f, 0f);
		rt.offsetMin = new Vector2(0f, 0f);

		tweenHandler.transition = TweenTransition.EaseOutBack;
		tweenHandler.SetScale(0f, 0f, 0f);
		tweenHandler.SetTargetScale(1, 1, 1, 0.25f);

		gameObject.SetActive(true);
	}

	public void OnConfirm()
	{
		AssetManager.PlayClickSFX();

		// Only this callback is invoked without a null check, so Show must be given a confirm
		// callback.
		onConfirmCallback();

		tweenHandler.transition = TweenTransition.EaseInBounce;
		tweenHandler.SetTargetScale(0, 0, 0, 0.25f);
		// When the shrink tween completes, HideUI runs and sends the popup back to the pool.
		tweenHandler.onCompleteCallback = HideUI;
	}

	public void OnDecline()
	{
		AssetManager.PlayClickSFX();
		if(onDeclineCallback != null)
			onDeclineCallback();

		tweenHandler.transition = TweenTransition.EaseInBounce;
		tweenHandler.SetTargetScale(0, 0, 0, 0.25f);
		tweenHandler.onCompleteCallback = HideUI;
	}

	public void OnCancel()
	{
		AssetManager.PlayClickAltSFX();
		if(onCancelCallback != null)
			onCancelCallback();

		tweenHandler.transition = TweenTransition.EaseInBounce;
		tweenHandler.SetTargetScale(0, 0, 0, 0.25f);
		tweenHandler.onCompleteCallback = HideUI;
	}

	public static BasicConfirmPopupScript GetInstance()
	{
		if(pool.Count < 1)
		{
			pool.Add(MakeInstance());
		}

		BasicConfirmPopupScript instance = (BasicConfirmPopupScript) pool[0];

		//setting active state to be true as default, since some popup disables it
		instance.cancelButton.SetActive(true);

		// The taken popup is always at index 0, so Remove drops that entry.
		pool.Remove(instance);
		actives.Add(instance);

		return instance;
	}

	public static BasicConfirmPopupScript MakeInstance()
	{
		AssetManager assetManager = AssetManager.GetInstance();

		GameObject gameObject = Instantiate(assetManager.basicConfirmPopupPrefab.gameObject);
		BasicConfirmPopupScript script = gameObject.GetComponent<BasicConfirmPopupScript>();
		script.OnCreate();
		script.gameObject.SetActive(false);
		// Pooled popups wait, inactive, under the AssetManager object.
		script.gameObject.transform.SetParent(assetManager.transform);
		return script;
	}

	public static void InitPool()
	{
		if(pool == null)
		{
			pool = new ArrayList();
			actives = new ArrayList();
		}

		// A shortfall adds a full POOL_SIZE batch; with POOL_SIZE 1 this only happens when the
		// pool is empty.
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
		// Reparenting takes the popup out of whatever canvas it was shown in.
		gameObject.transform.SetParent(AssetManager.GetInstance().gameObject.transform);
		// Leaves actives as it enters the pool, so a later Cleanup does not pool it twice.
		actives.Remove(this);
		pool.Add(this);
	}

	public static void Cleanup()
	{
		if(actives == null)
		{
			return;
		}

		// Each entry is removed before HideUI runs, so HideUI's own Remove finds nothing and the
		// loop still shrinks the list by one each pass.
		while(actives.Count > 0)
		{
			BasicConfirmPopupScript script = (BasicConfirmPopupScript) actives[0];
			actives.RemoveAt(0);

			// Under Unity's overloaded ==, destroyed popups count as null and are dropped instead
			// of pooled.
			if(script == null || script.gameObject == null)
				continue;

			script.HideUI();
		}
	}

	/// <summary>
	/// Only pooled popups are destroyed; active ones and both lists are left as they are.
	/// </summary>
	public static void DestroyPool()
	{
		if(pool == null)
		{
			return;
		}

		while(pool.Count > 0)
		{
			BasicConfirmPopupScript script = (BasicConfirmPopupScript) pool[0];
			pool.RemoveAt(0);

			Destroy(script.gameObject);
		}
	}

	//delegate function signature
	public delegate void BasicConfirmPopupCallback();
}
