/*
 * Builds a closed path on the UI from points stored in a Resources text asset, then lays out its
 * banded hint lines and empty draw lines. Create clones the editor prefab under the Canvas and
 * sets the template. The start callback or Init then runs InitUI, InitMapTemplate and
 * InitOperationPath in that order, each reading what the one before filled in. Consecutive sign
 * points become LineData segments, the last wrapping to the first, and their summed length is
 * split into bands at the template's three factors. Each created graphic is registered in its
 * segment's LineData so it can be faded out later.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class MapTexureEditor : EffectWidget {
    /// <summary>
    /// Per-segment record: the two sign points, the segment's length and angles, its span along the
    /// whole path (StartLength to EndLength), and the graphics to fade, kept in one list for the
    /// hint line and one for the draw line.
    /// </summary>
    private class LineData//这段的映射数据
    {
        /// <summary>
        /// NeedPlayNow is set for non-negative angles, which GetAngle gives for counterclockwise or
        /// straight turns; clockwise turns clear it.
        /// </summary>
        public void SetRotAngle(float rotangle)
        {
            RotAngle = rotangle;
            NeedPlayNow = RotAngle >= 0 ? true : false;
        }
        /// <summary>
        /// Length uses anchoredPosition, so it is the 2D distance in UI units, while
        /// InitOperationPath measures angles from world positions.
        /// </summary>
        public void SetSingPoint(RectTransform start, RectTransform end)
        {
            StartSign = start;
            EndSign = end;
            Length = Vector3.Distance(StartSign.anchoredPosition, EndSign.anchoredPosition);
        }
        /// <summary>
        /// Objects without a Graphic component are skipped, so the list holds only what can fade.
        /// </summary>
        public void SetNeeHideImage(Transform tran)
        {
            Graphic image = tran.GetComponent<Graphic>();
            if (image != null)
            {
                NeedHideImage.Add(image);
            }
        }
        public void HideAllMapLine()
        {
            for (int i = 0; i < NeedHideImage.Count; i++)
            {
                // Fades alpha to 0 over half a second; the third argument makes the fade ignore
                // Time.timeScale. The objects stay active.
                NeedHideImage[i].CrossFadeAlpha(0, 0.5f, true);
            }
        }
        private void SetNeeHideDrawLine(RectTransform rect)
        {
            Graphic image = rect.GetComponent<Graphic>();
            if (image != null)
            {
                NeedHideDrawLine.Add(image);
            }
        }
        public void HideAllDrawLine()
        {
            for (int i = 0; i < NeedHideDrawLine.Count; i++)
            {
                NeedHideDrawLine[i].CrossFadeAlpha(0, 0.5f, true);
            }
        }
        public RectTransform DrawLinePoint
        {
            // Assigning either draw-line property also registers its Graphic for HideAllDrawLine;
            // writing the public backing field directly skips that registration.
            set
            {
                sDrawLinePoint = value;
                SetNeeHideDrawLine(sDrawLinePoint);
            }
            get
            {
                return sDrawLinePoint;
            }
        }
        public RectTransform ImgLine
        {
            set
            {
                sImgLine = value;
                SetNeeHideDrawLine(sImgLine);
            }
            get
            {
                return sImgLine;
            }
        }

        public RectTransform sDrawLinePoint;
        public RectTransform sImgLine;
        public RectTransform StartSign;
        public RectTransform EndSign;
        public bool NeedPlayNow;
        public float RotAngle;
        /// <summary>
        /// InitAngle is the segment direction measured from the screen's +x axis and drives the
        /// hint line rotation. RotAngle is the turn from the previous segment, or from +x for the
        /// first segment.
        /// </summary>
        public float InitAngle;
        public float Length;
        /// <summary>
        /// Cumulative path distance at which the segment starts and ends; the last segment's end
        /// gets an extra 5.
        /// </summary>
        public float StartLength;
        public float EndLength;
        private List<Graphic> NeedHideImage = new List<Graphic>();
        private List<Graphic> NeedHideDrawLine = new List<Graphic>();
    }
        /// <summary>
        /// Supplies MapConfigName and the three band factors LineOne to LineThree.
        /// InitOperationPath reads the factors even when no points were loaded, so the template
        /// must be set before the init steps run.
        /// </summary>
        public MapTemplate mMapTemplate;

    public MapTexureEditor() { }

    #region M
    /// <summary>
    /// Clones the editor prefab under the object named Canvas, adds this component to the clone,
    /// then stores the template for the init steps.
    /// </summary>
    public static MapTexureEditor Create(MapTemplate temp)
    {
        GameObject goLoad = Common.InstantiateDump("UI/Prefab/MapBuilderEditor", GameObject.Find("Canvas"));
        MapTexureEditor edit = goLoad.AddComponent<MapTexureEditor>();
        edit.mMapTemplate = temp;
        return edit;
    }
    /// <summary>
    /// The three steps append to the lists and add onto AllLenght without clearing them, so they
    /// should run once per instance; calling Init as well would build a second path on top of the
    /// first.
    /// </summary>
    protected override void SuperOnStart()
    {
        base.SuperOnStart();
        InitUI();
        InitMapTemplate();
        InitOperationPath();
    }

    /// <summary>
    /// Public entry to the same sequence as SuperOnStart.
    /// </summary>
    public void Init()
    {
        InitUI();
        InitMapTemplate();
        InitOperationPath();
    }
    /// <summary>
    /// These children are the templates that the later steps clone, so this must run first.
    /// </summary>
    private void InitUI()
    {
        mHintLine = WJUtils.FindComponent<RectTransform>(gameObject, "HintLine");
        mHintLine_Common = WJUtils.FindComponent<RectTransform>(gameObject, "common");
        mHintLine_One_Class = WJUtils.FindComponent<RectTransform>(gameObject, "one_class");
        mHintLine_Tow_Class = WJUtils.FindComponent<RectTransform>(gameObject, "two_class");
        mHintLine_Three_Class = WJUtils.FindComponent<RectTransform>(gameObject, "three_class");
        mHintLine_Tips_Class = WJUtils.FindComponent<RectTransform>(gameObject, "tips_class");
        mSignPoint = WJUtils.FindComponent<RectTransform>(gameObject, "SignPoint");
        mSignParent = WJUtils.FindComponent<RectTransform>(gameObject, "SignParent");
        mDrawParent = WJUtils.FindComponent<RectTransform>(gameObject, "DrawParent");
        mDrawLine = WJUtils.FindComponent<RectTransform>(gameObject, "DrawLine");
        mResultPoint = WJUtils.FindComponent<RectTransform>(gameObject, "ResultPoint");
    }
    /// <summary>
    /// Does nothing without a template. A missing asset logs an error and leaves the point list
    /// empty.
    /// </summary>
    private void InitMapTemplate()
    {
        if (mMapTemplate == null) { return; }
        TextAsset textAsset = Resources.Load("MapConfig/" + mMapTemplate.MapConfigName, typeof(TextAsset)) as TextAsset;
        if (textAsset == null)
        {
            Debug.LogError("关卡配置错误");
            return;
        }

        // Format: points separated by '|', each written as x,y,z with '.' decimals;
        // "0,0,0|200,0,0|200,150,0" gives three points. Every entry needs three numbers, and an
        // empty entry, such as one after a trailing '|', makes float.Parse throw.
        string[] lineString = textAsset.text.Split('|');
        for (int i = 0; i < lineString.Length; i++)
        {
            string[] pointString = lineString[i].Split(',');
            float x = float.Parse(pointString[0], CultureInfo.InvariantCulture);
            float y = float.Parse(pointString[1], CultureInfo.InvariantCulture);
            float z = float.Parse(pointString[2], CultureInfo.InvariantCulture);
            Vector3 signPos = new Vector3(x, y, z);
            // Each point is a clone of the SignPoint template, placed by local position under
            // SignParent, named by its index and added in file order; that order is the path
            // order.
            RectTransform point = GameObject.Instantiate<RectTransform>(mSignPoint);
            point.transform.parent = mSignParent.transform;
            point.transform.localPosition = signPos;
            point.transform.localScale = Vector3.one;
            point.name = "pos_0" + i.ToString();
            point.gameObject.SetActive(true);
            mLis_SignPoint.Add(point);
        }
    }
    /// <summary>
    /// Needs the sign points from InitMapTemplate and the templates from InitUI. It makes three
    /// passes: build the segments, measure their angles and lengths, then create each segment's
    /// hint line and draw line.
    /// </summary>
    private void InitOperationPath()
    {
        for (int i = 0; i < mLis_SignPoint.Count; i++)
        {
            LineData mLineData = new LineData();
            // The last segment joins the final point back to the first, so N points give N
            // segments and a closed loop; a single point gives one zero-length segment.
            int nextIndex = i + 1 < mLis_SignPoint.Count ? i + 1 : 0;
            mLineData.SetSingPoint(mLis_SignPoint[i], mLis_SignPoint[nextIndex]);
            mLis_LineData.Add(mLineData);
        }
        //计算出角度，加出路线总长度
        for (int i = 0; i < mLis_LineData.Count; i++)
        {
            int preIndex = i - 1 < 0 ? mLis_LineData.Count - 1 : i - 1;
            int nextIndex = i + 1 >= mLis_LineData.Count ? 0 : i + 1;
            float angle = 0;
            float initAngle = 0;
            // The first segment has no previous segment, so a point one unit left of its start is
            // passed as the previous point and its turn is measured from +x.
            if (i == 0)
            {
                angle = GetAngle(mLis_LineData[i].StartSign.transform.position + Vector3.left, mLis_LineData[i].StartSign.transform.position, mLis_LineData[i].EndSign.transform.position);
            }
            else
            { angle = GetAngle(mLis_LineData[preIndex].StartSign.transform.position, mLis_LineData[i].StartSign.transform.position, mLis_LineData[i].EndSign.transform.position); }
            // Always measured from +x, whatever the previous segment. A segment going straight up
            // gives 90 and one going straight down gives -90; the value becomes the hint line's z
            // rotation.
            initAngle = GetAngle(mLis_LineData[i].StartSign.transform.position + Vector3.left, mLis_LineData[i].StartSign.transform.position, mLis_LineData[i].EndSign.transform.position);//初始角度，垂直于屏幕

            mLis_LineData[i].InitAngle = initAngle;
            mLis_LineData[i].SetRotAngle(angle);
            // Running totals: with lengths 100, 50 and 80, StartLength is 0, 100 and 150 and
            // EndLength is 100, 150 and 235. The last segment, whose nextIndex wraps to 0, gets 5
            // added, and AllLenght ends at 230.
            mLis_LineData[i].StartLength = AllLenght;
            AllLenght += mLis_LineData[i].Length;
            mLis_LineData[i].EndLength = nextIndex == 0 ? AllLenght + 5 : AllLenght;
        }//计算整个路径长度  ，不包含画线距离

        // The template factors times the total give absolute distances along the path; 230 with
        // 0.5, 0.75 and 0.9 gives 115, 172.5 and 207. The bands are common below Grade_One,
        // one_class up to Grade_Two, two_class up to Grade_Three, and three_class to the end.
        Grade_One = AllLenght * mMapTemplate.LineOne;
        Grade_Two = AllLenght * mMapTemplate.LineTwo;
        Grade_Three = AllLenght * mMapTemplate.LineThree;
        // Distance along the path to the current segment's start, matching that segment's
        // StartLength.
        float curDisLength = 0;//当前实例化的距离
        // Parent for the next draw line: it starts as this object and becomes each segment's line
        // image in turn.
        Transform mFinalLineParent = this.transform;
        //实例化提示线
        for (int i = 0; i < mLis_LineData.Count; i++)
        {
            // One hint line per segment, placed at the segment start and turned by InitAngle so
            // the length set on its x size runs along the segment.
            RectTransform line = GameObject.Instantiate<RectTransform>(mHintLine);
            line.transform.parent = mSignParent.transform;
            line.transform.localScale = Vector3.one;
            line.transform.position = mLis_LineData[i].StartSign.transform.position;
            line.rotation = Quaternion.Euler(new Vector3(0, 0, mLis_LineData[i].InitAngle));
            line.name = "HintLine_" + i.ToString();
            line.gameObject.SetActive(true);
            mLis_LineData[i].SetNeeHideImage(line);

            // basics spans the full segment length and holds the band pieces; its height follows
            // the hint line's.
            RectTransform basics = WJUtils.FindComponent<RectTransform>(line.gameObject, "basics");
            basics.transform.localScale = Vector3.one;
            basics.anchoredPosition = Vector3.zero;
            basics.sizeDelta = new Vector3(mLis_LineData[i].Length, line.sizeDelta.y);
            basics.gameObject.SetActive(true);

            // The segment ends strictly before Grade_One, so a single common piece covers all of
            // it.
            if (curDisLength + mLis_LineData[i].Length < Grade_One)
            {
                RectTransform common = GameObject.Instantiate<RectTransform>(mHintLine_Common, basics.transform);
                common.transform.localScale = Vector3.one;
                common.anchoredPosition = Vector3.zero;
                common.sizeDelta = new Vector3(mLis_LineData[i].Length, basics.sizeDelta.y);
                common.gameObject.SetActive(true);
                mLis_LineData[i].SetNeeHideImage(common);
                RawImage img_common = common.GetComponent<RawImage>();
                // The uv width follows the piece's width while the uv height stays 1, so texture
                // density along the line is the same whatever the piece length. Every piece below
                // repeats this.
                float uv_width = img_common.rectTransform.rect.width / 8;
                float uv_height = 1;
                img_common.uvRect = new Rect(img_common.uvRect.x, img_common.uvRect.y, uv_width, uv_height);
            }
            else
            {
                // Grade_One falls inside this segment: a common piece runs up to it (skipped when
                // Grade_One is exactly at the start), then a one_class piece starts at that
                // offset. In the example, segment 1 spans 100 to 150, giving a common piece 15
                // long and one_class from offset 15.
                if (Grade_One >= curDisLength && Grade_One <= curDisLength + mLis_LineData[i].Length)
                {
                    float curDisMargin = Grade_One - curDisLength;
                    if (curDisMargin > 0)
                    {
                        RectTransform common_front = GameObject.Instantiate<RectTransform>(mHintLine_Common, basics.transform);
                        common_front.transform.localScale = Vector3.one;
                        common_front.anchoredPosition = Vector3.zero;
                        common_front.sizeDelta = new Vector3(curDisMargin, basics.sizeDelta.y);
                        common_front.gameObject.SetActive(true);
                        mLis_LineData[i].SetNeeHideImage(common_front);
                        RawImage img_common = common_front.GetComponent<RawImage>();
                        float uv_width = img_common.rectTransform.rect.width / 8;
                        float uv_height = 1;
                        img_common.uvRect = new Rect(img_common.uvRect.x, img_common.uvRect.y, uv_width, uv_height);
                    }

                    // The one_class piece runs to Grade_Two or to the segment end, whichever is
                    // nearer. In the example that is min(57.5, 35) = 35, so Grade_Two is handled
                    // by a later segment.
                    float tmp_Y_Margin = Grade_Two - Grade_One;
                    if (tmp_Y_Margin > curDisLength + mLis_LineData[i].Length - Grade_One)
                    {
                        tmp_Y_Margin = curDisLength + mLis_LineData[i].Length - Grade_One;
                    }
                    RectTransform two_class = GameObject.Instantiate<RectTransform>(mHintLine_One_Class, basics.transform);
                    two_class.transform.localScale = Vector3.one;
                    two_class.anchoredPosition = Vector3.zero + new Vector2(curDisMargin, 0);
                    two_class.sizeDelta = new Vector3(tmp_Y_Margin, basics.sizeDelta.y);
                    two_class.gameObject.SetActive(true);
                    mLis_LineData[i].SetNeeHideImage(two_class);
                    RawImage img_two_class = two_class.GetComponent<RawImage>();
                    float img_two_class_width = img_two_class.rectTransform.rect.width / 8;
                    float img_two_class_height = 1;
                    img_two_class.uvRect = new Rect(img_two_class.uvRect.x, img_two_class.uvRect.y, img_two_class_width, img_two_class_height);
                }
                // Grade_Two falls inside this segment: two_class starts at its offset and runs to
                // Grade_Three or to the segment end.
                if (Grade_Two >= curDisLength && Grade_Two <= curDisLength + mLis_LineData[i].Length)
                {
                    float curDisMargin = Grade_Two - curDisLength;
                    // A leading one_class piece is needed only when Grade_One lay in an earlier
                    // segment; if it is in this one, the block above already covers the stretch up
                    // to Grade_Two. Example segment 2 (150 to 230) gets one_class 22.5 long, then
                    // two_class from 22.5 with length min(34.5, 57.5) = 34.5.
                    if (curDisMargin > 0 && Grade_One < curDisLength)
                    {
                        RectTransform two_class_front = GameObject.Instantiate<RectTransform>(mHintLine_One_Class, basics.transform);
                        two_class_front.transform.localScale = Vector3.one;
                        two_class_front.anchoredPosition = Vector3.zero;
                        two_class_front.sizeDelta = new Vector3(curDisMargin, basics.sizeDelta.y);
                        two_class_front.gameObject.SetActive(true);
                        mLis_LineData[i].SetNeeHideImage(two_class_front);
                        RawImage img_two_class_front = two_class_front.GetComponent<RawImage>();
                        float img_two_class_front_width = img_two_class_front.rectTransform.rect.width / 8;
                        float img_two_class_front_height = 1;
                        img_two_class_front.uvRect = new Rect(img_two_class_front.uvRect.x, img_two_class_front.uvRect.y, img_two_class_front_width, img_two_class_front_height);
                    }

                    float tmp_Y_Margin = Grade_Three - Grade_Two;
                    if (tmp_Y_Margin > curDisLength + mLis_LineData[i].Length - Grade_Two)
                    {
                        tmp_Y_Margin = curDisLength + mLis_LineData[i].Length - Grade_Two;
                    }
                    RectTransform two_class = GameObject.Instantiate<RectTransform>(mHintLine_Tow_Class, basics.transform);
                    two_class.transform.localScale = Vector3.one;
                    two_class.anchoredPosition = Vector3.zero + new Vector2(curDisMargin, 0);
                    two_class.sizeDelta = new Vector3(tmp_Y_Margin, basics.sizeDelta.y);
                    two_class.gameObject.SetActive(true);
                    mLis_LineData[i].SetNeeHideImage(two_class);
                    RawImage img_two_class = two_class.GetComponent<RawImage>();
                    float img_two_class_width = img_two_class.rectTransform.rect.width / 8;
                    float img_two_class_height = 1;
                    img_two_class.uvRect = new Rect(img_two_class.uvRect.x, img_two_class.uvRect.y, img_two_class_width, img_two_class_height);
                }

                // Grade_Three falls inside this segment: three_class runs from its offset to the
                // path end or the segment end. In the example it starts at 57 with length 23;
                // Grade_Two is in this segment too, so no leading two_class is added, and 22.5 +
                // 34.5 + 23 fill the 80.
                if (Grade_Three >= curDisLength && Grade_Three <= curDisLength + mLis_LineData[i].Length)
                {
                    float curDisMargin = Grade_Three - curDisLength;
                    if (curDisMargin > 0 && Grade_Two < curDisLength)
                    {
                        RectTransform two_class_front = GameObject.Instantiate<RectTransform>(mHintLine_Tow_Class, basics.transform);
                        two_class_front.transform.localScale = Vector3.one;
                        two_class_front.anchoredPosition = Vector3.zero;
                        two_class_front.sizeDelta = new Vector3(curDisMargin, basics.sizeDelta.y);
                        two_class_front.gameObject.SetActive(true);
                        mLis_LineData[i].SetNeeHideImage(two_class_front);
                        RawImage img_two_class = two_class_front.GetComponent<RawImage>();
                        float img_two_class_width = img_two_class.rectTransform.rect.width / 8;
                        float img_two_class_height = 1;
                        img_two_class.uvRect = new Rect(img_two_class.uvRect.x, img_two_class.uvRect.y, img_two_class_width, img_two_class_height);
                    }

                    float tmp_Y_Margin = AllLenght - Grade_Three;
                    if (tmp_Y_Margin > curDisLength + mLis_LineData[i].Length - Grade_Three)
                    {
                        tmp_Y_Margin = curDisLength + mLis_LineData[i].Length - Grade_Three;
                    }
                    RectTransform three_class = GameObject.Instantiate<RectTransform>(mHintLine_Three_Class, basics.transform);
                    three_class.transform.localScale = Vector3.one;
                    three_class.anchoredPosition = Vector3.zero + new Vector2(curDisMargin, 0);
                    three_class.sizeDelta = new Vector3(tmp_Y_Margin, basics.sizeDelta.y);
                    three_class.gameObject.SetActive(true);
                    mLis_LineData[i].SetNeeHideImage(three_class);
                    RawImage img_three_class = three_class.GetComponent<RawImage>();
                    float img_three_class_width = img_three_class.rectTransform.rect.width / 8;
                    float img_three_class_height = 1;
                    img_three_class.uvRect = new Rect(img_three_class.uvRect.x, img_three_class.uvRect.y, img_three_class_width, img_three_class_height);
                }




                // These last three checks handle a segment lying wholly inside one band
                // (one_class, two_class, or anything from Grade_Three on), each with a single
                // full-length piece.
                if (curDisLength >= Grade_One && curDisLength + mLis_LineData[i].Length <= Grade_Two)
                {
                    RectTransform two_class_two = GameObject.Instantiate<RectTransform>(mHintLine_One_Class, basics.transform);
                    two_class_two.transform.localScale = Vector3.one;
                    two_class_two.anchoredPosition = Vector3.zero;
                    two_class_two.sizeDelta = new Vector3(mLis_LineData[i].Length, basics.sizeDelta.y);
                    two_class_two.gameObject.SetActive(true);
                    mLis_LineData[i].SetNeeHideImage(two_class_two);
                    RawImage img_two_class = two_class_two.GetComponent<RawImage>();
                    float img_two_class_width = img_two_class.rectTransform.rect.width / 8;
                    float img_two_class_height = 1;
                    img_two_class.uvRect = new Rect(img_two_class.uvRect.x, img_two_class.uvRect.y, img_two_class_width, img_two_class_height);
                }

                if (curDisLength >= Grade_Two && curDisLength + mLis_LineData[i].Length <= Grade_Three)
                {
                    RectTransform two_class_two = GameObject.Instantiate<RectTransform>(mHintLine_Tow_Class, basics.transform);
                    two_class_two.transform.localScale = Vector3.one;
                    two_class_two.anchoredPosition = Vector3.zero;
                    two_class_two.sizeDelta = new Vector3(mLis_LineData[i].Length, basics.sizeDelta.y);
                    two_class_two.gameObject.SetActive(true);
                    mLis_LineData[i].SetNeeHideImage(two_class_two);
                    RawImage img_two_class = two_class_two.GetComponent<RawImage>();
                    float img_two_class_width = img_two_class.rectTransform.rect.width / 8;
                    float img_two_class_height = 1;
                    img_two_class.uvRect = new Rect(img_two_class.uvRect.x, img_two_class.uvRect.y, img_two_class_width, img_two_class_height);
                }

                if (curDisLength >= Grade_Three)
                {
                    RectTransform two_class_two = GameObject.Instantiate<RectTransform>(mHintLine_Three_Class, basics.transform);
                    two_class_two.transform.localScale = Vector3.one;
                    two_class_two.anchoredPosition = Vector3.zero;
                    two_class_two.sizeDelta = new Vector3(mLis_LineData[i].Length, basics.sizeDelta.y);
                    two_class_two.gameObject.SetActive(true);
                    mLis_LineData[i].SetNeeHideImage(two_class_two);
                    RawImage img_three_class = two_class_two.GetComponent<RawImage>();
                    float img_three_class_width = img_three_class.rectTransform.rect.width / 8;
                    float img_three_class_height = 1;
                    img_three_class.uvRect = new Rect(img_three_class.uvRect.x, img_three_class.uvRect.y, img_three_class_width, img_three_class_height);
                }
            }
            // Advanced only after the band pieces, because they measure their offsets from this
            // segment's start.
            curDisLength += mLis_LineData[i].Length;
            //实例化绘画线
            RectTransform point = GameObject.Instantiate<RectTransform>(mDrawLine, mFinalLineParent);
            if (i == 0)
            {
                point.transform.position = mLis_LineData[i].StartSign.transform.position;
                point.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
            }
            else
            {
                point.anchoredPosition3D = Vector3.zero;
                point.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            point.transform.localScale = Vector3.one;
            point.name = i.ToString();
            // The draw line starts hidden and its line image has zero width, so nothing shows
            // until it is activated and widened.
            point.gameObject.SetActive(false);
            RectTransform pointImg = WJUtils.FindComponent<RectTransform>(point.gameObject, "line");
            pointImg.sizeDelta = new Vector2(0, pointImg.sizeDelta.y);
            mFinalLineParent = pointImg.transform;
            mLis_LineData[i].DrawLinePoint = point;//绘制点
            mLis_LineData[i].ImgLine = pointImg;
        }
    }

    /// <summary>
    /// Total path length, the sum of segment lengths measured from anchored positions.
    /// </summary>
    private float AllLenght = 0;
    private float DarwLength;

    /// <summary>
    /// Absolute distances along the path where the bands change.
    /// </summary>
    private float Grade_One;
    private float Grade_Two;
    private float Grade_Three;
    private RectTransform mDrawParent;
    private RectTransform mDrawLine;
    private RectTransform mResultPoint;
    private RectTransform mSignPoint;
    private RectTransform mSignParent;
    /// <summary>
    /// One entry per sign point, in path order.
    /// </summary>
    private List<LineData> mLis_LineData = new List<LineData>();
    private List<RectTransform> mLis_SignPoint = new List<RectTransform>();
    //此段线图片
    private RectTransform mHintLine;
    private RectTransform mHintLine_Common;
    private RectTransform mHintLine_One_Class;
    private RectTransform mHintLine_Tow_Class;
    private RectTransform mHintLine_Three_Class;
    private RectTransform mHintLine_Tips_Class;


    /// <summary>
    /// Signed turn in degrees from direction a→b to direction b→c, between -180 and 180:
    /// counterclockwise is positive, clockwise negative. With a=(-1,0), b=(0,0) and c=(0,10), ab is
    /// (1,0), bc is (0,10) and the unsigned angle is 90; the clockwise perpendicular (0,-1) has a
    /// negative dot with bc, so 90 is returned. The Debug lines are debug drawing only.
    /// </summary>
    public float GetAngle(Vector3 a, Vector3 b, Vector3 c)
    {
        Vector3 ab = b - a;
        Vector3 bc = c - b;
        Debug.DrawLine(b, b + ab.normalized * 5, Color.green);
        Debug.DrawLine(b, b + bc.normalized * 5, Color.red);
        Vector3 cross = Vector3.Cross(ab, bc);
        Vector3 dir = GetVerticalDir(b, a);
        float dot = Vector3.Dot(dir, bc);
        float angle = Vector3.Angle(ab, bc);
        // Vector3.Angle is unsigned, so the side of ab that bc points to supplies the sign; a dot
        // of exactly 0, as for straight-on or reversed travel, keeps the angle positive.
        if (dot > 0) { angle = -angle; }
        return angle;
    }
    /// <summary>
    /// 获取垂直方向向上的向量
    /// </summary>
    public static Vector3 GetVerticalDir(Vector3 a, Vector3 b)
    {
        // Normalizes a-b and rotates it -90° about z, giving its clockwise perpendicular: (1,0,0)
        // becomes (0,-1,0). A zero input gives a zero vector.
        Vector3 dir = a - b;
        Vector3 dir1 = Quaternion.Euler(0, 0, -90) * dir.normalized;
        return dir1;
    }
    #endregion
}
