/*
 * Builds a closed path of line segments from the point list in a map config text asset. It lays
 * colour-banded hint bars along that path, then runs a self-repeating demonstration on it.
 * InitMapTemplate must run before InitOperationPath, because the second reads the sign points the
 * first creates. Procedure_A through Procedure_F form a loop. A pointer-driven growth phase in
 * Update draws the segments as one straight chain. The DoSomething coroutine and EndGamePlayTween
 * then rotate each joint into the map's angles while StarControl shows stars. A finished image
 * fades in, everything resets and Procedure_A starts again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GuidePanel : EffectWidget
{
    /// <summary>
    /// One segment between two consecutive sign points, with its angles, its place along the whole
    /// path, and the graphics to fade.
    /// </summary>
    private class LineData
    {
        public RectTransform sDrawLinePoint;
        public RectTransform sImgLine;
        public RectTransform StartSign;
        public RectTransform EndSign;
        /// <summary>
        /// True when RotAngle is zero or positive; DoSomething uses it to start this segment's end
        /// tween together with the one before it.
        /// </summary>
        public bool NeedPlayNow;
        /// <summary>
        /// RotAngle is the turn relative to the previous segment, or to the +x axis for the first
        /// segment. InitAngle is always relative to the +x axis.
        /// </summary>
        public float RotAngle;
        public float InitAngle;
        public float Length;
        /// <summary>
        /// StartLength and EndLength give the cumulative path length at the segment's start and
        /// end.
        /// </summary>
        public float StartLength;
        public float EndLength;
        /// <summary>
        /// Hint-bar graphics, faded by HideAllMapLine; NeedHideDrawLine holds the drawn-line
        /// graphics, faded by HideAllDrawLine.
        /// </summary>
        public List<Graphic> NeedHideImage = new List<Graphic>();
        public List<Graphic> NeedHideDrawLine = new List<Graphic>();

        public RectTransform DrawLinePoint
        {
            get { return sDrawLinePoint; }
            // Setting this also registers the object's Graphic, if it has one, for
            // HideAllDrawLine.
            set
            {
                sDrawLinePoint = value;
                SetNeeHideDrawLine(sDrawLinePoint);
            }
        }

        public RectTransform ImgLine
        {
            get { return sImgLine; }
            set
            {
                sImgLine = value;
                SetNeeHideDrawLine(sImgLine);
            }
        }


        /// <summary>
        /// Example: an angle of 0 or 45 sets NeedPlayNow to true; -30 sets it to false.
        /// </summary>
        public void SetRotAngle(float rotangle)
        {
            RotAngle = rotangle;
            if (RotAngle >= 0)
            {
                NeedPlayNow = true;
            }
            else
            {
                NeedPlayNow = false;
            }
        }

        /// <summary>
        /// Length is the distance between the two signs' anchoredPositions.
        /// </summary>
        public void SetSingPoint(RectTransform start, RectTransform end)
        {
            StartSign = start;
            EndSign = end;
            Length = Vector3.Distance(StartSign.anchoredPosition, EndSign.anchoredPosition);
        }

        public void SetNeeHideImage(Transform tran)
        {
            Graphic sr = tran.GetComponent<Graphic>();
            if (sr != null)
            {
                NeedHideImage.Add(sr);
            }
        }

        /// <summary>
        /// Fades each registered graphic's alpha to the given value over 0.5 s, ignoring time
        /// scale.
        /// </summary>
        public void HideAllMapLine(float to)
        {
            for (int i = 0; i < NeedHideImage.Count; i++)
            {
                NeedHideImage[i].CrossFadeAlpha(to, 0.5f, true);
            }
        }

        private void SetNeeHideDrawLine(RectTransform rect)
        {
            Graphic sr = rect.GetComponent<Graphic>();
            if (sr != null)
            {
                NeedHideDrawLine.Add(sr);
            }
        }

        public void HideAllDrawLine(float to)
        {
            for (int i = 0; i < NeedHideDrawLine.Count; i++)
            {
                NeedHideDrawLine[i].CrossFadeAlpha(to, 0.5f, true);
            }
        }
    }

    /// <summary>
    /// Total length of the closed path, summed in InitOperationPath.
    /// </summary>
    private float AllLenght;

    private List<LineData> mLis_LineData = new List<LineData>();
    private List<RectTransform> mLis_SignPoint = new List<RectTransform>();

    /// <summary>
    /// Path-length thresholds for one, two and three stars: AllLenght times the template's LineOne,
    /// LineTwo and LineThree ratios.
    /// </summary>
    private float Grade_One;
    private float Grade_Two;
    private float Grade_Three;

    /// <summary>
    /// Set by Procedure_B; while true, Update grows the drawn line.
    /// </summary>
    private bool IsInputDown = false;
    /// <summary>
    /// Index of the next segment whose end tween DoSomething should start.
    /// </summary>
    private int EndTweenIndex = 0;

    public MapTemplate mMapTemplate;

    private RectTransform mGameingPanel;
    private RectTransform mDrawParent;
    private RectTransform mDrawLine;
    private RectTransform mResultPoint;
    private Image mPerfect;
    private RectTransform mSignPoint;
    private RectTransform mSignParent;
    private RectTransform mHintLine;
    private RectTransform mHintLine_Common;
    private RectTransform mHintLine_One_Class;
    private RectTransform mHintLine_Tow_Class;
    private RectTransform mHintLine_Three_Class;
    private RawImage mMapIcon;
    private Image mSp_bg_01;
    private Animator mAn_GameOveTween;
    private Text mlb_remark;
    private Text mTips;
    private StarControl mStarControl;
    private RectTransform mTherrStar;

    private RectTransform mEffectParent;

    private Animator fingerTween;

    private float Length;

    /// <summary>
    /// Grows only one segment per frame. Walking in order, it activates each segment's draw line.
    /// At the first segment still shorter than its Length, it widens the line by 340 units per
    /// second, clamps it and stops. Only when the last segment is already full does growth end and
    /// Procedure_C run. Example: a 170-long segment fills in about 0.5 s.
    /// </summary>
    void Update()
    {
        if (IsInputDown)
        {
            for (int i = 0; i < mLis_LineData.Count; i++)
            {
                mLis_LineData[i].DrawLinePoint.gameObject.SetActive(true);
                if (mLis_LineData[i].Length > mLis_LineData[i].ImgLine.sizeDelta.x)
                {
                    mLis_LineData[i].ImgLine.sizeDelta +=
                        new Vector2(Time.deltaTime*340f, 0);
                    if (mLis_LineData[i].ImgLine.sizeDelta.x >= mLis_LineData[i].Length)
                    {
                        mLis_LineData[i].ImgLine.sizeDelta = new Vector2(mLis_LineData[i].Length, mLis_LineData[i].ImgLine.sizeDelta.y);
                    }
                    break;
                }
                // Reached only when every segment up to i is fully drawn.
                if (i == mLis_LineData.Count - 1)
                {
                    IsInputDown = false;
                    Procedure_C();
                    break;
                }
                Length = mLis_LineData[i + 1].Length;
            }
        }
    }

    /// <summary>
    /// The main branch has no yield, so its body runs to the end on the same frame StartCoroutine
    /// is called. Progress comes from the end tween's callback, which starts a fresh coroutine.
    /// </summary>
    IEnumerator DoSomething()
    {
        if (EndTweenIndex < mLis_LineData.Count)
        {
            // A segment that was never drawn ends the sequence and moves straight to the finished
            // image.
            if (mLis_LineData[EndTweenIndex].ImgLine.sizeDelta.x <= 0)
            {
                StopCoroutine("DoSomething");
                Procedure_E();
            }
            else
            {
                // The callback advances the index past this segment and any started below, then
                // restarts the coroutine for the next one.
                EndGamePlayTween(mLis_LineData[EndTweenIndex], delegate
                {
                    EndTweenIndex++;
                    StartCoroutine(DoSomething());
                });


                // Following segments with NeedPlayNow start at the same moment, without callbacks.
                // Example: with segments 0–3, where 1 and 2 have NeedPlayNow and 3 does not, this
                // starts 0, 1 and 2 and leaves the index at 2. The callback from 0 then moves the
                // index to 3.
                for (int i = EndTweenIndex + 1; i < mLis_LineData.Count; i++)
                {
                    if (mLis_LineData[i].NeedPlayNow)
                    {
                        EndTweenIndex++;
                        EndGamePlayTween(mLis_LineData[i], null);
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
            Procedure_E();
            yield return null;
        }
    }


    /// <summary>
    /// UI references must exist before the map and path are built, and the click handler is
    /// attached last.
    /// </summary>
    protected override void SuperOnStart()
    {
        base.SuperOnStart();
        InitUI();
        InitMapTemplate();
        InitOperationPath();
        click.onPointerClick += MoveScale;
    }

    private UGUIEvent click;
    /// <summary>
    /// Looks up each child object by name under this panel.
    /// </summary>
    void InitUI()
    {
        mGameingPanel = WJUtils.FindComponent<RectTransform>(gameObject, "GameingPanel");
        mHintLine = WJUtils.FindComponent<RectTransform>(gameObject, "HintLine");

        mHintLine_Common = WJUtils.FindComponent<RectTransform>(gameObject, "common");
        mHintLine_One_Class = WJUtils.FindComponent<RectTransform>(gameObject, "one_class");
        mHintLine_Tow_Class = WJUtils.FindComponent<RectTransform>(gameObject, "two_class");
        mHintLine_Three_Class = WJUtils.FindComponent<RectTransform>(gameObject, "three_class");

        mSignPoint = WJUtils.FindComponent<RectTransform>(gameObject, "SignPoint");
        mSignParent = WJUtils.FindComponent<RectTransform>(gameObject, "SignParent");
        mDrawParent = WJUtils.FindComponent<RectTransform>(gameObject, "DrawParent");
        mDrawLine = WJUtils.FindComponent<RectTransform>(gameObject, "DrawLine");

        mResultPoint = WJUtils.FindComponent<RectTransform>(gameObject, "ResultPoint");

        mPerfect = WJUtils.FindComponent<Image>(gameObject, "perfect");
        mPerfect.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.GetString("@1046"));
        mMapIcon = WJUtils.FindComponent<RawImage>(gameObject, "MapIcon");
        mSp_bg_01 = WJUtils.FindComponent<Image>(gameObject, "sp_1");
        mAn_GameOveTween = WJUtils.FindComponent<Animator>(gameObject, "GameOveTween");
        mlb_remark = WJUtils.FindComponent<Text>(gameObject, "lb_remark");

        mStarControl = WJUtils.FindComponent<StarControl>(gameObject, "StarControl");
        mTherrStar = WJUtils.FindComponent<RectTransform>(gameObject, "TherrStar");
        mEffectParent = WJUtils.FindComponent<RectTransform>(gameObject, "EffectParent");
        fingerTween = WJUtils.FindComponent<Animator>(gameObject, "fingerTween");
        click = WJUtils.FindComponent<UGUIEvent>(gameObject, "click");
        mTips = WJUtils.FindComponent<Text>(gameObject, "tips");
    }
    /// <summary>
    /// Does nothing without a template. The config text is "x,y,z" points separated by '|', and
    /// each point gets an active clone of mSignPoint.
    /// </summary>
    void InitMapTemplate()
    {
        if (mMapTemplate == null) return;
        TextAsset ta = Resources.Load("MapConfig/" + mMapTemplate.MapConfigName, typeof(TextAsset)) as TextAsset;
        if (ta == null)
        {
            Debug.LogError("关卡配置错误");
            return;
        }
        string[] str_Point = ta.text.Split('|');
        for (int i = 0; i < str_Point.Length; i++)
        {
            string [] str_postion = str_Point[i].Split(',');
            // Invariant culture makes '.' the decimal separator whatever the device locale.
            float positionX = float.Parse(str_postion[0], CultureInfo.InvariantCulture);
            float positionY = float.Parse(str_postion[1], CultureInfo.InvariantCulture);
            float posotionZ = float.Parse(str_postion[2], CultureInfo.InvariantCulture);
            Vector3 v3 = new Vector3(positionX, positionY, posotionZ);
            RectTransform rc = Instantiate(mSignPoint);
            // The parent is assigned first so the local position that follows is relative to
            // mSignParent.
            rc.transform.parent = mSignParent.transform;
            rc.transform.localPosition = v3;
            rc.transform.localScale = Vector3.one;
            rc.name = "pos_0" + i;
            rc.gameObject.SetActive(true);
            mLis_SignPoint.Add(rc);
        }
    }
    /// <summary>
    /// Builds one LineData per sign point, closing the loop back to the first point. It computes
    /// each segment's angles and cumulative lengths, then creates the hint bar and the chained draw
    /// line for every segment.
    /// </summary>
    void InitOperationPath()
    {
        for (int i = 0; i < mLis_SignPoint.Count; i++)
        {
            LineData lineData = new LineData();
            int next = i + 1 < mLis_SignPoint.Count ? i + 1 : 0;
            lineData.SetSingPoint(mLis_SignPoint[i], mLis_SignPoint[next]);

            mLis_LineData.Add(lineData);
        }
        for (int i = 0; i < mLis_LineData.Count; i++)
        {
            // Each segment's turn angle is measured against the previous segment, with index 0
            // wrapping to the last.
            int pre = i - 1 < 0 ? mLis_LineData.Count - 1 : i - 1;
            int next = i + 1 >= mLis_LineData.Count ? 0 : i + 1;
            //当前线与上一根线之间的角度
            float angle = 0;
            //对初始线头的处理
            float initAngle = 0;
            if (i == 0)
            {
                // A reference point one unit to the left makes the incoming direction +x, so the
                // first segment's turn equals its absolute angle, the same as initAngle.
                angle = GetAngle(mLis_LineData[i].StartSign.position + Vector3.left, mLis_LineData[i].StartSign.position, mLis_LineData[i].EndSign.position);

            }
            else
            {
                angle = GetAngle(mLis_LineData[pre].StartSign.position, mLis_LineData[i].StartSign.position, mLis_LineData[i].EndSign.position);
            }
            initAngle = GetAngle(mLis_LineData[i].StartSign.position + Vector3.left, mLis_LineData[i].StartSign.position, mLis_LineData[i].EndSign.position);

            mLis_LineData[i].InitAngle = initAngle;
            mLis_LineData[i].SetRotAngle(angle);
            mLis_LineData[i].StartLength = AllLenght;
            AllLenght += mLis_LineData[i].Length;
            // The last segment's EndLength gets 5 extra units, matching the AllLenght+5 bound used
            // for star counts.
            mLis_LineData[i].EndLength = next == 0 ? (AllLenght+5f) : AllLenght;
        }

        Grade_One = AllLenght * mMapTemplate.LineOne;
        Grade_Two = AllLenght * mMapTemplate.LineTwo;
        Grade_Three = AllLenght * mMapTemplate.LineThree;

        float offsetLength = 0;
        Transform prent = transform;

        // Each hint bar sits at its segment's start, rotated to InitAngle. Its full-length basics
        // bar is overlaid with band pieces chosen by where the thresholds fall along the path;
        // offsetLength is the path length before segment i.
        for (int i = 0; i < mLis_LineData.Count; i++)
        {
            RectTransform rc = Instantiate(mHintLine);
            rc.transform.parent = mSignParent.transform;
            rc.transform.localScale = Vector3.one;
            rc.transform.position = mLis_LineData[i].StartSign.position;
            rc.transform.rotation = Quaternion.Euler(new Vector3(0, 0, mLis_LineData[i].InitAngle));
            rc.name = "HintLine_" + i;
            rc.gameObject.SetActive(true);
            mLis_LineData[i].SetNeeHideImage(rc.transform);

            RectTransform basics = WJUtils.FindComponent<RectTransform>(rc.gameObject, "basics");
            basics.transform.localScale = Vector3.one;
            basics.anchoredPosition = Vector2.zero;
            basics.sizeDelta = new Vector2(mLis_LineData[i].Length, rc.sizeDelta.y);
            basics.gameObject.SetActive(true);
            // A segment ending before Grade_One is entirely common. Otherwise the checks that
            // follow are independent, so one segment can hold several band boundaries.
            if (offsetLength + mLis_LineData[i].Length < Grade_One)
            {
                RectTransform rc1 = Instantiate(mHintLine_Common,
                    basics.transform);
                rc1.transform.localScale = Vector3.one;
                rc1.anchoredPosition = Vector2.zero;
                rc1.sizeDelta = new Vector2(mLis_LineData[i].Length, basics.sizeDelta.y);
                rc1.gameObject.SetActive(true);
                mLis_LineData[i].SetNeeHideImage(rc1.transform);
            }
            else
            {
                // Example: AllLenght 1000 with thresholds 500, 700 and 900, and a segment covering
                // 400–800. This block adds common over 0–100 and one_class over 100–300. The
                // Grade_Two block then adds two_class over 300–400.
                if (Grade_One >= offsetLength && Grade_One <= offsetLength + mLis_LineData[i].Length)
                {
                    float width = Grade_One - offsetLength;
                    if (width > 0)
                    {
                        RectTransform rc1 = Instantiate
                            (mHintLine_Common,
                                basics.transform);
                        rc1.transform.localScale = Vector3.one;
                        rc1.anchoredPosition = Vector2.zero;
                        rc1.sizeDelta = new Vector2(width, basics.sizeDelta.y);
                        rc1.gameObject.SetActive(true);
                        mLis_LineData[i].SetNeeHideImage(rc1.transform);
                    }

                    // The band after a threshold runs to the next threshold, trimmed at the
                    // segment's end.
                    float width1 = Grade_Two - Grade_One;
                    if (width1 > offsetLength + mLis_LineData[i].Length - Grade_One)
                    {
                        width1 = offsetLength + mLis_LineData[i].Length - Grade_One;
                    }
                    RectTransform rc2 = Instantiate
                        (mHintLine_One_Class,
                            basics.transform);
                    rc2.transform.localScale = Vector3.one;
                    rc2.anchoredPosition = Vector2.zero + new Vector2(width, 0);
                    rc2.sizeDelta = new Vector2(width1, basics.sizeDelta.y);
                    rc2.gameObject.SetActive(true);
                    mLis_LineData[i].SetNeeHideImage(rc2.transform);
                }

                if (Grade_Two >= offsetLength && Grade_Two <= offsetLength + mLis_LineData[i].Length)
                {
                    float width = Grade_Two - offsetLength;

                    // A leading one_class piece is needed only when Grade_One fell in an earlier
                    // segment; otherwise the block above already covers this stretch.
                    if (width > 0 && Grade_One < offsetLength)
                    {
                        RectTransform rc1 = Instantiate(mHintLine_One_Class,
                               
                                basics.transform);
                        rc1.transform.localScale = Vector3.one;
                        rc1.anchoredPosition = Vector2.zero;
                        rc1.sizeDelta = new Vector2(width, basics.sizeDelta.y);
                        rc1.gameObject.SetActive(true);
                        mLis_LineData[i].SetNeeHideImage(rc1.transform);
                    }

                    float width1 = Grade_Three - Grade_Two;
                    if (width1 > offsetLength + mLis_LineData[i].Length - Grade_Two)
                    {
                        width1 = offsetLength + mLis_LineData[i].Length - Grade_Two;
                    }
                    RectTransform rc2 = Instantiate
                        (mHintLine_Tow_Class,
                       basics.transform);
                    rc2.transform.localScale = Vector3.one;
                    rc2.anchoredPosition = Vector2.zero + new Vector2(width, 0);
                    rc2.sizeDelta = new Vector2(width1, basics.sizeDelta.y);
                    rc2.gameObject.SetActive(true);
                    mLis_LineData[i].SetNeeHideImage(rc2.transform);
                }

                if (Grade_Three >= offsetLength && Grade_Three <= offsetLength + mLis_LineData[i].Length)
                {
                    float width = Grade_Three - offsetLength;

                    if (width > 0 && Grade_Two < offsetLength)
                    {
                        RectTransform rc1 = Instantiate(mHintLine_Tow_Class,
                                basics.transform);
                        rc1.transform.localScale = Vector3.one;
                        rc1.anchoredPosition = Vector2.zero;
                        rc1.sizeDelta = new Vector2(width, basics.sizeDelta.y);
                        rc1.gameObject.SetActive(true);
                        mLis_LineData[i].SetNeeHideImage(rc1.transform);
                    }

                    float width1 = AllLenght - Grade_Three;
                    if (width1 > offsetLength + mLis_LineData[i].Length - Grade_Three)
                    {
                        width1 = offsetLength + mLis_LineData[i].Length - Grade_Three;
                    }
                    RectTransform rc2 = Instantiate
                        (mHintLine_Three_Class,
                           basics.transform);
                    rc2.transform.localScale = Vector3.one;
                    rc2.anchoredPosition = Vector2.zero + new Vector2(width, 0);
                    rc2.sizeDelta = new Vector2(width1, basics.sizeDelta.y);
                    rc2.gameObject.SetActive(true);
                    mLis_LineData[i].SetNeeHideImage(rc2.transform);
                }
                // These blocks fill a segment that lies wholly inside one band, with no threshold
                // inside it.
                if (offsetLength >= Grade_One && offsetLength + mLis_LineData[i].Length <= Grade_Two)
                {
                    RectTransform rc2 = Instantiate
                        (mHintLine_One_Class,
                           basics.transform);
                    rc2.transform.localScale = Vector3.one;
                    rc2.anchoredPosition = Vector2.zero;
                    rc2.sizeDelta = new Vector2(mLis_LineData[i].Length, basics.sizeDelta.y);
                    rc2.gameObject.SetActive(true);
                    mLis_LineData[i].SetNeeHideImage(rc2.transform);
                }
                if (offsetLength >= Grade_Two && offsetLength + mLis_LineData[i].Length <= Grade_Three)
                {
                    RectTransform rc2 = Instantiate
                        (mHintLine_Tow_Class,
                           basics.transform);
                    rc2.transform.localScale = Vector3.one;
                    rc2.anchoredPosition = Vector2.zero;
                    rc2.sizeDelta = new Vector2(mLis_LineData[i].Length, basics.sizeDelta.y);
                    rc2.gameObject.SetActive(true);
                    mLis_LineData[i].SetNeeHideImage(rc2.transform);
                }
                if (offsetLength >= Grade_Three)
                {
                    RectTransform rc2 = Instantiate
                        (mHintLine_Three_Class,
                            basics.transform);
                    rc2.transform.localScale = Vector3.one;
                    rc2.anchoredPosition = Vector2.zero;
                    rc2.sizeDelta = new Vector2(mLis_LineData[i].Length, basics.sizeDelta.y);
                    rc2.gameObject.SetActive(true);
                    mLis_LineData[i].SetNeeHideImage(rc2.transform);
                }
            }
            // After this update, offsetLength equals the segment's StartLength plus its Length.
            offsetLength += mLis_LineData[i].Length;

            // Each draw line is created under the previous segment's "line" child, so turning one
            // joint also swings every later segment.
            RectTransform rcc = Instantiate(mDrawLine, prent);

            // The first draw line starts at the first sign, pointing at 90 degrees. The others
            // start at their parent's origin with zero local rotation, so the chain is drawn
            // straight until the end tweens turn it.
            if (i == 0)
            {
                rcc.transform.position = mLis_LineData[i].StartSign.position;
                rcc.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90f));
            }
            else
            {
                rcc.anchoredPosition3D = Vector3.zero;
                rcc.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            rcc.transform.localScale = Vector3.one;
            rcc.name = i + "";
            rcc.gameObject.SetActive(false);
            RectTransform line = WJUtils.FindComponent<RectTransform>
                (rcc.gameObject, "line");
            // The drawn lines start at zero width, and Update grows them.
            line.sizeDelta = new Vector2(0, line.sizeDelta.y);
            prent = line.transform;
            mLis_LineData[i].DrawLinePoint = rcc;
            mLis_LineData[i].ImgLine = line;
        }
    }

    /// <summary>
    /// Shows the tip text, plays the finger animation and starts drawing one second later.
    /// </summary>
    public void Procedure_A()
    {
        mTips.text = StringsTemplate.Tem("@1020").text;
        fingerTween.Play("finger");     
        Invoke("Procedure_B", 1f);
       
    }

    void Procedure_B()
    {             
        IsInputDown = true;
      
    }

    /// <summary>
    /// Runs once drawing completes, then starts the rotation sequence at segment 0.
    /// </summary>
    void Procedure_C()
    {
        mTips.text = StringsTemplate.Tem("@1021").text;
        fingerTween.Play("fingerup");
        Procedure_D();
    }

    void Procedure_D()
    {
        EndTweenIndex = 0;
        mStarControl.gameObject.SetActive(true);
        StartCoroutine(DoSomething());
    }
    /// <summary>
    /// Shows the finished map icon and image at zero alpha and fades out every drawn line and hint
    /// bar. It fades the icon in over 0.5 s and the image over 0.2 s after a 0.2 s delay, then
    /// resets after 2 s.
    /// </summary>
    void Procedure_E()
    {
        mMapIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconThree);
        mMapIcon.canvasRenderer.SetAlpha(0);
        mPerfect.canvasRenderer.SetAlpha(0);
        mMapIcon.gameObject.SetActive(true);
        mPerfect.gameObject.SetActive(true);
        for (int i = 0; i < mLis_LineData.Count; i++)
        {
            mLis_LineData[i].HideAllDrawLine(0);
            mLis_LineData[i].HideAllMapLine(0);
        }
        DOTween.To(() => mMapIcon.canvasRenderer.GetAlpha(), mMapIcon.canvasRenderer.SetAlpha, 1f, 0.5f).OnComplete(delegate
        {
    
        });

        DOTween.To(() => mPerfect.canvasRenderer.GetAlpha(), mPerfect.canvasRenderer.SetAlpha, 1f, 0.2f).SetDelay(0.2f);

       
            Invoke("Procedure_F", 2f);
      
    }
    /// <summary>
    /// Restores the alphas, resets the stars, returns each joint to its starting rotation and width
    /// 0, hides the icons and restarts the demonstration.
    /// </summary>
    void Procedure_F()
    {
        mStarControl.ResetStar();
        mMapIcon.gameObject.SetActive(false);

        for (int i = 0; i < mLis_LineData.Count; i++)
        {
            mLis_LineData[i].HideAllDrawLine(1f);
            mLis_LineData[i].HideAllMapLine(1f);
        }
        for (int i = 0; i < mLis_LineData.Count; i++)
        {
            if (i == 0)
            {
                mLis_LineData[i].DrawLinePoint.localRotation = Quaternion.Euler(new Vector3(0, 0, 90f));
            }
            else
            {
                mLis_LineData[i].DrawLinePoint.localRotation = Quaternion.Euler(Vector3.zero);
            }
            mLis_LineData[i].ImgLine.sizeDelta = new Vector2(0, mLis_LineData[i].ImgLine.sizeDelta.y);
        }
        mMapIcon.gameObject.SetActive(false);
        mPerfect.gameObject.SetActive(false);
        Procedure_A();
    }

    /// <summary>
    /// Rotates one joint at 300 degrees per second toward RotAngle and calls the callback when
    /// done. Example: from 0 to 90 degrees takes 0.3 s. While the joint turns, a second tween with
    /// the same duration sweeps a length value from StartLength to StartLength plus the drawn
    /// width. That value sets the star count: from Grade_One gives 1, from Grade_Two gives 2, from
    /// Grade_Three to AllLenght+5 gives 3, and beyond that gives 4. Below Grade_One the count is
    /// left unchanged.
    /// </summary>
    private void EndGamePlayTween(LineData linedata,ED_Void callback=null)
    {
        if (linedata.ImgLine.sizeDelta.x != 0)
        {
            DOTween.To(() => linedata.StartLength,
                (float mLineTweenLength) =>
                {
                    if (mLineTweenLength >= Grade_One && mLineTweenLength < Grade_Two)
                    {
                        mStarControl.PopupStarCount(1);
                    }
                    else if (mLineTweenLength >= Grade_Two && mLineTweenLength < Grade_Three)
                    {
                        mStarControl.PopupStarCount(2);
                    }
                    else if (mLineTweenLength >= Grade_Three && mLineTweenLength <= AllLenght+5f)
                    {
                        mStarControl.PopupStarCount(3);
                    }
                    else if (mLineTweenLength > AllLenght+5f)
                    {
                        mStarControl.PopupStarCount(4);
                    }


                }, linedata.StartLength + linedata.ImgLine.sizeDelta.x,
                    Mathf.Abs((linedata.DrawLinePoint.localEulerAngles.z - linedata.RotAngle) / 300f))
                .SetEase(Ease.Linear)
                .SetId(linedata.DrawLinePoint);
        }
        // The start value is the joint's current Euler z, which Unity reports in the 0–360 range.
        DOTween.To(() => linedata.DrawLinePoint.localEulerAngles.z,
                (float y) => { linedata.DrawLinePoint.localRotation = Quaternion.Euler(new Vector3(0, 0, y)); },
                linedata.RotAngle, Mathf.Abs((linedata.DrawLinePoint.localEulerAngles.z - linedata.RotAngle) / 300f))
                .SetEase(Ease.Linear)
                .OnComplete(delegate
                {
                    if (callback != null)
                    {
                        callback.Invoke();
                    }
                });
    }

    /// <summary>
    /// Runs only on the first click, since it unsubscribes itself. It moves the panel to the
    /// canvas's upper-left area and halves its scale over 0.5 s. Then it hides the click area and
    /// stops the panel blocking raycasts.
    /// </summary>
    void MoveScale(PointerEventData t)
    {
        click.onPointerClick -= MoveScale;
        RectTransform panel = gameObject.GetComponent<RectTransform>();
        RectTransform canvas = GameObject.Find("Canvas").GetComponent<RectTransform>();

        // At half scale the panel's half-extent is a quarter of its size. Subtracting that from
        // the canvas half-size, with 150 and 20 margins, gives the corner offset, and x is then
        // mirrored to the left.
        Vector3 corner = canvas.sizeDelta * 0.5f - panel.sizeDelta * 0.25f - Vector2.up * 150f - Vector2.right*20f;
        Vector3 target=new Vector3(-corner.x,corner.y,corner.z);
        transform.DOLocalMove(target, 0.5f);

        transform.DOScale(Vector3.one*0.5f, 0.5f).OnComplete(()=>
        {
            click.gameObject.SetActive(false);
            SetBlocksRaycasts(false);
            PanelManager.ClosePanelBlocksRaycasts();
        });
    }

    /// <summary>
    /// Returns the signed turn from direction a→b to direction b→c in the xy plane, from -180 to
    /// 180. Counterclockwise turns are positive. Example: a→b pointing +x and b→c pointing +y gives
    /// 90; b→c pointing -y gives -90.
    /// </summary>
    public float GetAngle(Vector3 a, Vector3 b, Vector3 c)
    {
        // 以b为原点，求ba和bc之间的夹角
        Vector3 ba = b - a;
        Vector3 bc = c - b;
        //因为ba bc是不固定的方向 ，所以仅仅arccos（(ba*bc)/(ba.Length*bc.Length)）求出的是方向不定的夹角
        // red vector=bc  green =ba
        Debug.DrawLine(b, b + ba.normalized * 5, Color.green);
        Debug.DrawLine(b, b + bc.normalized * 5, Color.red);

        Vector3 cross = Vector3.Cross(ba, bc);

        // The clockwise perpendicular of a→b; bc having a positive dot with it means a clockwise
        // turn, so the unsigned angle is negated.
        Vector3 dir = GetVerticalDir(b, a);

        float dot = Vector3.Dot(dir, bc);

        float angle = Vector3.Angle(ba, bc);

        if (dot > 0)
        {
            angle = -angle;
        }

        return angle;
    }


    /// <summary>
    ///  求a,b的垂直方向的单位向量
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static Vector3 GetVerticalDir(Vector3 a, Vector3 b)
    {
        // The difference is rotated -90 degrees about z. Example: a-b = (0,1,0) gives (1,0,0).
        Vector3 c = a - b;

        Vector3 d = Quaternion.Euler(0f, 0f, -90f) * c.normalized;

        return d;
    }
}
