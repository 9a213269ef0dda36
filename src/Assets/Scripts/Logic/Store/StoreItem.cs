/*
 * A product button inside a Store. Its gameObject name is the key for the StoreTemplate lookups
 * that supply the icon, IAP id and coin amount. Start finds the parent Store, caches child
 * widgets, binds the button to OnClickBuy and registers the item in the store's StoreItems list so
 * the store can dirty it after purchases. OnDoRefresh, its override of the DirtyObject refresh
 * hook, redraws the icon and shows either the live price or a purchased mark. OnClickBuy requests
 * the purchase, plays a sound chosen by name when the result arrives and forwards it to the store.
 */
using UnityEngine;

public class StoreItem : DirtyObject
{
    protected UISprite mBackground;
    protected UILabel mPrice;
    protected UISprite mPurchased;
    protected UIButton mButton;
    protected UILabel mGeo;

    public Store TargetStore;

    protected void Start()
    {
        // A Store ancestor is required, because registration at the end of Start goes into its
        // StoreItems.
        TargetStore = NGUITools.FindInParents<Store>(gameObject);

        mBackground = GetComponent<UISprite>();
        mPrice = WJUtils.FindGameObjectByNameInAllChildren(gameObject, "Price").GetComponent<UILabel>();
        mPurchased = WJUtils.FindGameObjectByNameInAllChildren(gameObject, "Purchased").GetComponent<UISprite>();
        mButton = GetComponent<UIButton>();

        // CoinNum is optional. Without it mGeo stays null and the coin text is skipped.
        GameObject geo = WJUtils.FindGameObjectByNameInAllChildren(gameObject, "CoinNum");
        if (geo)
            mGeo = geo.GetComponent<UILabel>();

        // NGUI binds the handler by its name string, so the method must keep the name OnClickBuy.
        mButton.onClick.Add(new EventDelegate(this, "OnClickBuy"));
        TargetStore.StoreItems.Add(this);
    }

    protected void OnClickBuy()
    {

        StoreTemplate t = StoreTemplate.Tem(gameObject.name);

        // The callback runs whatever the result. Sound plays first, then the store decides whether
        // the result counts as a purchase.
        WJUtils.InAppPurchase(Store.PURCHASED_TAG, t.IapId, (callbackTag, callbackValue) =>
        {
            //根据不同类型播放不同的声音
            string storeTag = gameObject.name;
            // Names not listed here, such as NoAds, play no sound.
            if (storeTag == "GetAll")
            {
                //sale
                Common.PlaySoundEffect("Common:018");
            }
            else if (storeTag == "Pony")
            {
                Common.PlaySoundEffect("Common:017");
            }
            else if (storeTag == "Game")
            {
                Common.PlaySoundEffect("Common:014");
            }
            else if (storeTag == "Dress")
            {
                Common.PlaySoundEffect("Common:016");
            }
            else if (storeTag == "Item")
            {
                Common.PlaySoundEffect("Common:015");
            }

            TargetStore.OnNotifyIapCallback(callbackTag, callbackValue);
        });
    }

    //--------------------------------------------------------------------------------------------
    protected override void OnDoRefresh()
    {
        base.OnDoRefresh();

        StoreTemplate t = StoreTemplate.Tem(gameObject.name);

        if (mGeo)
            mGeo.text = "+" + t.productPrice;

        //装饰性的更新
        {
            // The template icon is used for the background and all four button states, so hovering
            // or pressing never swaps the image.
            mBackground.spriteName = t.Icon;

            mBackground.MakePixelPerfect();

            mButton.disabledSprite = t.Icon;
            mButton.normalSprite = t.Icon;
            mButton.hoverSprite = t.Icon;
            mButton.pressedSprite = t.Icon;
        }

        //更新价格显示
        {
            bool is_purchased = false;

            // The key selects which Common purchase flag to check. An unknown key logs an error
            // and is treated as not purchased.
            if (t.key == "GetAll")
            {
                is_purchased = Common.IsInAppPurchased();
            }
            else if (t.key == "Game")
            {
                is_purchased = Common.IsGamePurchased();
            }
            else if (t.key == "Item")
            {
                is_purchased = Common.IsItemPurchased();
            }
            else if (t.key == "NoAds")
            {
                is_purchased = Common.IsAdsRemoved();
            }
            else if (t.key == "Dress")
            {
                is_purchased = Common.IsDressPurchased();
            }
            else if (t.key == "Pony")
            {
                is_purchased = Common.IsPonyPurchased();
            }
            else
            {
                Debug.LogError("商店项名字错误，不是一个商店项！！！");
            }

            if (is_purchased)
            {
                // A purchased item turns off its collider so it cannot be bought again, shows the
                // purchased mark and hides the price.
                GetComponent<Collider>().enabled = false;
                mPurchased.gameObject.SetActive(true);
                mPrice.gameObject.SetActive(false);
            }
            else
            {
                GetComponent<Collider>().enabled = true;
                mPurchased.gameObject.SetActive(false);
                mPrice.gameObject.SetActive(true);
                // An unpurchased item shows the price Common returns for its IAP id.
                mPrice.text = Common.GetProductPriceByIapId(t.IapId);
            }
        }
    }
}
