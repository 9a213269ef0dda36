/*
 * One entry in the jigsaw list. Create instantiates the prefab, attaches this component and stores
 * the template and selection callback. The UI is looked up and drawn on Start, and again whenever
 * a non-null template is assigned, so a recycled entry can show new data. Drawing reads the saved
 * grade for the template's key and shows one dot per module, lit for modules below that grade. It
 * then shows locked, unstarted or in-progress visuals and wires the Select button to match.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class JigaswModel : MonoBehaviour
{
    JigaswTemplate mJigaswTemplate;
    ED_1Param<JigaswTemplate> mCallback;
    Button mSelect;
    RectTransform mIconParent;
    RawImage mIconModel;
    RectTransform mPlanParent;
    RectTransform mPlanModel;
    RectTransform mQuestion;
    RectTransform mSomething;
    RectTransform mNull;
    Image mNoGarde;
    GridLayoutGroup MapGrid;
    /// <summary>
    /// The grade is read from the save in InitShow; -1 is the locked case.
    /// </summary>
    int mGarde = -1;
    List<RawImage> mLis_IconModel = new List<RawImage>();
    List<Image> mLis_PlanModel = new List<Image>();

    public static JigaswModel Create(JigaswTemplate temp, GameObject parent, ED_1Param<JigaswTemplate> callback)
    {
        JigaswModel mJigaswModel = Common.InstantiateDump("UI/Prefab/JigaswModel", parent).AddComponent<JigaswModel>();
        mJigaswModel.mJigaswTemplate = temp;
        mJigaswModel.mCallback = callback;
        return mJigaswModel;
    }

    public JigaswTemplate SetJigaswTemplate {
        get 
        {
            return mJigaswTemplate;
        }
        set
        {
            mJigaswTemplate = value;
            // Assigning null stores it but leaves the previous visuals on screen.
            if (mJigaswTemplate != null)
            {
                InitUI();
                InitShow();
            }
        }
    }



    void Start()
    {
        InitUI();
        InitShow();
    }

    void InitUI()
    {
        mSomething = WJUtils.FindComponent<RectTransform>(gameObject, "something");
        mNull = WJUtils.FindComponent<RectTransform>(gameObject, "Null");
        mSelect = WJUtils.FindComponent<Button>(gameObject, "Select");
        mIconParent = WJUtils.FindComponent<RectTransform>(gameObject, "IconParent");
        mIconModel = WJUtils.FindComponent<RawImage>(gameObject, "IconModel");
        mPlanParent = WJUtils.FindComponent<RectTransform>(gameObject, "PlanParent");
        mPlanModel = WJUtils.FindComponent<RectTransform>(gameObject, "star");
        mQuestion = WJUtils.FindComponent<RectTransform>(gameObject, "Question");
        // The five icon and star children are collected only on the first call, so repeated InitUI
        // calls don't grow the lists; the other lookups repeat every time.
        if (mLis_IconModel.Count <= 0)
        {
            for (int i = 0; i < 5; i++)
            {
                RawImage icon = WJUtils.FindComponent<RawImage>(mIconParent.gameObject, "icon_0" + i);
                Image plan = WJUtils.FindComponent<Image>(mPlanParent.gameObject, "star_0" + i);
                mLis_PlanModel.Add(plan);
                mLis_IconModel.Add(icon);
            }
        }
        mNoGarde = WJUtils.FindComponent<Image>(gameObject, "NoGarde");
    }

    void InitShow()
    {
        // Every draw adds one click listener, so clearing first keeps a reused entry from stacking
        // handlers.
        mSelect.onClick.RemoveAllListeners();
        mNull.gameObject.SetActive(mJigaswTemplate.IsNull);
        mSomething.gameObject.SetActive(!mJigaswTemplate.IsNull);
        mGarde = GameArchives.GetJigsawGarde(mJigaswTemplate.key);
        string[] lis_modelKey = mJigaswTemplate.ModuleMapKey.Split(',');
        for (int i = 0; i < mLis_PlanModel.Count; i++)
        {
            if (lis_modelKey.Length > i)
            {
                mLis_PlanModel[i].gameObject.SetActive(true);
                // Dot i is lit while the grade exceeds i; with grade 2 and four modules, dots 0
                // and 1 are on, 2 and 3 off, and dot 4 hidden.
                if (mGarde > i)
                {
                    mLis_PlanModel[i].sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "dot_on");
                }
                else
                {
                    mLis_PlanModel[i].sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "dot_off");
                }
            }
            else
                mLis_PlanModel[i].gameObject.SetActive(false);
        }
        // A grade of -1 shows the locked mark and a tip on click; 0 shows the question mark; any
        // higher grade draws the finished module pictures. Both of the last two select the map on
        // click.
        switch (mGarde)
        {
            case -1:
                mIconParent.gameObject.SetActive(false);
                mQuestion.gameObject.SetActive(false);
                mNoGarde.gameObject.SetActive(true);
                mSelect.onClick.AddListener(LockMap);
                break;
            case 0:
                mIconParent.gameObject.SetActive(false);
                mQuestion.gameObject.SetActive(true);
                mNoGarde.gameObject.SetActive(false);
                mSelect.onClick.AddListener(SelectMap);
                break;
            default:
                mIconParent.gameObject.SetActive(true);
                mNoGarde.gameObject.SetActive(false);
                mQuestion.gameObject.SetActive(false);
                // All icons are hidden first, so pictures from a previously shown template do not
                // linger.
                for (int i = 0; i < mLis_IconModel.Count; i++)
                {
                    RawImage icon = mLis_IconModel[i];
                    icon.gameObject.SetActive(false);
                }
                for (int i = 0; i < mLis_IconModel.Count; i++)
                {
                    if (lis_modelKey.Length > i && mGarde > i)
                    {
                        JigaswModelueTemplate temp = JigaswModelueTemplate.Tem(lis_modelKey[i]);
                        // The slot is chosen by the module's Tier, not by the loop index, so Tier
                        // must be 0 to 4. Two modules with the same tier share one slot, and the
                        // later one wins.
                        RawImage icon = mLis_IconModel[temp.Tier];
                        icon.gameObject.SetActive(true);
                        icon.texture = Common_Locality.GetJigaswTexture(temp.WinTexture);
                        RectTransform rect = icon.GetComponent<RectTransform>();
                        string[] mapRectStr = temp.MapRect.Split(',');
                        rect.anchoredPosition = new Vector2(float.Parse(mapRectStr[0], CultureInfo.InvariantCulture), float.Parse(mapRectStr[1], CultureInfo.InvariantCulture));
                        // The third MapRect field sets both width and height, so icons are square;
                        // "10,20,64" gives position (10,20) and size 64x64.
                        rect.sizeDelta = new Vector2(float.Parse(mapRectStr[2], CultureInfo.InvariantCulture), float.Parse(mapRectStr[2], CultureInfo.InvariantCulture));
                    }
                }
                mSelect.onClick.AddListener(SelectMap);
                break;
        }
    }

    void SelectMap()
    {
        // An entry created without a callback ignores clicks.
        if (mCallback != null)
        {
            mCallback(mJigaswTemplate);
        }
    }

    void LockMap()
    {
        PopupTipsPanel.PopupTips(Common.GetString("@1058"));
    }


    /// <summary>
    /// Listeners come back on the next draw.
    /// </summary>
    public void CleaButtonEvent()
    {
        mSelect.onClick.RemoveAllListeners();
    }
}
