/*
 * Shows a pooled floating label with an optional icon that rises, waits, collapses and returns to
 * a shared pool. InitPool must run first to create the static pool and active lists. GetInstance
 * moves an instance from the pool to actives, and Init starts the rise. Tween completion then
 * chains FadeOut and HideUI, which parks the object under AssetManager and puts it back in the
 * pool. Cleanup forces every active instance back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ItemDropScript : MonoBehaviour
{
    public Image itemIcon;
    public Text itemText;

    /// <summary>
    /// GetInstance tops the pool up to this many before taking one, so an empty pool grows by one
    /// object per call.
    /// </summary>
    public const int POOL_SIZE = 1;
    public static ArrayList pool;

    public static ArrayList actives;

    private TweenHandler tweenHandler;
    private MainThread mainThread;

    /// <summary>
    /// Not a Unity message: MakeInstance calls it to create the tween handler that FixedUpdate and
    /// Init rely on.
    /// </summary>
    void OnCreate()
    {
        this.tweenHandler = new TweenHandler(this.gameObject);
        DontDestroyOnLoad(this.gameObject);
    }

    void FixedUpdate()
    {
        this.tweenHandler.FixedUpdate();
    }

    public void Init(float posX, float posY, Sprite icon, string text)
    {
        if (this.mainThread == null)
        {
            this.mainThread = MainThread.GetInstance();
        }

        if(icon == null)
        {
            this.itemIcon.gameObject.SetActive(false);
        }
        else
        {
            this.itemIcon.gameObject.SetActive(true);
            this.itemIcon.sprite = icon;
        }
        this.itemText.text = text;

        this.tweenHandler.SetPos(posX, posY);
        this.tweenHandler.SetScale(1.0f, 1.0f, 1.0f);
        // Rises 50 units from the start point; on arrival the completion callback starts FadeOut.
        this.tweenHandler.SetTargetPos(posX, posY + 50.0f);
        this.tweenHandler.moveDuration = 0.25f;
        this.tweenHandler.transition = (int)TweenHandler.TweenTransition.SMOOTHSTART2;
        this.tweenHandler.onCompleteCallback = this.FadeOut;

        this.gameObject.SetActive(true);
    }

    public void FadeOut()
    {
        // After a 1 second hold the y scale shrinks to 0, and the next completion returns the
        // object to the pool.
        this.tweenHandler.SetDelay(1.0f);
        this.tweenHandler.SetTargetScale(1.0f, 0.0f, 1.0f, 0.5f);
        this.tweenHandler.onCompleteCallback = this.HideUI;
    }

    public void HideUI()
    {
        this.gameObject.SetActive(false);
        this.gameObject.transform.SetParent(AssetManager.GetInstance().gameObject.transform);
        // Moves the instance from actives to the pool; when called from Cleanup, the instance was
        // already removed from actives.
        actives.Remove(this);
        pool.Add(this);
    }

    public static ItemDropScript GetInstance()
    {
        if (pool.Count < ItemDropScript.POOL_SIZE)
        {
            pool.Add(ItemDropScript.MakeInstance());
        }

        // Takes the pooled object at index 0 and tracks it as active until HideUI.
        ItemDropScript instance = (ItemDropScript)pool[0];
        pool.Remove(instance);
        actives.Add(instance);

        return instance;
    }

    public static ItemDropScript MakeInstance()
    {
        AssetManager assetManager = AssetManager.GetInstance();

        GameObject newObject = Instantiate(assetManager.itemDropPrefab.gameObject);
        ItemDropScript script = newObject.GetComponent<ItemDropScript>();

        script.OnCreate();

        script.gameObject.SetActive(false);
        // New objects start hidden and parented under the AssetManager object, like returned ones.
        script.gameObject.transform.SetParent(assetManager.gameObject.transform);

        return script;
    }

    public static void InitPool()
    {
        if (ItemDropScript.pool == null)
        {
            ItemDropScript.pool = new ArrayList();
            ItemDropScript.actives = new ArrayList();
        }
        // Fills only when below POOL_SIZE, so calling InitPool again adds nothing to a full pool.
        if (ItemDropScript.pool.Count < ItemDropScript.POOL_SIZE)
        {
            for (int i = 0; i < ItemDropScript.POOL_SIZE; ++i)
            {
                ItemDropScript.pool.Add(ItemDropScript.MakeInstance());
            }
        }
    }

    public static void Cleanup()
    {
        if (ItemDropScript.actives == null)
        {
            return;
        }

        // calling .HideUI() appends instance to pool, so we check actives count
        while (ItemDropScript.actives.Count > 0)
        {
            ItemDropScript activeInstance = (ItemDropScript)ItemDropScript.actives[0];
            ItemDropScript.actives.RemoveAt(0);

            // Destroyed Unity objects compare equal to null; such entries are dropped without
            // going back to the pool.
            if (activeInstance == null || activeInstance.gameObject == null)
            {
                continue;
            }

            activeInstance.tweenHandler.Stop();

            activeInstance.HideUI();            
        }
    }
}
