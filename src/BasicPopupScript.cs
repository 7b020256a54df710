/*
 * Pools single-button notification popups built from AssetManager's prefab, each with an optional
 * don't-show button. After InitPool, GetInstance moves a popup from the pool into actives and
 * hides its don't-show button. SetData fills the text and images, records a notification type and
 * reveals the button again, and Show stores the callbacks and scales the popup in. OnClose or
 * OnDontShow fires its callback and scales the popup out, then calls HideUI, which returns it to
 * the pool unless bReturnToPool has been cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class BasicPopupScript : MonoBehaviour
{
	public const int POOL_SIZE = 1;

	public static ArrayList pool;
	public static ArrayList actives;

	public Image popupIcon;
	public Image popupPortrait;
	public Text popupTitle;
	public Text popupSubtitle;
	public Text popupDesc;
	public GameObject dontShowButton;

	private TweenHandler tweenHandler;
	private BasicPopupCallback onCloseCallback;
	private DontShowCallback onDontShowCallback;
	/// <summary>
	/// Stored by SetData and handed to the don't-show callback.
	/// </summary>
	private int notificationType;
	/// <summary>
	/// Protected, so a subclass can keep its instances out of the pool; HideUI then only
	/// deactivates them.
	/// </summary>
	protected bool bReturnToPool = true;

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

	public void FixedUpdate()
	{
		if(tweenHandler != null)
			tweenHandler.FixedUpdate();
	}

	public void SetData(int notificationType, string title, Sprite titleIcon, Sprite portrait, string subTitle, string desc)
	{
		this.notificationType = notificationType;

		popupIcon.sprite = titleIcon;
		popupTitle.text = title;
		popupPortrait.sprite = portrait;
		popupSubtitle.text = subTitle;
		popupDesc.text = desc;
		// The button is optional in the prefab; when it exists, only SetData shows it again after
		// GetInstance hid it.
		if(dontShowButton != null)
		{
			dontShowButton.SetActive(true);
		}
	}

	/// <summary>
	/// Show does not require SetData; a reused popup without it keeps the text and images from its
	/// last use.
	/// </summary>
	public void Show(BasicPopupCallback onCloseCallback, DontShowCallback onDontShowCallback)
	{
		Init();

		this.onCloseCallback = onCloseCallback;
		this.onDontShowCallback = onDontShowCallback;

		RectTransform rt = gameObject.GetComponent<RectTransform>();
		rt.offsetMax = new Vector2(0f, 0f);
		rt.offsetMin = new Vector2(0f, 0f);

		tweenHandler.transition = TweenTransition.EaseOutBack;
		tweenHandler.SetScale(0f, 0f, 0f);
		tweenHandler.SetTargetScale(1, 1, 1, 0.25f);

		gameObject.SetActive(true);
	}

	public void OnClose()
	{
		AssetManager.PlayClickAltSFX();
		if(onCloseCallback != null)
			onCloseCallback();

		tweenHandler.transition = TweenTransition.EaseInBounce;
		tweenHandler.SetTargetScale(0, 0, 0, 0.25f);
		tweenHandler.onCompleteCallback = HideUI;
	}

	public void OnDontShow()
	{
		AssetManager.PlayClickAltSFX();
		// This passes the type stored by SetData, which stays at 0 on an instance that was never
		// given data.
		if(onDontShowCallback != null)
			onDontShowCallback(notificationType);

		tweenHandler.transition = TweenTransition.EaseInBounce;
		tweenHandler.SetTargetScale(0, 0, 0, 0.25f);
		tweenHandler.onCompleteCallback = HideUI;
	}

	public static BasicPopupScript GetInstance()
	{
		// The pool must already exist from InitPool; an empty pool grows by one new instance here.
		if(pool.Count < 1)
		{
			pool.Add(MakeInstance());
		}

		BasicPopupScript instance = (BasicPopupScript) pool[0];

		//hidden by default, SetData shows it
		if(instance.dontShowButton != null)
		{
			instance.dontShowButton.SetActive(false);
		}

		pool.Remove(instance);
		actives.Add(instance);

		return instance;
	}

	public static BasicPopupScript MakeInstance()
	{
		AssetManager assetManager = AssetManager.GetInstance();

		GameObject gameObject = Instantiate(assetManager.basicPopupPrefab.gameObject);
		BasicPopupScript basicPopupScript = gameObject.GetComponent<BasicPopupScript>();
		basicPopupScript.OnCreate();
		basicPopupScript.gameObject.SetActive(false);
		basicPopupScript.gameObject.transform.SetParent(assetManager.transform);
		return basicPopupScript;
	}

	public static void InitPool()
	{
		if(pool == null)
		{
			pool = new ArrayList();
			actives = new ArrayList();
		}

		// A shortfall adds a whole POOL_SIZE batch, which with POOL_SIZE 1 means only when the
		// pool is empty.
		if(pool.Count < POOL_SIZE)
		{
			for(int i = 0; i < POOL_SIZE; i++)
			{
				pool.Add(MakeInstance());
			}
		}
	}

	/// <summary>
	/// Always deactivates; reparenting, leaving actives and pooling happen only when bReturnToPool
	/// is set.
	/// </summary>
	public virtual void HideUI()
	{
		gameObject.SetActive(false);
		if(bReturnToPool)
		{
			actives.Remove(this);
			gameObject.transform.SetParent(AssetManager.GetInstance().gameObject.transform);
			pool.Add(this);
		}
	}

	public static void Cleanup()
	{
		if(actives == null)
		{
			return;
		}

		// When bReturnToPool is false, HideUI leaves the popup in place and in neither list,
		// because it has already been removed here.
		while(actives.Count > 0)
		{
			BasicPopupScript script = (BasicPopupScript) actives[0];
			actives.RemoveAt(0);

			// Under Unity's overloaded ==, destroyed popups compare as null and are skipped.
			if(script == null || script.gameObject == null)
				continue;

			script.HideUI();
		}
	}

	/// <summary>
	/// Destroys only pooled popups; active ones stay alive and both lists remain allocated.
	/// </summary>
	public static void DestroyPool()
	{
		if(pool == null)
		{
			return;
		}

		while(pool.Count > 0)
		{
			BasicPopupScript script = (BasicPopupScript) pool[0];
			pool.RemoveAt(0);

			Destroy(script.gameObject);
		}
	}

	//delegate function signature
	public delegate void BasicPopupCallback();
	/// <summary>
	/// Receives the notification type recorded by SetData.
	/// </summary>
	public delegate void DontShowCallback(int notificationType);

}
