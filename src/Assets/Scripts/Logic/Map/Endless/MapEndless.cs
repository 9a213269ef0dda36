using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class MapEndless : EffectWidget
{
    public MapTemplate mMapTemplate;

    private float AllLenght;
    private float DarwLength;
    private int EndGarde;  //0.defeated 1.star_1 2.star_2 3.star_3 4.perfect

    private float Grade_One; //第一星限定
    private float Grade_Two;
    private float Grade_Three;

    private bool isPlayVictoryResult;

    private bool IsInputDown;
    private int EndTweenIndex;   //正在动画的Index

    private UGUIEvent mInputEvent;      //输入事件

    private List<RectTransform> mLis_Star = new List<RectTransform>();
    private List<LineData> mLis_LineData = new List<LineData>();
    private List<RectTransform> mLis_SignPoint = new List<RectTransform>();

    private RawImage mMapIcon;
    private Button mBtn_Setting;

    private GuidePanel mGuidePanel;


    private Image mSp_bg_01;         //结算背景

    private RectTransform sp_remark01;   //激励语句背景
    private RectTransform sp_remark02;

    private Animator mAn_GameOveTween;      //GameOver动画

    private Text mlb_remark;

    private StarControl mStarControl;
    private RectTransform mTherrStar;

    private RectTransform mEffectParent;
    private RectTransform mGameingPanel;
    private RectTransform mDrawParent;
    private RectTransform mDrawLine;
    private RectTransform mResultPoint;

    private RectTransform mSignPoint;
    private RectTransform mSignParent;

    private RectTransform mHintLine;
    private RectTransform mHintLine_Common;
    private RectTransform mHintLine_One_Class;
    private RectTransform mHintLine_Tow_Class;
    private RectTransform mHintLine_Three_Class;

    class LineData
    {
        public RectTransform sDrawLinePoint;
        public RectTransform DrawLinePoint
        {
            get
            {
                return sDrawLinePoint;
            }
            set
            {
                sDrawLinePoint = value;
                SetNeeHideDrawLine(sDrawLinePoint);
            }
        }



        public RectTransform sImgLine;
        public RectTransform ImgLine
        {
            get
            {
                return sImgLine;
            }
            set
            {
                sImgLine = value;
                SetNeeHideDrawLine(sImgLine);
            }
        }


        public RectTransform StartSign;
        public RectTransform EndSign;
        public bool NeedPlayNow;
        public float RotAngle;                  //旋转角度
        public float InitAngle;                     //初始化旋转角度
        public float Length;                        //距离
        public float StartLength;               //起点线长位置
        public float EndLength;                 //终点线长位置

        private List<Graphic> NeedHideImage = new List<Graphic>();                      //背景上创建线的图片
        private List<Graphic> NeedHideDrawLine = new List<Graphic>();                       //画线之后可以隐藏的线条

        public void SetRotAngle(float rotangle)
        {
            RotAngle = rotangle;
            NeedPlayNow = RotAngle >= 0;
        }


        public void SetSingPoint(RectTransform start, RectTransform end)
        {
            StartSign = start;
            EndSign = end;
            Length = Vector3.Distance(StartSign.anchoredPosition, EndSign.anchoredPosition);
        }


        public void SetNeeHideImage(Transform tran)
        {
            Graphic tempImg = tran.GetComponent<Graphic>();
            if (tempImg != null)
                NeedHideImage.Add(tempImg);
        }

        public void HideAllMapLine()
        {
            for (int i = 0; i < NeedHideImage.Count; i++)
            {
                NeedHideImage[i].CrossFadeAlpha(0, 0.5f, true);
            }
        }


        private void SetNeeHideDrawLine(RectTransform rect)
        {
            Graphic tempImg = rect.GetComponent<Graphic>();
            if (tempImg != null)
                NeedHideDrawLine.Add(tempImg);
        }

        public void HideAllDrawLine()
        {
            for (int i = 0; i < NeedHideDrawLine.Count; i++)
            {
                NeedHideDrawLine[i].CrossFadeAlpha(0, 0.5f, true);
            }
        }


    }



    protected override void SuperOnStart()
    {
        base.SuperOnStart();

        InitUI();
        InitEvent();
        InitMapTemplate();

        InitOperationPath();
    }


    void Update()
    {
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.L))
        {
            PopupVictoryResult();
        }
