/*
 * Settings popup built on EffectWidget. In SuperOnStart it finds its controls by child name, hides
 * buttons depending on the package type, and shows the no-ads purchase button with its price. It
 * also binds the sound and music toggles and the click handlers. The back, guide and map-list
 * buttons close the panel with a 0.3 s fade and raise the events the caller assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SocialPlatforms;
using UnityEngine.Events;

public class SettingPanel : EffectWidget
{
    #region Event_ClickBack
    /// <summary>
    /// Raised only by the map-list button, after the close has started.
    /// </summary>
    public ED_Void Event_ClickBack;
    #endregion
    #region Event_ClickGuide
    /// <summary>
    /// Must be assigned before the panel starts; if it is null then, the guide button is hidden.
    /// </summary>
    public ED_Void Event_ClickGuide;
    #endregion
    #region Event_ClickSetBtn
    /// <summary>
    /// Raised before closing by both the back and the guide buttons.
    /// </summary>
    public ED_Void Event_ClickSetBtn;
    #endregion
    SwitchButton To_Sound;
    SwitchButton To_Music;
    Button Btn_Back;
    Button Btn_Guide;
    Button Btn_NoAds;
    Button Btn_Ranking;
    Button Btn_Tomaplist;

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();
    }

    protected override void SuperOnStart()
    {
        base.SuperOnStart();
        // InitUI must run first because InitNoAds and InitEvent use the fields it fills.
        InitUI();
        InitNoAds();
        InitEvent();
    }

    void InitUI()
    {
        To_Sound = WJUtils.FindComponent<SwitchButton>(gameObject, "to_sound");
        To_Music = WJUtils.FindComponent<SwitchButton>(gameObject, "to_music");
        Btn_Back = WJUtils.FindComponent<Button>(gameObject, "btn_back");
        Btn_Guide = WJUtils.FindComponent<Button>(gameObject, "btn_guide");
        Btn_NoAds = WJUtils.FindComponent<Button>(gameObject, "btn_NoAds");
        Btn_Ranking = WJUtils.FindComponent<Button>(gameObject, "btn_ranking");
        Btn_Tomaplist = WJUtils.FindComponent<Button>(gameObject, "btn_tomaplist");
        if (GameArchives.IsAuditPackage() )
        {
            Btn_Guide.gameObject.SetActive(false);
            Btn_Ranking.gameObject.SetActive(false);
        }
        // This decides ranking visibility on its own: the button shows only when the build is
        // neither an Android package nor an audit package.
        Btn_Ranking.gameObject.SetActive( !GameArchives.IsAndroidPackage() && !GameArchives.IsAuditPackage() );
        if (Event_ClickGuide == null)
        {
            Btn_Guide.gameObject.SetActive(false);
        }
    }

    void InitNoAds()
    {
        // The button is hidden when ads are already removed, in audit packages, or on a domestic
        // ad channel. Otherwise the label becomes string @1053, two spaces, then the NoAds product
        // price.
        if (Common.IsAdsRemoved() || GameArchives.IsAuditPackage() || GameArchives.IsDomesticAdChannel() )
        {
            Btn_NoAds.gameObject.SetActive(false);
        }
        else
        {
            WJUtils.FindComponent<Text>(gameObject, "lb_noads").text = Common.GetString("@1053") + "  " + Common.GetProductPriceByIapId(StoreTemplate.Tem("NoAds").IapId);

            Btn_NoAds.gameObject.SetActive(true);
        }
    }

    void InitEvent()
    {
        To_Sound.SetIson(Common.IsHaveSoundEffect);
        // The music toggle is "on" when background music is not muted.
        To_Music.SetIson(!WJSound2D.MuteBackground);

        To_Sound.OnChange += OnChangedSound;
        To_Music.OnChange += OnChangedMusic;

        Btn_Back.onClick.AddListener(OnClickBack);
        Btn_Guide.onClick.AddListener(OnClickGuide);
        Btn_NoAds.onClick.AddListener(OnClickNoAds);

        Btn_Ranking.onClick.AddListener(OnClickRanking);
        Btn_Tomaplist.onClick.AddListener(OnClickTomaplist);
    }

    void OnChangedSound(bool arg)
    {
        // The argument is ignored and the flag is flipped. This stays in step with the toggle
        // because InitEvent set the toggle from the same flag.
        Common.IsHaveSoundEffect = !Common.IsHaveSoundEffect;
    }

    void OnChangedMusic(bool arg)
    {
        WJSound2D.MuteBackground = !WJSound2D.MuteBackground;
    }

    void OnClickBack()
    {
        if (Event_ClickSetBtn != null)
        {
            Event_ClickSetBtn();
        }
        PanelManager.ClosePanel(this, PanelManager.CloseType.FadeOutAndDestroy, 0.3f, Ease.InOutSine);
    }

    void OnClickGuide()
    {
        if (Event_ClickSetBtn != null)
        {
            Event_ClickSetBtn();
        }
        // The guide event is raised after the close has been started.
        PanelManager.ClosePanel(this, PanelManager.CloseType.FadeOutAndDestroy, 0.3f, Ease.InOutSine);
        if (Event_ClickGuide != null)
        {
            Event_ClickGuide();
        }
    }

    void OnClickNoAds()
    {
        MT.Track("iap", 1, string.Empty, GameArchives.IAPNoAdsFrom);
        // The purchase callback records tracking, updates the label, removes and hides ads, then
        // reruns InitNoAds so the button's visibility is decided again.
        WJUtils.InAppPurchase(Store.PURCHASED_TAG, StoreTemplate.Tem("NoAds").IapId, (_, callbackValue) =>
        {
            MT.Track("iap", 2, string.Empty, GameArchives.IAPNoAdsFrom);
            // The pay record joins the numeric price and the currency code with a dot; for
            // example, 0.99 and USD give "0.99.USD".
            MT.Track("pay", GameArchives.IAPNoAdsFrom, "NoAds" ,Common.GetProductNumericPriceByIapId(callbackValue) + "." + Common.GetProductCurrencyCodeByIapId(callbackValue));
            Common.SetString(gameObject, "lb_noads", "@1056");
            WJUtils.SetAdsRemoved(true);
            WJUtils.HideAds();
            InitNoAds();
        }
        );
    }

    void OnClickRanking()
    {
        // Opens Unity's Social leaderboard UI for the active platform.
        Social.ShowLeaderboardUI();
    }

    void OnClickTomaplist()
    {
        PanelManager.ClosePanel(this, PanelManager.CloseType.FadeOutAndDestroy, 0.3f, Ease.InOutSine);
        if (Event_ClickBack != null)
        {
            Event_ClickBack();
        }
    }
}
