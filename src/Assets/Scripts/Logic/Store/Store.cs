/*
 * A store popup, instantiated from the "UI/Store" prefab under the screen-centre UI node, that
 * shows itself with the ScaleOutbackWithAlpha animation while it awakes. It wires the Close and
 * Restore buttons and hides the banner ad while open, re-showing it after hiding if it was
 * visible. StoreItem children register in StoreItems. When a purchase, or a restore answered with
 * "R", is reported through OnNotifyIapCallback, every item is marked dirty and the static purchase
 * event fires. If Common reports everything purchased, the store closes itself after one second.
 */
using UnityEngine;
using System.Collections.Generic;

public class Store : PopupBoxBase
{
    /// <summary>
    /// Tags sent with restore and purchase requests and returned in the callback, so results can be
    /// told apart.
    /// </summary>
    public const int RESTORE_TAG = 9001;
    public const int PURCHASED_TAG = 9002;

    public enum StoreType
    {
        Game = 0,
        Pony = 1,
        Item = 2,
        Dress = 3,
        All = 4,
    }

    //--------------------------------------------------------------------------------------------------
    public delegate void EventStore();
    /// <summary>
    /// Static, so subscribers hear about purchases from any Store instance. NotifyPurchasedCallback
    /// lets other code raise it too.
    /// </summary>
    public static event EventStore OnStorePurchasedCallback;

    public static void NotifyPurchasedCallback()
    {
        if (OnStorePurchasedCallback != null)
            OnStorePurchasedCallback();
    }

    //--------------------------------------------------------------------------------------------------
    public static void ShowMainStore()
    {
        Store.Create("UI/Store");
    }

    protected static Store Create(string prefabName)
    {
        GameObject parent = GameObject.Find("UI Root/Screen_Center");
        GameObject gameObj = WJUtils.InstantiatePrefab(prefabName, parent);

        return gameObj.AddComponent<Store>();
    }
    //--------------------------------------------------------------------------------------------------
    protected bool mIsAdsVisible;
    protected override void SuperAwake()
    {
        base.SuperAwake();

        Init();

        // Recorded before Show, because the OnBeginShow override reads it to hide the banner, and
        // OnHidedOver reads it later to restore the banner.
        mIsAdsVisible = WJUtils.IsAdsVisible();
        
        //播放显示动画
        Show(null, PopupMode.ScaleOutbackWithAlpha);
    }

    protected override void SuperStart()
    {
        base.SuperStart();

        // Moves the popup to z = -500 once Start runs.
        transform.localPosition = new Vector3(0, 0, -500f);
    }

    protected override void OnBeginShow()
    {
        base.OnBeginShow();

        //隐藏横幅
        if(mIsAdsVisible)
            WJUtils.HideAds();
    }

    protected override void OnHidedOver()
    {
        base.OnHidedOver();

        //恢复横幅显示
        if (mIsAdsVisible)
            Common.ShowAdsLastPos();
    }

    //--------------------------------------------------------------------------------------------------
    protected UIButton mBtnRestore;
    protected UIButton mBtnClose;
    [HideInInspector]
    public List<StoreItem> StoreItems = new List<StoreItem>();

    protected void OnClickRestore()
    {
        WJUtils.InAppRestore(RESTORE_TAG, OnNotifyIapCallback);
    }

    protected void OnClickClose()
    {
        // Cancels a pending delayed close, so a manual close and a scheduled one do not both call
        // Hide. Passing true destroys the store after it hides.
        CancelInvoke("OnClickClose");
        //播放关闭动画
        Hide(null, true);
    }

    //--------------------------------------------------------------------------------------------------
    public void OnNotifyIapCallback(int callbackTag,string callbackValue)
    {
        // A restore counts only when its value is "R". A purchase-tagged callback counts whatever
        // its value.
        if (callbackTag == PURCHASED_TAG || (callbackTag == RESTORE_TAG && callbackValue == "R"))
        {
            for (int i = 0; i < StoreItems.Count;++i)
                StoreItems[i].Dirty();

            if (OnStorePurchasedCallback != null)
                OnStorePurchasedCallback();

            if (Common.IsInAppPurchased())
            {
                CancelInvoke("OnClickClose");
                // Cancelling first restarts the one-second timer, so repeated callbacks still
                // close the store only once.
                Invoke("OnClickClose", 1f);
            }
        }
    }

    protected void Init()
    {
        mBtnClose = WJUtils.FindGameObjectByNameInAllChildren(gameObject, "Close").GetComponent<UIButton>();
        mBtnClose.onClick.Add(new EventDelegate(OnClickClose));

        GameObject btnRestoreGameObject = WJUtils.FindGameObjectByNameInAllChildren(gameObject, "Restore");
        if (btnRestoreGameObject != null)
        {
            mBtnRestore = btnRestoreGameObject.GetComponent<UIButton>();
            mBtnRestore.onClick.Add(new EventDelegate(OnClickRestore));
        }

        // The Restore button is wired but then deactivated, so it is never shown.
        if (mBtnRestore != null)
            mBtnRestore.gameObject.SetActive(false);
    }
}
