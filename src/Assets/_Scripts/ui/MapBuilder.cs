/*
 * Runs one classic-mode level. It reads a closed path of turn points from a text asset. While the
 * player holds the screen, it grows a chain of straight draw lines. On release it folds each line
 * onto its turn and grades the total drawn length against fractions of the path's perimeter.
 * SuperOnStart must call InitUI, InitEvent, InitMapTemplate and InitOperationPath in that order,
 * because each step uses objects or lists the step before it filled. Update, the DoSomething
 * coroutine and DrawEndGrade share mLis_LineData, DarwLength and the grade thresholds. The result
 * is saved through GameArchives, and the GameOveTween animator's events then open the next level,
 * replay this one or hide the board.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

/// <summary>
/// 经典模式关卡: 按住画线, 松开结算(0失败 1-3星 4完美), 胜利进入下一关, 失败重玩本关
/// </summary>
public class MapBuilder : EffectWidget
{
    public ClassifyTemplate mClassifyTemplate;      //地图分类模板表
    /// <summary>
    /// Must be set before SuperOnStart runs, because InitMapTemplate reads its MapConfigName and
    /// InitOperationPath reads its LineOne, LineTwo and LineThree fractions.
    /// </summary>
    public MapTemplate mMapTemplate;                //当前关卡

    /// <summary>
    /// Growth rate of the held line in units per second, scaled by Time.deltaTime in Update; at
    /// 340, an edge of length 170 fills in half a second.
    /// </summary>
    private float Speed = 340;

    /// <summary>
    /// Perimeter of the closed path, summed in InitOperationPath; every threshold and the ±5
    /// tolerance for a perfect result are measured against it.
    /// </summary>
    private float AllLenght;
    /// <summary>
    /// Total drawn width, summed once in OnTouchScreenEnd; it starts at zero and is never reset,
    /// since one MapBuilder accepts only one press.
    /// </summary>
    private float DarwLength;
    private int EndGarde;  //0.defeated 1.star_1 2.star_2 3.star_3 4.perfect

    /// <summary>
    /// Absolute lengths rather than fractions: AllLenght times the template's LineOne, LineTwo and
    /// LineThree, e.g. a perimeter of 1000 with LineOne 0.5 gives 500.
    /// </summary>
    private float Grade_One; //第一星限定
    private float Grade_Two;
    private float Grade_Three;

    /// <summary>
    /// Makes PopupVictoryResult open the next level only once, even if its animation event fires
    /// again.
    /// </summary>
    private bool isPlayVictoryResult;

    /// <summary>
    /// True only between pointer down and pointer up; Update grows lines only while it is set.
    /// </summary>
    private bool IsInputDown;
    /// <summary>
    /// DoSomething also advances it past the edges it folds together with the current one.
    /// </summary>
    private int EndTweenIndex;   //正在动画的Index

    private UGUIEvent mInputEvent;      //输入事件

    /// <summary>
    /// One entry per path edge, in the order of the config points, with the last edge closing back
    /// to the first point.
    /// </summary>
    private List<LineData> mLis_LineData = new List<LineData>();
    private List<RectTransform> mLis_SignPoint = new List<RectTransform>();

    private RawImage mMapIcon;
    private Button mBtn_Setting;

    private GuidePanel mGuidePanel;

    private RectTransform sp_remark01;   //激励语句背景
    private RectTransform sp_remark02;

    private Animator mAn_GameOveTween;      //GameOver动画

    private Text mlb_remark;

    private StarControl mStarControl;
    private RectTransform mTherrStar;

    private RectTransform mEffectParent;
    private RectTransform mDrawParent;
    private RectTransform mDrawLine;

    private RectTransform mSignPoint;
    private RectTransform mSignParent;

    private RectTransform mHintLine;
    private RectTransform mHintLine_Common;
    private RectTransform mHintLine_One_Class;
    private RectTransform mHintLine_Tow_Class;
    private RectTransform mHintLine_Three_Class;

    /// <summary>
    /// Per-edge state: its two turn points and length, turn and heading angles, distance along the
    /// path where it starts, its draw line, and the graphics to fade out at the end.
    /// </summary>
    class LineData
    {
        /// <summary>
        /// Assigning through the DrawLinePoint or ImgLine property also registers the Graphic for
        /// HideAllDrawLine; writing these public backing fields directly skips that registration.
        /// </summary>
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
        public float InitAngle;                 //初始化旋转角度
        public float Length;                    //距离
        public float StartLength;               //起点线长位置

        private List<Graphic> NeedHideImage = new List<Graphic>();          //背景上创建线的图片
        private List<Graphic> NeedHideDrawLine = new List<Graphic>();       //画线之后可以隐藏的线条

        /// <summary>
        /// A negative angle is a clockwise turn (see GetAngle); only non-negative turns are flagged
        /// to fold at the same time as the edge before them in DoSomething.
        /// </summary>
        public void SetRotAngle(float rotangle)
        {
            RotAngle = rotangle;
            NeedPlayNow = RotAngle >= 0;
        }

        /// <summary>
        /// Length uses anchoredPosition, so it is in the parent's UI units, while the angle code in
        /// InitOperationPath uses world positions.
        /// </summary>
        public void SetSingPoint(RectTransform start, RectTransform end)
        {
            StartSign = start;
            EndSign = end;
            Length = Vector3.Distance(StartSign.anchoredPosition, EndSign.anchoredPosition);
        }

        /// <summary>
        /// Only transforms that carry a Graphic are recorded; others are ignored.
        /// </summary>
        public void SetNeeHideImage(Transform tran)
        {
            Graphic tempImg = tran.GetComponent<Graphic>();
            if (tempImg != null)
                NeedHideImage.Add(tempImg);
        }

        /// <summary>
        /// Fades each recorded hint graphic to transparent over half a second, ignoring
        /// Time.timeScale; the objects stay active.
        /// </summary>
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


    /// <summary>
    /// The order matters: InitEvent needs the button InitUI found, and InitOperationPath needs the
    /// sign points InitMapTemplate creates.
    /// </summary>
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
        // Each frame walks the edges from the first and grows only the first one not yet full,
        // switching on every draw line up to it. A full edge is clamped to its Length so the next
        // frame moves on; the last edge is never clamped, so it can grow past the path, which is
        // how an overshoot happens.
        if (IsInputDown)
        {
            for (int i = 0; i < mLis_LineData.Count; i++)
            {
                mLis_LineData[i].DrawLinePoint.gameObject.SetActive(true);
                if (mLis_LineData[i].Length > mLis_LineData[i].ImgLine.sizeDelta.x || i == mLis_LineData.Count - 1)
                {
                    // At 60 fps one frame adds about 5.7 units of width.
                    mLis_LineData[i].ImgLine.sizeDelta += new Vector2(Time.deltaTime * Speed, 0);
                    if (mLis_LineData[i].ImgLine.sizeDelta.x >= mLis_LineData[i].Length && i != mLis_LineData.Count - 1)
                    {
                        mLis_LineData[i].ImgLine.sizeDelta = new Vector2(mLis_LineData[i].Length, mLis_LineData[i].ImgLine.sizeDelta.y);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Folds the edges in turn. The current edge's rotation tween calls back to advance the index
    /// and restart this coroutine, and directly following edges with NeedPlayNow fold alongside it.
    /// Grading starts when an edge with no width is reached or the index runs past the last edge.
    /// </summary>
    IEnumerator DoSomething()
    {
        if (EndTweenIndex < mLis_LineData.Count)
        {
            // A zero width means the press ended before this edge, so nothing from here on needs
            // folding.
            if (mLis_LineData[EndTweenIndex].ImgLine.sizeDelta.x <= 0)
            {
                StopCoroutine("DoSomething");
                DrawEndGrade();
            }
            else
            {
                EndGamePlayTween(mLis_LineData[EndTweenIndex], () =>
                    {
                        EndTweenIndex++;
                        StartCoroutine(DoSomething());
                    }
                );

                // With turns -90, 45, 30, -60 and the index at 0, edges 1 and 2 fold together with
                // edge 0 and the index ends at 2. The callback then moves it to 3, so the next
                // round folds edge 3 alone.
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


    /// <summary>
    /// Rotates one edge from its current local z angle to RotAngle at 300 degrees per second, e.g.
    /// 0 to -90 takes 0.3 s, then runs callback. When the total length passes, it also counts a
    /// value from the edge's StartLength up to StartLength plus its width in the same time, and
    /// pops the star count for the band that value is in.
    /// </summary>
    void EndGamePlayTween(LineData linedata, ED_Void callback = null)
    {
        //界面上画线线长当前位置
        if (DarwLength >= Grade_One && DarwLength <= AllLenght + 5)
        {
            // An undrawn edge adds no length, so no stars are counted for it.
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
        });
    }


    /// <summary>
    /// Each lookup searches every descendant by name, inactive ones included; a name that is not
    /// found leaves its field null.
    /// </summary>
    void InitUI()
    {
        mHintLine = gameObject.FindComponent<RectTransform>("HintLine");      //提示线

        mHintLine_Common = gameObject.FindComponent<RectTransform>("common");
        mHintLine_One_Class = gameObject.FindComponent<RectTransform>("one_class");
        mHintLine_Tow_Class = gameObject.FindComponent<RectTransform>("two_class");
        mHintLine_Three_Class = gameObject.FindComponent<RectTransform>("three_class");

        mSignPoint = gameObject.FindComponent<RectTransform>("SignPoint");      //线的拐弯点
        mSignParent = gameObject.FindComponent<RectTransform>("SignParent");      //地图的所有拐弯点

        mDrawParent = gameObject.FindComponent<RectTransform>("DrawParent");      //画线的Prefab的父节点
        mDrawLine = gameObject.FindComponent<RectTransform>("DrawLine");      //游戏中可操作划线UI

        mMapIcon = gameObject.FindComponent<RawImage>("MapIcon");    //地图icon
        mBtn_Setting = gameObject.FindComponent<Button>("btn_setting");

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
        // Only the pointer-down handler is attached here; the pointer-up handler is added on the
        // first press.
        mInputEvent = GetComponent<UGUIEvent>();
        mInputEvent.onPointerDown += OnTouchScreenBegin;

        UGUIAnimationEvent animate_GameOveTween = gameObject.FindComponent<UGUIAnimationEvent>("GameOveTween");
        // These three names are the keys under which UGUIAnimationEvent calls back from the
        // GameOveTween animation.
        animate_GameOveTween.SetCallBackEvent("PopupVictoryResult", PopupVictoryResult);
        animate_GameOveTween.SetCallBackEvent("PopupDefeatedResult", PopupDefeatedResult);
        animate_GameOveTween.SetCallBackEvent("DefeatedCloseSign", DefeatedCloseSign);

        mBtn_Setting.onClick.AddListener(OnClickSetting);
    }


    /// <summary>
    /// The config text holds points separated by '|', each written as 'x,y,z'. Parsing uses the
    /// invariant culture, so '.' is the decimal mark on any device locale. A malformed or empty
    /// entry throws, while a missing file only logs and leaves no points, and so no edges.
    /// </summary>
    void InitMapTemplate()
    {
        //读取路径配置
        TextAsset textasset = Resources.Load("MapConfig/" + mMapTemplate.MapConfigName, typeof(TextAsset)) as TextAsset;
        if (textasset == null)
        {
            Debug.LogError("关卡配置错误=" + mMapTemplate.MapConfigName);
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
            // Each point is a copy of the hidden SignPoint template, named pos_0 plus its index
            // (e.g. pos_07, pos_012), and kept in file order.
            RectTransform obj_Sign = Instantiate(mSignPoint);
            // Setting parent keeps the world position, so localPosition and localScale are set
            // after it.
            obj_Sign.transform.parent = mSignParent.transform;
            obj_Sign.transform.localPosition = pos;
            obj_Sign.transform.localScale = Vector3.one;
            obj_Sign.name = "pos_0" + i;
            obj_Sign.gameObject.SetActive(true);
            mLis_SignPoint.Add(obj_Sign);
        }
    }

    /// <summary>
    /// Three passes: build the closed list of edges, then compute angles and running lengths, then
    /// build each edge's hint strip and its link in the draw-line chain.
    /// </summary>
    void InitOperationPath()
    {
        for (int i = 0; i < mLis_SignPoint.Count; i++)
        {
            LineData mLineData = new LineData();
            // The last point pairs with the first, so n points give n edges in a loop; e.g. 4
            // points give edges 0-1, 1-2, 2-3 and 3-0.
            int SignIndex = i + 1 < mLis_SignPoint.Count ? i + 1 : 0;
            mLineData.SetSingPoint(mLis_SignPoint[i], mLis_SignPoint[SignIndex]);
            mLis_LineData.Add(mLineData);
        }

        for (int i = 0; i < mLis_LineData.Count; i++)
        {
            int StarSignIndex = i - 1 < 0 ? mLis_LineData.Count - 1 : i - 1;

            float StarAngle = 0;
            float InitAngle = 0;

            // The first edge has no previous edge, so its turn is measured from a point one unit
            // left of its start, i.e. from +x, making its turn equal to its heading.
            if (i == 0)
            {
                StarAngle = GetAngle(mLis_LineData[i].StartSign.transform.position + Vector3.left, mLis_LineData[i].StartSign.transform.position, mLis_LineData[i].EndSign.transform.position);
            }
            else
            {
                StarAngle = GetAngle(mLis_LineData[StarSignIndex].StartSign.transform.position, mLis_LineData[i].StartSign.transform.position, mLis_LineData[i].EndSign.transform.position);
            }

            // InitAngle is the edge's heading from +x, counter-clockwise positive, and rotates the
            // hint strip; RotAngle is the turn from the previous edge and is what the nested draw
            // line folds by.
            InitAngle = GetAngle(mLis_LineData[i].StartSign.transform.position + Vector3.left, mLis_LineData[i].StartSign.transform.position, mLis_LineData[i].EndSign.transform.position);

            mLis_LineData[i].InitAngle = InitAngle;
            mLis_LineData[i].SetRotAngle(StarAngle);

            // StartLength is the distance along the path where the edge begins; e.g. lengths 300,
            // 400 and 300 give starts 0, 300 and 700 and a perimeter of 1000.
            mLis_LineData[i].StartLength = AllLenght;
            AllLenght += mLis_LineData[i].Length;
        }

        Grade_One = AllLenght * mMapTemplate.LineOne;
        Grade_Two = AllLenght * mMapTemplate.LineTwo;
        Grade_Three = AllLenght * mMapTemplate.LineThree;

        //绘制游戏中提示线
        float nowCurrentLenght = 0;
        // Each new draw line is parented to the previous edge's line image, so the lines form a
        // chain and rotating one carries every later one with it.
        Transform lastTopLine = mDrawParent.transform;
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
                // The edge lies wholly before the first-star threshold, so all of it gets the
                // common colour.
                AddHintLine(mLis_LineData[i], mHintLine_Common, hintLine, 0, mLis_LineData[i].Length);
            }
            else
            {
                // The edge contains Grade_One: common up to it, then one_class from it, capped at
                // the edge's end or at Grade_Two. With thresholds 500/700/900, an edge from 400 to
                // 600 gets common over 0-100 and one_class over 100-200.
                if (Grade_One >= nowCurrentLenght && Grade_One <= (nowCurrentLenght + mLis_LineData[i].Length))
                {
                    float lenght = Grade_One - nowCurrentLenght;
                    if (lenght > 0)
                    {
                        AddHintLine(mLis_LineData[i], mHintLine_Common, hintLine, 0, lenght);
                    }

                    float lenght_one = Grade_Two - Grade_One;
                    if (lenght_one > (nowCurrentLenght + mLis_LineData[i].Length - Grade_One))
                        lenght_one = (nowCurrentLenght + mLis_LineData[i].Length - Grade_One);
                    if (lenght_one > 0)
                    {
                        AddHintLine(mLis_LineData[i], mHintLine_One_Class, hintLine, lenght, lenght_one);
                    }
                }

                // Same split at Grade_Two; the leading one_class piece is added only when
                // Grade_One lay before this edge, since otherwise the block above already drew it.
                if (Grade_Two >= nowCurrentLenght && Grade_Two <= (nowCurrentLenght + mLis_LineData[i].Length))
                {
                    float lenght = (Grade_Two - nowCurrentLenght);
                    if (lenght > 0 && Grade_One < nowCurrentLenght)
                    {
                        AddHintLine(mLis_LineData[i], mHintLine_One_Class, hintLine, 0, lenght);
                    }

                    float lenght_tow = Grade_Three - Grade_Two;
                    if (lenght_tow > (nowCurrentLenght + mLis_LineData[i].Length - Grade_Two))
                        lenght_tow = (nowCurrentLenght + mLis_LineData[i].Length - Grade_Two);
                    if (lenght_tow > 0)
                    {
                        AddHintLine(mLis_LineData[i], mHintLine_Tow_Class, hintLine, lenght, lenght_tow);
                    }
                }

                // Same split at Grade_Three, with the final three_class piece running up to the
                // perimeter.
                if (Grade_Three >= nowCurrentLenght && Grade_Three <= (nowCurrentLenght + mLis_LineData[i].Length))
                {
                    float lenght = (Grade_Three - nowCurrentLenght);
                    if (lenght > 0 && Grade_Two < nowCurrentLenght)
                    {
                        AddHintLine(mLis_LineData[i], mHintLine_Tow_Class, hintLine, 0, lenght);
                    }

                    float lenght_three = AllLenght - Grade_Three;
                    if (lenght_three > (nowCurrentLenght + mLis_LineData[i].Length - Grade_Three))
                        lenght_three = (nowCurrentLenght + mLis_LineData[i].Length - Grade_Three);
                    if (lenght_three > 0)
                    {
                        AddHintLine(mLis_LineData[i], mHintLine_Three_Class, hintLine, lenght, lenght_three);
                    }
                }

                //当前线长跨越到一个类型加载一个类型的线条
                if (nowCurrentLenght >= Grade_One && (nowCurrentLenght + mLis_LineData[i].Length) <= Grade_Two)
                {
                    // Edges lying wholly inside one band get a single full-length piece in that
                    // band's colour.
                    AddHintLine(mLis_LineData[i], mHintLine_One_Class, hintLine, 0, mLis_LineData[i].Length);
                }

                if (nowCurrentLenght >= Grade_Two && (nowCurrentLenght + mLis_LineData[i].Length) <= Grade_Three)
                {
                    AddHintLine(mLis_LineData[i], mHintLine_Tow_Class, hintLine, 0, mLis_LineData[i].Length);
                }

                if (nowCurrentLenght >= Grade_Three)
                {
                    AddHintLine(mLis_LineData[i], mHintLine_Three_Class, hintLine, 0, mLis_LineData[i].Length);
                }
            }

            // Running start of the next edge, equal to the StartLength computed in the previous
            // pass.
            nowCurrentLenght += mLis_LineData[i].Length;

            //绘制游戏中的画线
            RectTransform mDrawLineTran = Instantiate(mDrawLine, lastTopLine);

            // Only the first draw line is placed in world space at the path start, at 90 degrees.
            // Later ones sit at anchored position zero in the previous line image with no local
            // rotation, so until folding they all point the same way.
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
            // Kept inactive with zero width until Update reaches it.
            mDrawLineTran.gameObject.SetActive(false);

            RectTransform img_Line = mDrawLineTran.gameObject.FindComponent<RectTransform>("line");
            img_Line.sizeDelta = new Vector2(0, img_Line.sizeDelta.y);
            lastTopLine = img_Line.transform;

            // Assigning through the properties registers both graphics for the fade at the end.
            mLis_LineData[i].DrawLinePoint = mDrawLineTran;
            mLis_LineData[i].ImgLine = img_Line;
        }
    }

    /// <summary>
    /// 在提示线上加一段某一类型的线条
    /// </summary>
    void AddHintLine(LineData linedata, RectTransform model, RectTransform parent, float offset, float lenght)
    {
        // offset and lenght are distances along the edge from its start; the piece takes the
        // strip's height.
        RectTransform hintLine_Class = Instantiate(model, parent.transform);
        hintLine_Class.transform.localScale = Vector3.one;
        hintLine_Class.anchoredPosition = Vector2.zero + new Vector2(offset, 0);
        hintLine_Class.sizeDelta = new Vector2(lenght, parent.sizeDelta.y);

        hintLine_Class.gameObject.SetActive(true);

        linedata.SetNeeHideImage(hintLine_Class);
    }

    /// <summary>
    /// 触屏点击开始(开始游戏)
    /// </summary>
    void OnTouchScreenBegin(PointerEventData t)
    {
        // The first press also dismisses a guide opened from the settings panel.
        if (mGuidePanel != null)
        {
            PanelManager.ClosePanel(mGuidePanel, PanelManager.CloseType.MoveOutAndDestroy, 0.3f, Ease.InOutSine);
            mGuidePanel = null;
        }

        IsInputDown = true;
        mBtn_Setting.interactable = false;

        // Swapping the handlers makes the level accept exactly one press.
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

        // Both handlers are removed, so input is ignored while the result plays.
        mInputEvent.onPointerDown -= OnTouchScreenBegin;
        mInputEvent.onPointerUp -= OnTouchScreenEnd;
        IsInputDown = false;
        EndTweenIndex = 0;
        // Includes the last edge, which may have grown past its length; e.g. widths 300, 400 and
        // 320 on a 1000 path give 1020, beyond 1005, so the level fails by overshoot.
        for (int i = 0; i < mLis_LineData.Count; i++)
        {
            DarwLength += mLis_LineData[i].ImgLine.sizeDelta.x;
        }
        mStarControl.gameObject.SetActive(DarwLength >= Grade_One && DarwLength <= (AllLenght + 5));  //第一星没有获得不显示星星

        StartCoroutine(DoSomething());
    }

    /// <summary>
    /// 设置按钮：弹出设置界面(关卡留在下面)
    /// </summary>
    void OnClickSetting()
    {
        // Hides the settings button while the panel is open; Event_ClickSetBtn fades it back in.
        CanvasGroup cg = mBtn_Setting.GetComponent<CanvasGroup>();
        DOTween.To(() => cg.alpha, (a) => cg.alpha = a, 0, 0.3f);

        PanelManager.Create<SettingPanel>("SettingPanel", GameObject.Find("Canvas"), (SettingPanel panel) =>
        {
            panel.Event_ClickBack += OnClickBack;
            panel.Event_ClickGuide += OnClickGuide;
            panel.Event_ClickSetBtn += () =>
            {
                CanvasGroup cga = mBtn_Setting.GetComponent<CanvasGroup>();
                DOTween.To(() => cga.alpha, (a) => cga.alpha = a, 1, 0.3f);
            };
        }, PanelManager.CloseType.FadeIn, 0.3f, Ease.InOutSine);
    }

    /// <summary>
    /// 打开引导页(1001关演示)
    /// </summary>
    void OnClickGuide()
    {
        // The guide reference is kept so the next touch closes it.
        mGuidePanel = PanelManager.Create<GuidePanel>("GuidePanel", GameObject.Find("Canvas"), render =>
        {
            render.mMapTemplate = MapTemplate.Tem("1001");
        }
        , PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine, render =>
        {
            render.Procedure_A();       //移入完成后开始演示
        });
    }

    /// <summary>
    /// 返回地图选择界面
    /// </summary>
    void OnClickBack()
    {
        // Opens the list for the same classify template; used by the settings back button and when
        // no next level exists.
        PanelManager.Create<MapListPanel>("MapListPanel", GameObject.Find("Canvas"), panel =>
        {
            panel.mClassifyTemplate = mClassifyTemplate;
        }
            , PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
    }


    /// <summary>
    /// 绘制游戏结算
    /// </summary>
    void DrawEndGrade()
    {
        // Bands: below Grade_One or above AllLenght+5 fails (0); [One, Two) gives 1; [Two, Three)
        // gives 2; from Grade_Three to under AllLenght-5 gives 3; within 5 of the perimeter is
        // perfect (4). E.g. for a perimeter of 1000: 996 gives 4, 994 gives 3, and 1006 gives 0.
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

            PlayStageFirework();
        }
        else        //(AllLenght - 5) <= DarwLength <= (AllLenght + 5)
        {
            EndGarde = 4;
            // A perfect result reuses the three-star icon.
            mMapIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconThree);
            mTherrStar.gameObject.SetActive(true);

            PlayStageFirework();
        }

        //保存最好成绩
        GameArchives.SetGarde(mMapTemplate.key, EndGarde);
        // SetGarde keeps only the best grade; the failure streak resets on any pass and grows by
        // one on each fail.
        GameArchives.TipsContinuousFailureCount = EndGarde > 0 ? 0 : GameArchives.TipsContinuousFailureCount + 1;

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

        // The icon fades in over 0.5 s while the path graphics fade out over the same half second;
        // the remark and result animation start only when the fade ends.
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
    /// 通关烟花
    /// </summary>
    void PlayStageFirework()
    {
        // A new firework object is created under the effect parent for each result of three stars
        // or more.
        GameObject m_Particle_ScreenEffect = WJUtils.InstantiatePrefab("Particles/StageFirework/StageFirework", mEffectParent.gameObject);
        ParticleSystem mParticle_ScreenSplash01 = m_Particle_ScreenEffect.GetComponent<ParticleSystem>();
        mParticle_ScreenSplash01.Play();
    }

    /// <summary>
    /// 激励语句
    /// </summary>
    void PopupRemark(int garde)
    {
        // Failing by overshoot gets its own remark; any other result picks a random RemarkTemplate
        // whose Star equals the grade.
        if (garde == 0 && DarwLength > (AllLenght + 5))
        {
            mlb_remark.text = StringsTemplate.Tem("@1019").text;       //画过头了
        }
        else
        {
            List<RemarkTemplate> list = RemarkTemplate.Lis();
            List<RemarkTemplate> find = list.FindAll(rend => rend.Star == garde);
            if (find.Count > 0)
            {
                // Random.Range with int bounds excludes the upper bound, so every match can be
                // picked.
                mlb_remark.text = StringsTemplate.Tem(find[UnityEngine.Random.Range(0, find.Count)].StringTempKey).text;
            }
        }
    }

    /// <summary>
    /// 结算
    /// </summary>
    void Settlement(int garde)
    {
        mAn_GameOveTween.gameObject.SetActive(true);
        // The sprite names come from localized strings, so each language can show its own title
        // art.
        gameObject.FindComponent<Image>("sp_perfect").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.GetString("@1046"));
        gameObject.FindComponent<Image>("sp_victory").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.GetString("@1045"));
        gameObject.FindComponent<Image>("sp_defeated").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.GetString("@1044"));

        // Grade 4 plays perfect, 1-3 play victory and 0 plays defeated; the clips' events then
        // call the result methods registered in InitEvent.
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
    /// 失败结算: 重新挑战本关
    /// </summary>
    void PopupDefeatedResult()
    {
        // Replays this level in a fresh MapBuilder with the same templates and also updates the
        // shared NowMapTemplate.
        PanelManager.Create<MapBuilder>("MapBuilder", GameObject.Find("Canvas"), render =>
        {
            render.mClassifyTemplate = mClassifyTemplate;
            render.mMapTemplate = mMapTemplate;
            GameArchives.NowMapTemplate = mMapTemplate;
        }
            , PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
    }

    /// <summary>
    /// 通关结算: 进入下一关(没有下一关返回关卡列表)
    /// </summary>
    void PopupVictoryResult()
    {
        // Only the first call gets past this check.
        if (isPlayVictoryResult)
        {
            return;
        }
        isPlayVictoryResult = true;

        MapTemplate next = GetNextMapTemplate();
        if (next == null)
        {
            OnClickBack();
            return;
        }

        PanelManager.Create<MapBuilder>("MapBuilder", GameObject.Find("Canvas"), render =>
        {
            render.mClassifyTemplate = mClassifyTemplate;
            render.mMapTemplate = next;
            GameArchives.NowMapTemplate = next;
        }
            , PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
    }

    /// <summary>
    /// 按顺序(Sequence)的下一关, 跳过空关卡; 没有则返回null
    /// </summary>
    MapTemplate GetNextMapTemplate()
    {
        // Scans the unsorted list for the smallest Sequence above the current one, skipping IsNull
        // entries; e.g. sequences 1, 3, 2, 5 with current 2 give 3.
        MapTemplate next = null;
        List<MapTemplate> list = MapTemplate.Lis();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].IsNull || list[i].Sequence <= mMapTemplate.Sequence)
            {
                continue;
            }
            if (next == null || list[i].Sequence < next.Sequence)
            {
                next = list[i];
            }
        }
        return next;
    }

    /// <summary>
    /// 结算失败后关闭一些信息
    /// </summary>
    void DefeatedCloseSign()
    {
        // Hides the path, icon and stars before the replay panel moves in.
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
        // Returns the signed turn in degrees from direction a→b to b→c, from -180 to 180, positive
        // counter-clockwise (left). E.g. a (-1,0), b (0,0), c (0,1) gives 90, while c (0,-1) gives
        // -90.
        Vector3 ab = b - a;
        Vector3 bc = c - b;
        // These lines show only in the Scene view.
        Debug.DrawLine(b, b + ab.normalized * 5, Color.green);
        Debug.DrawLine(b, b + bc.normalized * 5, Color.red);

        // dir is a→b turned 90 degrees clockwise about Z, so a positive dot means c lies to the
        // right and the angle is negated.
        Vector3 dir = GetVerticalDir(b, a);
        float dot = Vector3.Dot(dir, bc);

        float angle = Vector3.Angle(ab, bc);

        if (dot > 0)
            angle = -angle;

        return angle;
    }


    public static Vector3 GetVerticalDir(Vector3 a, Vector3 b)
    {
        // Unit vector from b to a, rotated -90 degrees about Z; e.g. (1,0,0) becomes (0,-1,0).
        Vector3 dir = a - b;
        Vector3 vDir = Quaternion.Euler(0, 0, -90) * dir.normalized;
        return vDir;
    }
}
