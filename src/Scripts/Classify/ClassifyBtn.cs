/*
 * Shows one ClassifyTemplate as a button and handles its click. Start first runs InitUI, which
 * finds the parts on this object and hooks up the click handler, and then InitShow, which fills
 * those parts from mClassifyTemplate, so the template must be assigned before Start. A click on an
 * IsNull template only pops up a tip; any other template opens MapListPanel under the object named
 * Canvas and hands it the same template.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 分类按钮（GeneralClassifyPanel）：显示分类名称、图标、颜色、新标记；点击进入该分类的关卡列表，占位分类提示敬请期待
/// </summary>
public class ClassifyBtn : MonoBehaviour
{
    /// <summary>
    /// Read at Start and again on every click, so changing it later changes which template the
    /// opened panel gets but not what the button shows.
    /// </summary>
    public ClassifyTemplate mClassifyTemplate;      //分类模板

    private Button mSelect;                         //按钮
    private Image mBg;                              //分类颜色
    private Image mIcon;                            //分类图标
    private RectTransform mNew;                     //新分类标记
    private RectTransform mNull;                    //敬请期待

    void Start()
    {
        InitUI();
        InitShow();
    }

    private void InitUI()
    {
        mSelect = GetComponent<Button>();
        mBg = GetComponent<Image>();
        mIcon = WJUtils.FindComponent<Image>(gameObject, "icon");
        mNew = WJUtils.FindComponent<RectTransform>(gameObject, "new");
        mNull = WJUtils.FindComponent<RectTransform>(gameObject, "null");
        mSelect.onClick.AddListener(OnClickClassify);
    }

    private void InitShow()
    {
        name = mClassifyTemplate.key;
        Common.SetString(gameObject, "lb_name", mClassifyTemplate.ClassifyName);
        mIcon.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, mClassifyTemplate.IconName);
        mBg.color = new Color(mClassifyTemplate.R, mClassifyTemplate.G, mClassifyTemplate.B, mClassifyTemplate.A);
        mNew.gameObject.SetActive(mClassifyTemplate.IsNew);
        mNull.gameObject.SetActive(mClassifyTemplate.IsNull);
    }

    private void OnClickClassify()
    {
        if (mClassifyTemplate.IsNull)
        {
            PopupTipsPanel.PopupTips(Common.GetString("@1029"));
            return;
        }
        PanelManager.Create<MapListPanel>("MapListPanel", GameObject.Find("Canvas"), (MapListPanel panel) =>
        {
            panel.mClassifyTemplate = mClassifyTemplate;
        }, PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
    }
}
