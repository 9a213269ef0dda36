/*
 * Drives one level cell in the map list. It shows the level's grade icon, star count and crown, or
 * a locked state, and sends a tap either to the callback given at creation or to a locked-level
 * tip. MapListPanel builds cells through Create and later rebinds them by assigning
 * SetMapTemplate, which redraws through InitShow. Awake must have found the child widgets before
 * the setter runs with a non-null template, or InitShow has no widgets to write to.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MapGarde : MonoBehaviour
{
    private MapTemplate mMapTemplate;       //地图模板

    private ED_1Param<MapTemplate> mCallback;
    private Button mSelect;                 //选择关卡

    /// <summary>
    /// Holds the last grade read by InitShow; -1 until a template is drawn.
    /// </summary>
    private int mGarde = -1;                //当前地图的评分 
    private StarControl mStarControl;

    List<Image> mLis_Star = new List<Image>();

    private RectTransform mSp_Crown;

    private RectTransform mSomething;       //存在的东西

    private RectTransform mNull;            //空节点

    /// <summary>
    /// Public so MapListPanel can anchor its tutorial finger on this cell.
    /// </summary>
    public RectTransform mPos;              //关卡坐标

    private RawImage mIcon;                 //Icon

    private Image mNoGarde;                 //未通关

    /// <summary>
    /// When model is active, AddComponent runs Awake at once, before the template and callback are
    /// stored. Awake's InitShow therefore sees no template and returns after clearing the icon. The
    /// level appears once SetMapTemplate is assigned.
    /// </summary>
    public static MapGarde Create(MapTemplate temp, RectTransform model, ED_1Param<MapTemplate> callback)
    {
        MapGarde item = model.gameObject.AddComponent<MapGarde>();
        item.mMapTemplate = temp;
        item.mCallback = callback;
        return item;
    }

    /// <summary>
    /// Assigning null stores it without redrawing, so the cell keeps its previous look.
    /// </summary>
    public MapTemplate SetMapTemplate
    {
        set
        {
            mMapTemplate = value;
            if (mMapTemplate != null)
            {
                InitShow();
            }
        }
        get
        {
            return mMapTemplate;
        }
    }

    private void Awake()
    {
        InitUI();
        InitShow();
    }

    private void InitUI()
    {
        mSomething = gameObject.FindComponent<RectTransform>("something");
        mNull = gameObject.FindComponent<RectTransform>("Null");

        mSelect = gameObject.FindComponent<Button>("Select");
        mIcon = gameObject.FindComponent<RawImage>("Icon");

        mPos = gameObject.FindComponent<RectTransform>("pos");
        mNoGarde = gameObject.FindComponent<Image>("NoGarde");

        mStarControl = gameObject.FindComponent<StarControl>("StarControl");
        mSp_Crown = gameObject.FindComponent<RectTransform>("crown");
    }

    private void InitShow()
    {
        // Clearing first means a null template leaves no stale icon behind.
        mIcon.texture = null;

        if (mMapTemplate == null)
        {
            return;
        }

        mIcon.texture = null;

        // Cells are redrawn on every rebind. Without this line, each redraw would add another
        // SelectMap or LockMap handler to the same button.
        mSelect.onClick.RemoveAllListeners();

        // An IsNull template shows the Null node in place of the normal content.
        mNull.gameObject.SetActive(mMapTemplate.IsNull);
        mSomething.gameObject.SetActive(!mMapTemplate.IsNull);

        mGarde = GameArchives.GetGarde(mMapTemplate.key, mMapTemplate.Sequence);
        // Grades 0 to 3 pick the matching icon, and grade 4 reuses the three-star icon and adds
        // the crown. A value outside -1 to 4 matches no case, so no click handler is added and the
        // earlier visibility is kept.
        switch (mGarde)
        {
            case 0:
                mIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconZero);
                mSelect.onClick.AddListener(SelectMap);
                mIcon.gameObject.SetActive(true);
                mNoGarde.gameObject.SetActive(false);
                mSp_Crown.gameObject.SetActive(false);
                break;
            case 1:
                mIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconOne);
                mSelect.onClick.AddListener(SelectMap);
                mIcon.gameObject.SetActive(true);
                mNoGarde.gameObject.SetActive(false);
                mSp_Crown.gameObject.SetActive(false);
                break;
            case 2:
                mIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconTwo);
                mSelect.onClick.AddListener(SelectMap);
                mIcon.gameObject.SetActive(true);
                mNoGarde.gameObject.SetActive(false);
                mSp_Crown.gameObject.SetActive(false);
                break;
            case 3:
                mIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconThree);
                mSelect.onClick.AddListener(SelectMap);
                mIcon.gameObject.SetActive(true);
                mNoGarde.gameObject.SetActive(false);
                mSp_Crown.gameObject.SetActive(false);
                break;
            case 4:
                mIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconThree);
                mSelect.onClick.AddListener(SelectMap);
                mIcon.gameObject.SetActive(true);
                mNoGarde.gameObject.SetActive(false);
                mSp_Crown.gameObject.SetActive(true);
                break;
            // A locked level hides the icon, shows NoGarde and taps into LockMap.
            case -1:
                mSelect.onClick.AddListener(LockMap);                
                mIcon.gameObject.SetActive(false);
                mNoGarde.gameObject.SetActive(true);
                mSp_Crown.gameObject.SetActive(false);
                break;
        }

        // Grade 4 shows three stars and any other grade is passed through unchanged, so a locked
        // cell passes -1.
        mStarControl.SetStarCount(mGarde == 4 ? mGarde - 1 : mGarde);
    }

    private void SelectMap()
    {
        // Hands the current template to the callback given in Create.
        mCallback(mMapTemplate);
    }

    private void LockMap()
    {
        PopupTipsPanel.PopupTips(Common.GetString("@1058"));
    }

    /// <summary>
    /// The button stays silent until the next InitShow adds a handler again.
    /// </summary>
    public void CleaButtonEvent()
    {
        mSelect.onClick.RemoveAllListeners();
    }
}