#endif

        if (IsInputDown)
        {
            for (int i = 0; i < mLis_LineData.Count; i++)
            {
                mLis_LineData[i].DrawLinePoint.gameObject.SetActive(true);
                if (mLis_LineData[i].Length > mLis_LineData[i].ImgLine.sizeDelta.x || i == mLis_LineData.Count - 1)
                {
                    mLis_LineData[i].ImgLine.sizeDelta += new Vector2(Time.deltaTime * 340, 0);
                    if (mLis_LineData[i].ImgLine.sizeDelta.x >= mLis_LineData[i].Length && i != mLis_LineData.Count - 1)
                    {
                        mLis_LineData[i].ImgLine.sizeDelta = new Vector2(mLis_LineData[i].Length, mLis_LineData[i].ImgLine.sizeDelta.y);
                    }
                    break;
                }
            }

        }
    }

    IEnumerator DoSomething()
    {
        if (EndTweenIndex < mLis_LineData.Count)
        {
            if (mLis_LineData[EndTweenIndex].ImgLine.sizeDelta.x <= 0)
            {
                StopCoroutine("DoSomething");
                DrawEndGrade();
            }
            else {

                EndGamePlayTween(mLis_LineData[EndTweenIndex], () =>
                    {
                        EndTweenIndex++;
                        StartCoroutine(DoSomething());
                    }
                );

                for (int i = EndTweenIndex + 1; i < mLis_LineData.Count; i++)
                {
                    if (mLis_LineData[i].NeedPlayNow)
                    {
                        EndTweenIndex++;
                        EndGamePlayTween(mLis_LineData[i]);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        else
        {
            StopCoroutine("DoSomething");
            DrawEndGrade();
            yield return null;
        }
    }


    void EndGamePlayTween(LineData linedata, ED_Void callback = null)
    {
        //界面上画线线长当前位置  
        if (DarwLength >= Grade_One && DarwLength <= AllLenght + 5)
        {
            if (linedata.ImgLine.sizeDelta.x != 0)
            {
                DOTween.To(() => linedata.StartLength, (mLineTweenLength) =>
                   {
                       if (mLineTweenLength >= Grade_One && mLineTweenLength < Grade_Two)           //第一星
                       {
                           mStarControl.PopupStarCount(1);
                       }
                       else if (mLineTweenLength >= Grade_Two && mLineTweenLength < Grade_Three)    //第二星
                       {
                           mStarControl.PopupStarCount(2);
                       }
                       else if (mLineTweenLength >= Grade_Three && mLineTweenLength <= (AllLenght + 5))  //通过+-误差值获取第三星
                       {
                           mStarControl.PopupStarCount(3);
                       }
                       else if (mLineTweenLength > (AllLenght + 5))      //第四星
                       {
                           mStarControl.PopupStarCount(4);
                       }
                   }, linedata.StartLength + linedata.ImgLine.sizeDelta.x, Mathf.Abs((linedata.DrawLinePoint.localEulerAngles.z - linedata.RotAngle) / 300f)).SetEase(Ease.Linear).SetId(linedata.DrawLinePoint);
            }
        } 

        //播放画线的动画
        DOTween.To(() => linedata.DrawLinePoint.localEulerAngles.z, (a) =>
        {
            linedata.DrawLinePoint.localRotation = Quaternion.Euler(new Vector3(0, 0, a));
        }, linedata.RotAngle, Mathf.Abs((linedata.DrawLinePoint.localEulerAngles.z - linedata.RotAngle) / 300f)).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (callback != null)
            {
                callback();
            }
        }
            );
    }


    void InitUI()
    {
        mGameingPanel = gameObject.FindComponent<RectTransform>("GameingPanel");      //游戏状态UI面板
        mHintLine = gameObject.FindComponent<RectTransform>("HintLine");      //提示线

        mHintLine_Common = gameObject.FindComponent<RectTransform>("common");
        mHintLine_One_Class = gameObject.FindComponent<RectTransform>("one_class");
        mHintLine_Tow_Class = gameObject.FindComponent<RectTransform>("two_class");
        mHintLine_Three_Class = gameObject.FindComponent<RectTransform>("three_class");

        mSignPoint = gameObject.FindComponent<RectTransform>("SignPoint");      //线的拐弯点
        mSignParent = gameObject.FindComponent<RectTransform>("SignParent");      //地图的所有拐弯点

        mDrawParent = gameObject.FindComponent<RectTransform>("DrawParent");      //画线的Prefab的父节点
        mDrawLine = gameObject.FindComponent<RectTransform>("DrawLine");      //游戏中可操作划线UI
        mResultPoint = gameObject.FindComponent<RectTransform>("ResultPoint");      //游戏结算中操作的画线UI

        mMapIcon = gameObject.FindComponent<RawImage>("MapIcon");    //地图icon
        mBtn_Setting = gameObject.FindComponent<Button>("btn_setting");


        mSp_bg_01 = gameObject.FindComponent<Image>("sp_1");         //结算背景

        sp_remark01 = gameObject.FindComponent<RectTransform>("sp_remark01");   //激励语句背景
        sp_remark02 = gameObject.FindComponent<RectTransform>("sp_remark02");

        mAn_GameOveTween = gameObject.FindComponent<Animator>("GameOveTween");      //GameOver动画

        mlb_remark = gameObject.FindComponent<Text>("lb_remark");

        mStarControl = gameObject.FindComponent<StarControl>("StarControl");
        mTherrStar = gameObject.FindComponent<RectTransform>("TherrStar");

        mEffectParent = gameObject.FindComponent<RectTransform>("EffectParent");

    }


    void InitEvent()
    {
        mInputEvent = GetComponent<UGUIEvent>();
        mInputEvent.onPointerDown += OnTouchScreenBegin;

        UGUIAnimationEvent animate_GameOveTween = gameObject.FindComponent<UGUIAnimationEvent>("GameOveTween");
        animate_GameOveTween.SetCallBackEvent("PopupVictoryResult", PopupVictoryResult);
        animate_GameOveTween.SetCallBackEvent("PopupDefeatedResult", PopupDefeatedResult);
        animate_GameOveTween.SetCallBackEvent("DefeatedCloseSign", DefeatedCloseSign);
        animate_GameOveTween.SetCallBackEvent("AddDoubleHitScore", AddDoubleHitScore);

        mBtn_Setting.onClick.AddListener(OnClickSetting);
    }


    void InitMapTemplate()
    {

        if (mMapTemplate == null)
            return;
        //读取路径配置
        TextAsset textasset = Resources.Load("MapConfig/" + mMapTemplate.MapConfigName, typeof(TextAsset)) as TextAsset;
        if (textasset == null)
        {
            Debug.LogError("关卡配置错误");
            return;
        }
        string[] pointlist = textasset.text.Split('|');
        for (int i = 0; i < pointlist.Length; i++)
        {
            string[] point_xyz = pointlist[i].Split(',');
            float x = float.Parse(point_xyz[0], CultureInfo.InvariantCulture);
            float y = float.Parse(point_xyz[1], CultureInfo.InvariantCulture);
            float z = float.Parse(point_xyz[2], CultureInfo.InvariantCulture);

            Vector3 pos = new Vector3(x, y, z);
            RectTransform obj_Sign = Instantiate(mSignPoint);
            obj_Sign.transform.parent = mSignParent.transform;
            obj_Sign.transform.localPosition = pos;
            obj_Sign.transform.localScale = Vector3.one;
            obj_Sign.name = "pos_0" + i;
            obj_Sign.gameObject.SetActive(true);
            mLis_SignPoint.Add(obj_Sign);
        }
    }

    void InitOperationPath()
    {
        for (int i = 0; i < mLis_SignPoint.Count; i++)
        {
            LineData mLineData = new LineData();
            int SignIndex = i + 1 < mLis_SignPoint.Count ? i + 1 : 0;
            mLineData.SetSingPoint(mLis_SignPoint[i], mLis_SignPoint[SignIndex]);
            mLis_LineData.Add(mLineData);
        }

        for (int i = 0; i < mLis_LineData.Count; i++)
        {
            int StarSignIndex = i - 1 < 0 ? mLis_LineData.Count - 1 : i - 1;
            int EndSignIndex = i + 1 >= mLis_LineData.Count ? 0 : i + 1;

            float StarAngle = 0;
            float InitAngle = 0;

            if (i == 0)
            {
                StarAngle = GetAngle(mLis_LineData[i].StartSign.transform.position + Vector3.left, mLis_LineData[i].StartSign.transform.position, mLis_LineData[i].EndSign.transform.position);
            }
            else
            {
                StarAngle = GetAngle(mLis_LineData[StarSignIndex].StartSign.transform.position, mLis_LineData[i].StartSign.transform.position, mLis_LineData[i].EndSign.transform.position);
            }

            InitAngle = GetAngle(mLis_LineData[i].StartSign.transform.position + Vector3.left, mLis_LineData[i].StartSign.transform.position, mLis_LineData[i].EndSign.transform.position);

            mLis_LineData[i].InitAngle = InitAngle;
            mLis_LineData[i].SetRotAngle(StarAngle);

            mLis_LineData[i].StartLength = AllLenght;
            AllLenght += mLis_LineData[i].Length;

            mLis_LineData[i].EndLength = EndSignIndex == 0 ? AllLenght + 5 : AllLenght;    //最后拐弯点多5
        }

        Grade_One = AllLenght * mMapTemplate.LineOne;
        Grade_Two = AllLenght * mMapTemplate.LineTwo;
        Grade_Three = AllLenght * mMapTemplate.LineThree;

        //绘制游戏中提示线
        float nowCurrentLenght = 0;
        Transform lastTopLine = transform;
        for (int i = 0; i < mLis_LineData.Count; i++)
        {
            RectTransform hintLineParent = Instantiate(mHintLine);
            hintLineParent.transform.parent = mSignParent.transform;        //添加到路线的分拐点父节点之下

            hintLineParent.transform.localScale = Vector3.one;
            hintLineParent.transform.position = mLis_LineData[i].StartSign.transform.position;
            hintLineParent.transform.rotation = Quaternion.Euler(new Vector3(0, 0, mLis_LineData[i].InitAngle));

            hintLineParent.name = "HintLine_" + i;
            hintLineParent.gameObject.SetActive(true);

            mLis_LineData[i].SetNeeHideImage(hintLineParent);


            RectTransform hintLine = hintLineParent.gameObject.FindComponent<RectTransform>("basics");
            hintLine.transform.localScale = Vector3.one;
            hintLine.anchoredPosition = Vector2.zero;
            hintLine.sizeDelta = new Vector2(mLis_LineData[i].Length, hintLineParent.sizeDelta.y);
            hintLine.gameObject.SetActive(true);     //由于原始坐标改变设置UI的RectTransform都变化了需要重新设置
            //定义类型
            if ((nowCurrentLenght + mLis_LineData[i].Length) < Grade_One)
            {
                RectTransform hintLine_Common = Instantiate(mHintLine_Common, hintLine.transform);
                hintLine_Common.transform.localScale = Vector3.one;
                hintLine_Common.anchoredPosition = Vector2.zero;
                hintLine_Common.sizeDelta = new Vector2(mLis_LineData[i].Length, hintLine.sizeDelta.y);
                hintLine_Common.gameObject.SetActive(true);

                mLis_LineData[i].SetNeeHideImage(hintLine_Common);
            }
            else
            {
                if (Grade_One >= nowCurrentLenght && Grade_One <= (nowCurrentLenght + mLis_LineData[i].Length))
                {
                    float lenght = Grade_One - nowCurrentLenght;
                    if (lenght > 0)
                    {
                        RectTransform hintLine_Common = Instantiate(mHintLine_Common, hintLine.transform);
                        hintLine_Common.transform.localScale = Vector3.one;
                        hintLine_Common.anchoredPosition = Vector2.zero;
                        hintLine_Common.sizeDelta = new Vector2(lenght, hintLine.sizeDelta.y);

                        hintLine_Common.gameObject.SetActive(true);

                        mLis_LineData[i].SetNeeHideImage(hintLine_Common);
                    }

                    float lenght_one = Grade_Two - Grade_One;
                    if (lenght_one > (nowCurrentLenght + mLis_LineData[i].Length - Grade_One))
                        lenght_one = (nowCurrentLenght + mLis_LineData[i].Length - Grade_One);
                    RectTransform hintLine_One_Class = Instantiate(mHintLine_One_Class, hintLine.transform);
                    hintLine_One_Class.transform.localScale = Vector3.one;
                    hintLine_One_Class.anchoredPosition = Vector2.zero + new Vector2(lenght, 0);
                    hintLine_One_Class.sizeDelta = new Vector2(lenght_one, hintLine.sizeDelta.y);

                    hintLine_One_Class.gameObject.SetActive(true);

                    mLis_LineData[i].SetNeeHideImage(hintLine_One_Class);
                }

                if (Grade_Two >= nowCurrentLenght && Grade_Two <= (nowCurrentLenght + mLis_LineData[i].Length))
                {
                    float lenght = (Grade_Two - nowCurrentLenght);
                    if (lenght > 0 && Grade_One < nowCurrentLenght)
                    {
                        RectTransform hintLine_One_Class = Instantiate(mHintLine_One_Class, hintLine.transform);
                        hintLine_One_Class.transform.localScale = Vector3.one;
                        hintLine_One_Class.anchoredPosition = Vector2.zero;
                        hintLine_One_Class.sizeDelta = new Vector2(lenght, hintLine.sizeDelta.y);

                        hintLine_One_Class.gameObject.SetActive(true);

                        mLis_LineData[i].SetNeeHideImage(hintLine_One_Class);
                    }

                    float lenght_tow = Grade_Three - Grade_Two;

                    if (lenght_tow > (nowCurrentLenght + mLis_LineData[i].Length - Grade_Two))
                        lenght_tow = (nowCurrentLenght + mLis_LineData[i].Length - Grade_Two);

                    RectTransform hintLine_Tow_Class = Instantiate(mHintLine_Tow_Class, hintLine.transform);
                    hintLine_Tow_Class.transform.localScale = Vector3.one;
                    hintLine_Tow_Class.anchoredPosition = Vector2.zero + new Vector2(lenght, 0);
                    hintLine_Tow_Class.sizeDelta = new Vector2(lenght_tow, hintLine.sizeDelta.y);

                    hintLine_Tow_Class.gameObject.SetActive(true);

                    mLis_LineData[i].SetNeeHideImage(hintLine_Tow_Class);
                }

                if (Grade_Three >= nowCurrentLenght && Grade_Three <= (nowCurrentLenght + mLis_LineData[i].Length))
                {
                    float lenght = (Grade_Three - nowCurrentLenght);
                    if (lenght > 0 && Grade_Two < nowCurrentLenght)
                    {
                        RectTransform hintLine_Tow_Class = Instantiate(mHintLine_Tow_Class, hintLine.transform);
                        hintLine_Tow_Class.transform.localScale = Vector3.one;
                        hintLine_Tow_Class.anchoredPosition = Vector2.zero;
                        hintLine_Tow_Class.sizeDelta = new Vector2(lenght, hintLine.sizeDelta.y);

                        hintLine_Tow_Class.gameObject.SetActive(true);

                        mLis_LineData[i].SetNeeHideImage(hintLine_Tow_Class);
                    }

                    float lenght_three = AllLenght - Grade_Three;

                    if (lenght_three > (nowCurrentLenght + mLis_LineData[i].Length - Grade_Three))
                        lenght_three = (nowCurrentLenght + mLis_LineData[i].Length - Grade_Three);

                    RectTransform hintLine_Three_Class = Instantiate(mHintLine_Three_Class, hintLine.transform);
                    hintLine_Three_Class.transform.localScale = Vector3.one;
                    hintLine_Three_Class.anchoredPosition = Vector2.zero + new Vector2(lenght, 0);
                    hintLine_Three_Class.sizeDelta = new Vector2(lenght_three, hintLine.sizeDelta.y);

                    hintLine_Three_Class.gameObject.SetActive(true);

                    mLis_LineData[i].SetNeeHideImage(hintLine_Three_Class);
                }


                //当前线长跨越到一个类型加载一个类型的线条
                if (nowCurrentLenght >= Grade_One && (nowCurrentLenght + mLis_LineData[i].Length) <= Grade_Two)
                {
                    RectTransform hintLine_One_Class = Instantiate(mHintLine_One_Class, hintLine.transform);
                    hintLine_One_Class.transform.localScale = Vector3.one;
                    hintLine_One_Class.anchoredPosition = Vector2.zero;
                    hintLine_One_Class.sizeDelta = new Vector2(mLis_LineData[i].Length, hintLine.sizeDelta.y);

                    hintLine_One_Class.gameObject.SetActive(true);

                    mLis_LineData[i].SetNeeHideImage(hintLine_One_Class);
                }

                //当前线长跨越到一个类型加载一个类型的线条
                if (nowCurrentLenght >= Grade_Two && (nowCurrentLenght + mLis_LineData[i].Length) <= Grade_Three)
                {
                    RectTransform hintLine_Tow_Class = Instantiate(mHintLine_Tow_Class, hintLine.transform);
                    hintLine_Tow_Class.transform.localScale = Vector3.one;
                    hintLine_Tow_Class.anchoredPosition = Vector2.zero;
                    hintLine_Tow_Class.sizeDelta = new Vector2(mLis_LineData[i].Length, hintLine.sizeDelta.y);

                    hintLine_Tow_Class.gameObject.SetActive(true);

                    mLis_LineData[i].SetNeeHideImage(hintLine_Tow_Class);
                }

                if (nowCurrentLenght >= Grade_Three)
                {
                    RectTransform hintLine_Three_Class = Instantiate(mHintLine_Three_Class, hintLine.transform);
                    hintLine_Three_Class.transform.localScale = Vector3.one;
                    hintLine_Three_Class.anchoredPosition = Vector2.zero;
                    hintLine_Three_Class.sizeDelta = new Vector2(mLis_LineData[i].Length, hintLine.sizeDelta.y);

                    hintLine_Three_Class.gameObject.SetActive(true);

                    mLis_LineData[i].SetNeeHideImage(hintLine_Three_Class);
                }
            }

            nowCurrentLenght += mLis_LineData[i].Length;

            //绘制游戏中的画线
            RectTransform mDrawLineTran = Instantiate(mDrawLine, lastTopLine);

            if (i == 0)
            {
                mDrawLineTran.transform.position = mLis_LineData[i].StartSign.transform.position;    //直接放在起点位置
                mDrawLineTran.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
            }
            else
            {
                mDrawLineTran.anchoredPosition3D = Vector3.zero;
                mDrawLineTran.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }

            mDrawLineTran.transform.localScale = Vector3.one;
            mDrawLineTran.name = i.ToString();
            mDrawLineTran.gameObject.SetActive(false);

            RectTransform img_Line = mDrawLineTran.gameObject.FindComponent<RectTransform>("line");
            img_Line.sizeDelta = new Vector2(0, img_Line.sizeDelta.y);
            lastTopLine = img_Line.transform;

            mLis_LineData[i].DrawLinePoint = mDrawLineTran;
            mLis_LineData[i].ImgLine = img_Line;
        }
    }

    void InitPlaySound()
    {
        Common.PlaySoundEffect("SFX:start");
    }

    /// <summary>
    /// 触屏点击开始(开始游戏)
    /// </summary>
    void OnTouchScreenBegin(PointerEventData t)
    {
        if (mGuidePanel != null)
        {
            PanelManager.ClosePanel(mGuidePanel, PanelManager.CloseType.MoveOutAndDestroy, 0.3f, Ease.InOutSine);
        }

        IsInputDown = true;
        mBtn_Setting.interactable = false;

        mInputEvent.onPointerDown -= OnTouchScreenBegin;
        mInputEvent.onPointerUp += OnTouchScreenEnd;

        Common.PlaySoundEffect("SFX:extend");
    }

    /// <summary>
    /// 触屏点击结束(结束游戏)
    /// </summary>
    void OnTouchScreenEnd(PointerEventData t)
    {
        Common.StopSoundEffect("SFX:extend");

        mInputEvent.onPointerDown -= OnTouchScreenBegin;
        mInputEvent.onPointerUp -= OnTouchScreenEnd;
        IsInputDown = false;
        EndTweenIndex = 0;
        for (int i = 0; i < mLis_LineData.Count; i++)
        {
            DarwLength += mLis_LineData[i].ImgLine.sizeDelta.x;
        }
        mStarControl.gameObject.SetActive(DarwLength >= Grade_One && DarwLength <= (AllLenght + 5));  //第一星没有获得不显示星星

        StartCoroutine(DoSomething());
    }

    /// <summary>
    /// 设置按钮：返回地图选择界面
    /// </summary>
    void OnClickSetting()
    {

        OnClickBack();
    }

    /// <summary>
    /// 打开引导页
    /// </summary>
    void OnClickGuide()
    {
        mGuidePanel = PanelManager.Create<GuidePanel>("GuidePanel", GameObject.Find("Canvas"), render =>
        {
            render.mMapTemplate = MapTemplate.Tem("1001");
        }
        , PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
    }

    /// <summary>
    /// 结束无尽模式并返回地图选择界面
    /// </summary>
    void OnClickBack()
    {

        EndlessScorePanel.OverEndlessGame(true);
        PanelManager.Create<MapClassPanel>("MapClassPanel", GameObject.Find("Canvas"), render =>
        {
            render.FromType = 3;     //进入无尽地图
        }
            , PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
    }


    /// <summary>
    /// 绘制游戏结算
    /// </summary>
    void DrawEndGrade()
    {
        if (DarwLength < Grade_One || DarwLength > (AllLenght + 5))  //第一星没有获得不显示星星
        {
            EndGarde = 0;

            mMapIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconZero);
        }
        else if (DarwLength >= Grade_One && DarwLength < Grade_Two)
        {
            EndGarde = 1;
            mMapIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconOne);
        }
        else if (DarwLength >= Grade_Two && DarwLength < Grade_Three)
        {
            EndGarde = 2;
            mMapIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconTwo);
        }
        else if (DarwLength < (AllLenght - 5) && DarwLength >= Grade_Three)
        {
            EndGarde = 3;
            mMapIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconThree);

            mTherrStar.gameObject.SetActive(true);

            GameObject m_Particle_ScreenEffect = WJUtils.InstantiatePrefab("Particles/StageFirework/StageFirework", mEffectParent.gameObject);
            ParticleSystem mParticle_ScreenSplash01 = m_Particle_ScreenEffect.GetComponent<ParticleSystem>();
            mParticle_ScreenSplash01.Play();
        }
        else if (DarwLength < (AllLenght + 5) && DarwLength >= (AllLenght - 5))
        {
            EndGarde = 4;
            mMapIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconThree);
            mTherrStar.gameObject.SetActive(true);

            GameObject m_Particle_ScreenEffect = WJUtils.InstantiatePrefab("Particles/StageFirework/StageFirework", mEffectParent.gameObject);
            ParticleSystem mParticle_ScreenSplash01 = m_Particle_ScreenEffect.GetComponent<ParticleSystem>();
            mParticle_ScreenSplash01.Play();

        }

        sp_remark01.gameObject.SetActive(EndGarde == 0);
        sp_remark02.gameObject.SetActive(EndGarde > 0);

        if (EndGarde > 0)
        {
            Common.PlaySoundEffect("SFX:win");
        }
        else
        {
            Common.PlaySoundEffect("SFX:lose");
        }

        mMapIcon.canvasRenderer.SetAlpha(0);
        mMapIcon.gameObject.SetActive(true);

        for (int i = 0; i < mLis_LineData.Count; i++)
        {
            mLis_LineData[i].HideAllDrawLine();
            mLis_LineData[i].HideAllMapLine();
        }

        DOTween.To(() =>
        {
            return mMapIcon.canvasRenderer.GetAlpha();
        }, a =>
        {
            mMapIcon.canvasRenderer.SetAlpha(a);
        }, 1, 0.5f).OnComplete(() =>
        {
            //播放结算动画
            PopupRemark(EndGarde);
            Settlement(EndGarde);
        });

    }

    /// <summary>
    /// 激励语句
    /// </summary>
    void PopupRemark(int garde)
    {
        mlb_remark.text = "+" + EndlessScorePanel.AddEndlessScore(EndGarde).ToString();
    }

    /// <summary>
    /// 结算
    /// </summary>
    void Settlement(int garde)
    {
        mAn_GameOveTween.gameObject.SetActive(true);
        gameObject.FindComponent<Image>("sp_perfect").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.GetString("@1046"));
        gameObject.FindComponent<Image>("sp_victory").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.GetString("@1045"));
        gameObject.FindComponent<Image>("sp_defeated").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.GetString("@1044"));

        if (garde > 0)
        {
            if (garde == 4)//---显示完美通关
            {
                mAn_GameOveTween.Play("perfect");
            }
            else//---显示恭喜通过
            {
                mAn_GameOveTween.Play("victory");
            }
        }
        else//---显示挑战失败
        {
            mAn_GameOveTween.Play("defeated");
        }
    }


    /// <summary>
    /// 显示失败结算
    /// </summary>
    void PopupDefeatedResult()
    {
        RectTransform Setting = (RectTransform)mBtn_Setting.transform;
        DOTween.To(() =>
        {
            return Setting.anchoredPosition.y;
        }, a =>
        {
            Setting.anchoredPosition = new Vector2(Setting.anchoredPosition.x, a);   
        }, 300, 0.3f).SetId(Setting);


        if (!EndlessScorePanel.IsPopupContinue && EndlessScorePanel.UltimatelyPassLevel >= 1 && WJUtils.IsGetFreeRewardVideoReady() && !GameArchives.IsAuditPackage())
        {
            PanelManager.Create<GameContinue>("GameContinue", GameObject.Find("Canvas"), render =>
            {
                render.mMapTemplate = mMapTemplate;
                render.Event_Continue += () =>
                {
                    EndlessScorePanel.IsPopupContinue = true;
                    Invoke("OnClickContinue", 0.5f);
                };
            }
            , PanelManager.CloseType.FadeIn, 0.3f, Ease.InOutSine);
            EndlessScorePanel.OverEndlessGame(false);
        }
        else      //------------弹出最终结算结果界面
        {
            PanelManager.Create<GameResultE>("GameResultE", GameObject.Find("Canvas"), render =>
            {
                render.sUltimatelyScore = EndlessScorePanel.EndlessScore;
                render.sUltimatelyPassLevel = EndlessScorePanel.UltimatelyPassLevel;

                EndlessScorePanel.OverEndlessGame(true);

                render.mMapTemplate = mMapTemplate;
            }
            , PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
        }

    }

    /// <summary>
    /// 结束游戏后选择继续挑战
    /// </summary>
    void OnClickContinue()
    {
        PanelManager.Create<MapEndless>("MapEndless", GameObject.Find("Canvas"), render =>
        {
            render.mMapTemplate = mMapTemplate;
        }
            , PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
    }


    /// <summary>
    /// 此关通关获取翻倍结算分数
    /// </summary>
    void PopupVictoryResult()
    {
        if (!isPlayVictoryResult)
        {
            VictoryResult();
        }
    }


    void AddDoubleHitScore()
    {
        isPlayVictoryResult = EndlessScorePanel.AddEndlessDoubleScore(VictoryResult);
    }

    void VictoryResult()
    {
        EndlessScorePanel.UltimatelyPassLevel++;

        PanelManager.Create<MapEndless>("MapEndless", GameObject.Find("Canvas"), render =>
        {
            render.mMapTemplate = GameArchives.GetMapEndlessTemp(EndlessScorePanel.UltimatelyPassLevel);
            render.gameObject.name = render.mMapTemplate.MapConfigName;
        }
            , PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
    }

    /// <summary>
    /// 结算失败后关闭一些信息
    /// </summary>
    void DefeatedCloseSign()
    {
        mSignParent.gameObject.SetActive(false);
        mMapIcon.gameObject.SetActive(false);
        mTherrStar.gameObject.SetActive(false);
        mStarControl.gameObject.SetActive(false);
    }


    /// <summary>
    /// 求夹角公式，
    /// </summary>
    public float GetAngle(Vector3 a, Vector3 b, Vector3 c)
    {

        Vector3 ab = b - a;
        Vector3 bc = c - b;
        Debug.DrawLine(b, b + ab.normalized * 5, Color.green);
        Debug.DrawLine(b, b + bc.normalized * 5, Color.red);

        Vector3 dir = GetVerticalDir(b, a);
        float dot = Vector3.Dot(dir, bc);

        float angle = Vector3.Angle(ab, bc);

        if (dot > 0)
            angle = -angle;


        return angle;
    }


    public static Vector3 GetVerticalDir(Vector3 a, Vector3 b)
    {
        Vector3 dir = a - b;
        Vector3 vDir = Quaternion.Euler(0, 0, -90) * dir.normalized;
        return vDir;
    }
}
