/*
 * Builds a vertical list of classify buttons, one per ClassifyTemplate entry, by cloning a
 * template object into a layout group. The back button opens MapClassPanel with FromType 2. On the
 * first visit, while the PlayerPrefs flag is still 0, a tutorial overlay fades in. The first
 * button is then lifted onto a highlight layer with a finger animation, and the flag is saved.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class GeneralClassifyPanel : EffectWidget
{

    private Animator fingerTween;

    //关卡回退
    private Button Btn_Back;

    private List<ClassifyBtn> mLis_ClassifyBtn = new List<ClassifyBtn>();
    private GameObject Model_Classify;
    private VerticalLayoutGroup vlg_Group;
    /// <summary>
    /// The order matters: InitUI finds the objects the later steps use, and InitNewPlayer's
    /// callback reads the first button built by InitTemp.
    /// </summary>
    protected override void SuperOnStart ()
    {
        base.SuperOnStart ();
        InitUI ();
        InitTemp ();
        InitEvent ();
        InitNewPlayer ();
    }

    private void InitUI ()
    {
        fingerTween = WJUtils.FindComponent<Animator> (gameObject, "fingerTween");
        Btn_Back = WJUtils.FindComponent<Button> (gameObject, "btn_back");
        Model_Classify = WJUtils.FindGameObjectByName (gameObject, "btn_classify");
        vlg_Group = WJUtils.FindComponent<VerticalLayoutGroup> (gameObject, "group");
    }

    private void InitTemp ()
    {
        List<ClassifyTemplate> mLis_ClassifyTemplate = ClassifyTemplate.Lis ();
        for (int i = 0; i < mLis_ClassifyTemplate.Count; i++) {
            // The clone is parented under the layout group so it is stacked, and activating it
            // makes it visible whatever the template's state.
            GameObject go = Instantiate (Model_Classify, vlg_Group.transform);
            ClassifyBtn mClassifyBtn = go.AddComponent<ClassifyBtn> ();
            go.gameObject.SetActive (true);

            mClassifyBtn.mClassifyTemplate = mLis_ClassifyTemplate [i];

            mLis_ClassifyBtn.Add (mClassifyBtn);
        }
    }

    private void InitEvent ()
    {
        Btn_Back.onClick.AddListener (OnClickBack);
    }

    private void InitNewPlayer ()
    {
        if (PlayerPrefs.GetInt ("GeneralClassifyPanel-NewPlayer", 0) == 0) {
            WJUtils.FindComponent<GraphicRaycaster> (gameObject, "Canvas").ignoreReversedGraphics = true;
            WJUtils.FindComponent<Canvas> (gameObject, "Canvas").gameObject.SetActive (true);
            CanvasGroup cg = WJUtils.FindComponent<CanvasGroup> (gameObject, "Canvas");
            // The overlay starts at alpha 0.1 and tweens to 1 over 0.1 seconds, then calls
            // ShowBtn.
            cg.alpha = 0.1f;
            DOTween.To (() => {
                return cg.alpha;
            }, (value) => {
                cg.alpha = value;
            }, 1, 0.1f).OnComplete (ShowBtn);
        }
    }

    private void ShowBtn ()
    {   
        // With the layout disabled, the remaining buttons keep their positions when the first one
        // is moved out of the group.
        vlg_Group.enabled = false;
        fingerTween.gameObject.SetActive (true);
        // This requires at least one template, since index 0 is read.
        GameObject pos = WJUtils.FindGameObjectByName (mLis_ClassifyBtn [0].gameObject, "pos");
        fingerTween.transform.parent = pos.transform;
        fingerTween.transform.localPosition = Vector2.zero;
        fingerTween.Play ("fingerclick");
        mLis_ClassifyBtn [0].transform.parent = WJUtils.FindComponent<RectTransform> (gameObject, "NewPlayerTer").transform;
        // The flag is set only after the tween completes, so the tutorial shows again if the panel
        // goes away sooner.
        PlayerPrefs.SetInt ("GeneralClassifyPanel-NewPlayer", 1);
        PlayerPrefs.Save ();
    }
    #region 点击

    private void OnClickBack ()
    {
        PanelManager.Create ("MapClassPanel", GameObject.Find ("Canvas"), (MapClassPanel panel) => {
            panel.FromType = 2;
        }, PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
    }

    #endregion
}
