/*
 * Loads a closed path of map points from a text resource, then lets the player grow a chain of
 * line segments along it while the pointer is held down. SuperOnStart's order matters: InitUI
 * finds the scene objects, InitEvent hooks pointer-down and the end-animation events,
 * InitMapTemplate creates the points, InitOperationPath needs those points to build a LineData per
 * segment with hint bars and nested drawable lines, and InitTips needs that line data. Update
 * grows one segment's bar per frame while the pointer is down. On release, DoSomething rotates
 * each drawn segment into its turn angle in sequence, and DrawEndGrade then grades the total drawn
 * length against thresholds, swaps the map texture and fades the lines. The end animation's events
 * report the result through mJigsawEndCallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Text;

public class MapJigsaw : EffectWidget
{
	/// <summary>
	/// When true, InitTips lays a full-length tips bar and drops Speed from 340 to 170. The value
	/// is also passed through to mJigsawEndCallback.
	/// </summary>
	public bool IsShowTipsLine;

	public ED_Void mJigsawOutGame;
	/// <summary>
	/// Receives the grade, the map icon's RectTransform and IsShowTipsLine. Every caller clears it
	/// after invoking it, so it fires at most once across the debug key, PopupDefeatedResult and
	/// VictoryCloseSign.
	/// </summary>
	public ED_3Param<int, RectTransform,bool> mJigsawEndCallback;
	
	public JigaswModelueTemplate mJigaswModelueTemplate;
    /// <summary>
    /// Growth rate of the active bar in units per second, scaled by Time.deltaTime in Update.
    /// </summary>
    float Speed = 340;

    /// <summary>
    /// Summed length of every segment, including the one closing the last point back to the first.
    /// DarwLength is the total bar width summed on release.
    /// </summary>
    float AllLenght = 0;
    float DarwLength = 0;
    int EndGarde = 0;
    /// <summary>
    /// Set to AllLenght times the template's LineOne/LineTwo/LineThree. They mark where hint-bar
    /// colours change, and Grade_Three is the lowest drawn length that wins.
    /// </summary>
    float Grade_One = 0;
    float Grade_Two = 0;
    float Grade_Three = 0;

    /// <summary>
    /// Set on pointer down and cleared on pointer up; Update grows bars only while it is true.
    /// </summary>
    bool IsInputDown = false;

    /// <summary>
    /// Next segment DoSomething will rotate; reset to 0 on release.
    /// </summary>
    int EndTweenIndex = 0;
	
	/// <summary>
	/// One segment between two consecutive sign points. It holds the drawable line object and its
	/// growing bar, the turn angle and the cumulative lengths, and collects the graphics to fade
	/// when the round ends.
	/// </summary>
	class LineData
	{
		public RectTransform sDrawLinePoint;

		public RectTransform DrawLinePoint
		{
			get{ return sDrawLinePoint;}
			// Each assignment also registers the object's Graphic for HideAllDrawLine, so
			// assigning twice registers both objects.
			set
			{
				sDrawLinePoint = value;
				SetNeeHideDrawLine(sDrawLinePoint);
			}
		}


		public RectTransform sImgLine;

		public RectTransform ImgLine
		{
			get{ return sImgLine;}
			set
			{
				sImgLine = value;
				SetNeeHideDrawLine(sImgLine);
			}
		}

		
		public RectTransform StartSign;
		public RectTransform EndSign;
		/// <summary>
		/// True when the turn angle is zero or positive. DoSomething starts such segments together
		/// with the one before them instead of waiting for it to finish.
		/// </summary>
		public bool NeedPlayNow = false;

		/// <summary>
		/// RotAngle is the signed turn from the previous segment's direction and is the target
		/// local z rotation of DrawLinePoint. InitAngle is measured from a leftward reference and
		/// orients the hint bar.
		/// </summary>
		public float RotAngle = 0;
		public float InitAngle = 0;
		public float Length = 0;
		/// <summary>
		/// Cumulative path length where this segment starts and ends; the last segment's EndLength
		/// carries the same +5 margin DrawEndGrade allows.
		/// </summary>
		public float StartLength = 0;
		public float EndLength = 0;

		public void SetRotAngle(float rotangle)
		{
			RotAngle = rotangle;
            NeedPlayNow = RotAngle >= 0;
		}

		/// <summary>
		/// Length comes from anchoredPosition, so it is in the sign parent's local units, while the
		/// angles in InitOperationPath use world positions.
		/// </summary>
		public void SetSingPoint(RectTransform start,RectTransform end)
		{
			StartSign = start;
			EndSign = end;
			Length = Vector3.Distance(StartSign.anchoredPosition, EndSign.anchoredPosition);
		}

		private List<Graphic> NeedHideImage = new List<Graphic>();

		/// <summary>
		/// Objects without a Graphic are skipped silently, so only coloured pieces are faded later.
		/// </summary>
		public void SetNeeHideImage(Transform tran)
		{
			Graphic g = tran.GetComponent<Graphic>();
			if(g != null)
				NeedHideImage.Add(g);

		}

		public void HideAllMapLine()
		{
			for(int i = 0 ; i < NeedHideImage.Count ; i++)
			{
				// Fades to zero over half a second regardless of Time.timeScale, leaving the
				// objects active.
				NeedHideImage[i].CrossFadeAlpha(0, 0.5f, true);
			}
		}
		

		
		private List<Graphic> NeedHideDrawLine = new List<Graphic>();
		
		private void SetNeeHideDrawLine(RectTransform rect)
		{
			Graphic g = rect.GetComponent<Graphic>();
			if(g != null)
				NeedHideDrawLine.Add(g);
		}
		
		public void HideAllDrawLine()
		{
			for(int i = 0 ; i < NeedHideDrawLine.Count ; i++)
			{
				NeedHideDrawLine[i].CrossFadeAlpha(0, 0.5f, true);
			}
		}
	}

    List<RectTransform> mLis_Star = new List<RectTransform>(); //星块

	List<LineData> mLis_LineData = new List<LineData>();//线条数据
	
	/// <summary>
	/// Points in the order they appear in the config. Segment i runs from point i to point i+1, and
	/// the last segment wraps back to point 0.
	/// </summary>
	List<RectTransform> mLis_SignPoint = new List<RectTransform>();//每段线条的起点

    private UGUIEvent mInputEvent;
    
    //纹理
    private RawImage mMapIcon;
    private Button mBtn_Setting;
    private GuidePanel mGuidePanel;
    private Image mSp_bg_01;
    private RectTransform sp_remark01;
    private RectTransform sp_remark02;
    private Animator mAn_GameOveTween;
    private Text mlb_remark;
    private RectTransform mTherrStar;
    private RectTransform mEffectParent;
	
	private RectTransform mGameingPanel;
    
	//连线
	private RectTransform mDrawParent;//画线父物体
	private RectTransform mDrawLine;//画线预设
	
	//结果星星
	private RectTransform mResultPoint;

    //底部标记
    private RectTransform mSignPoint;
    private RectTransform mSignParent;
    private RectTransform mHintLine;

    private RectTransform mHintLine_Common;
    private RectTransform mHintLine_One_Class;
    private RectTransform mHintLine_Tow_Class;
    private RectTransform mHintLine_Three_Class;
    private RectTransform mHintLine_Tips_Class;

	// Use this for initialization
	protected override void SuperOnStart () 
	{
        // InitOperationPath reads the points InitMapTemplate creates, and InitTips reads
        // mLis_LineData[0], so this order cannot change.
        base.SuperOnStart();
		InitUI();
		InitEvent();
		InitMapTemplate();
		InitOperationPath();


        if (IsShowTipsLine == true)
        {
            InitTips();
        }
	}
	
	// Update is called once per frame
	void Update () 
	{
        // Debug shortcut that reports grade 1 at once. Because the callback is cleared here, the
        // later end-of-round calls skip it.
        if (Input.GetKeyDown("d") && mJigsawEndCallback != null)
        {
            RectTransform rect = mMapIcon.GetComponent<RectTransform>();
            mJigsawEndCallback(1, rect, IsShowTipsLine);
            mJigsawEndCallback = null;
        }
		// Each frame grows only the first segment whose bar is still shorter than its Length, then
		// breaks. Every drawable object is activated, and since each one is nested under the
		// previous bar, they move with it as it grows.
		if(IsInputDown == true)
		{
			for(int i = 0 ; i < mLis_LineData.Count ; i++)
			{
				mLis_LineData[i].DrawLinePoint.gameObject.SetActive(true);
                // Strict comparison, so a bar clamped to exactly Length is passed over next frame.
                // The last segment always qualifies and can keep growing past its Length.
                if (mLis_LineData[i].Length > mLis_LineData[i].ImgLine.sizeDelta.x || i == mLis_LineData.Count - 1)
				{
					mLis_LineData[i].ImgLine.sizeDelta += new Vector2(Time.deltaTime * Speed, 0);
					
					
					// Example: Length 100, bar at 98, Speed 340 and deltaTime 0.02 add 6.8 to
					// reach 104.8, which is clamped back to 100. The last segment is not clamped,
					// so overshoot shows up in DarwLength.
					if(mLis_LineData[i].ImgLine.sizeDelta.x >= mLis_LineData[i].Length && i!= mLis_LineData.Count - 1)
					{
						mLis_LineData[i].ImgLine.sizeDelta = new Vector2( mLis_LineData[i].Length , mLis_LineData[i].ImgLine.sizeDelta.y);
					}
					
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Each run does its work before any yield. Sequencing comes from tween completion callbacks
	/// restarting the coroutine, not from waiting inside it.
	/// </summary>
	private IEnumerator DoSomething()
	{
        if (EndTweenIndex < mLis_LineData.Count)
        {
            // A bar with zero width was never drawn, so rotation stops there and the round is
            // graded.
            if (mLis_LineData[EndTweenIndex].ImgLine.sizeDelta.x <= 0)
            {
                StopCoroutine("DoSomething");
                DrawEndGrade();
            }
            else
            {
                // Only this tween's completion advances the index by one more and continues, so
                // the chain waits on it alone.
                EndGamePlayTween(mLis_LineData[EndTweenIndex], () =>
                {
                    EndTweenIndex++;
                    StartCoroutine(DoSomething());
                });

                // Consecutive following segments with NeedPlayNow are tweened immediately with no
                // callback, and the index skips past them. Example: index 0 with segments 1 and 2
                // flagged leaves the index at 2; the callback raises it to 3, so the next run
                // starts at segment 3.
                for (int i = EndTweenIndex + 1; i < mLis_LineData.Count; i++)
                {
                    if (mLis_LineData[i].NeedPlayNow == true)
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
            // All segments have been rotated, so grading happens.
            StopCoroutine("DoSomething");
            DrawEndGrade();
            yield return null;
        }
	}

    private void EndGamePlayTween(LineData linedata, ED_Void callback = null)
	{
        // Linear tween of local z from the current Euler angle to RotAngle at 300 degrees per
        // second. Example: from 0 to -90 takes 0.3 s. The callback runs only when the tween
        // completes.
        DOTween.To(() => linedata.DrawLinePoint.localEulerAngles.z, (a) => linedata.DrawLinePoint.localRotation = Quaternion.Euler(new Vector3(0, 0, a)), linedata.RotAngle, Mathf.Abs(linedata.DrawLinePoint.localEulerAngles.z - linedata.RotAngle) / 300).SetEase(Ease.Linear).OnComplete(()=>
        {
            if (callback != null)
            {
                callback();
            }
        });
	}

    private void InitUI()
    {
		mGameingPanel = WJUtils.FindComponent<RectTransform>(gameObject, "GameingPanel");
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
		mMapIcon = WJUtils.FindComponent<RawImage>(gameObject, "MapIcon");
        mBtn_Setting = WJUtils.FindComponent<Button>(gameObject, "btn_setting");
        mSp_bg_01 = WJUtils.FindComponent<Image>(gameObject, "sp_1");
        sp_remark01 = WJUtils.FindComponent<RectTransform>(gameObject, "sp_remark01");
        sp_remark02 = WJUtils.FindComponent<RectTransform>(gameObject, "sp_remark02");

        mAn_GameOveTween = WJUtils.FindComponent<Animator>(gameObject, "GameOveTween");
        mlb_remark = WJUtils.FindComponent<Text>(gameObject, "lb_remark");
        mTherrStar = WJUtils.FindComponent<RectTransform>(gameObject, "TherrStar");
        mEffectParent = WJUtils.FindComponent<RectTransform>(gameObject, "EffectParent");
    }

    /// <summary>
    /// Only pointer-down is hooked here. Pointer-up is added by OnTouchScreenBegin, so a release
    /// without a prior press does nothing.
    /// </summary>
    private void InitEvent()
    {
        mInputEvent = this.GetComponent<UGUIEvent>();
        // Keys map animation-event names fired by the end animator to the handlers that report or
        // hide results.
        mInputEvent.onPointerDown += OnTouchScreenBegin;

        UGUIAnimationEvent GameOveTween = WJUtils.FindComponent<UGUIAnimationEvent>(gameObject, "GameOveTween");
        GameOveTween.SetCallBackEvent("VictoryCloseSign",VictoryCloseSign);
        GameOveTween.SetCallBackEvent("PopupDefeatedResult", PopupDefeatedResult);
        GameOveTween.SetCallBackEvent("DefeatedCloseSign", DefeatedCloseSign);
             
        mBtn_Setting.onClick.AddListener(OnClickSetting);
    }

    private void InitMapTemplate()
    {
        // Without a template no points are created, and mLis_SignPoint stays empty.
        if (this.mJigaswModelueTemplate == null)
        {
            return;
        }

        Text MapName = WJUtils.FindComponent<Text>(gameObject, "MapName");
        MapName.text = Common.GetString("@Jigasw_" + this.mJigaswModelueTemplate.MapIndex);
        
        //解析map
        TextAsset level = Resources.Load("MapConfig/" + this.mJigaswModelueTemplate.MapConfigName, typeof(TextAsset)) as TextAsset;
        if (level == null)
        {
            Debug.LogError("关卡配置错误=" + this.mJigaswModelueTemplate.MapConfigName);
            return;
        }
        // Entries are separated by '|' and each must hold at least three comma-separated numbers.
        // Example: "10,20,0|30,40,0" yields two points.
        string[] posArray = level.text.Split('|');
        for (int i = 0; i < posArray.Length; i++)
        {
            //解析出坐标
            string[] AddPos = posArray[i].Split(',');
            // InvariantCulture keeps '.' as the decimal separator whatever the device locale.
            float AddX = float.Parse(AddPos[0], CultureInfo.InvariantCulture);
            float AddY = float.Parse(AddPos[1], CultureInfo.InvariantCulture);
            float AddZ = float.Parse(AddPos[2], CultureInfo.InvariantCulture);

            Vector3 MapPointPos = new Vector3(AddX, AddY, AddZ);
            RectTransform point = Object.Instantiate(mSignPoint);
            // Placed in local space under mSignParent, so config coordinates are relative to that
            // parent.
            point.transform.parent = mSignParent.transform;
            point.transform.localPosition = MapPointPos;
            point.transform.localScale = Vector3.one;
            point.name = "pos_0" + i.ToString();
            point.gameObject.SetActive(true);
            mLis_SignPoint.Add(point);
        }
    }

    private void InitOperationPath()
    {
        //起点终点构建线条 LineData结构
        for (int i = 0; i < mLis_SignPoint.Count ; i++)
        {
            // Three points give segments 0→1, 1→2 and 2→0, so the path is always closed.
            LineData AddData = new LineData();
            int EndIndex = (i + 1 < mLis_SignPoint.Count) ? i + 1 : 0;
            AddData.SetSingPoint(mLis_SignPoint[i],mLis_SignPoint[ EndIndex]);
            mLis_LineData.Add(AddData);
        }
        //计算得到起点与终点的角度,所有数据
        for (int i = 0; i < mLis_LineData.Count ; i++)
        {
            // Wraps index -1 to the last segment and index Count to 0, matching the closed loop.
            int LastIndex = ((i - 1) < 0) ? mLis_LineData.Count - 1 : i - 1;
            int nextIndex = ((i + 1) >= mLis_LineData.Count) ? 0 : i + 1;

            float RotAngle = 0;
            float InitAngle = 0;
            // The first segment has no predecessor, so its turn is measured from a direction
            // pointing left of its start point. The others turn relative to the previous segment's
            // direction.
            if (i == 0)
            {
                RotAngle = GetAngle(mLis_LineData[i].StartSign.transform.position + Vector3.left, mLis_LineData[i].StartSign.transform.position, mLis_LineData[i].EndSign.transform.position);
            }
            else
            {
                RotAngle = GetAngle(mLis_LineData[LastIndex].StartSign.transform.position, mLis_LineData[i].StartSign.transform.position, mLis_LineData[i].EndSign.transform.position);
            }
            // Absolute direction of the segment, used to rotate its hint bar.
            InitAngle = GetAngle(mLis_LineData[i].StartSign.transform.position + Vector3.left, mLis_LineData[i].StartSign.transform.position, mLis_LineData[i].EndSign.transform.position);
            this.mLis_LineData[i].InitAngle = InitAngle;

            this.mLis_LineData[i].SetRotAngle(RotAngle);

            // Example: lengths 100, 200, 100 give StartLength 0, 100, 300 and AllLenght 400. The
            // last EndLength becomes 405.
            this.mLis_LineData[i].StartLength = this.AllLenght;
            AllLenght += this.mLis_LineData[i].Length;
            this.mLis_LineData[i].EndLength = (nextIndex == 0) ? (AllLenght + 5) : (AllLenght);
        }
        // Example: with AllLenght 400 and fractions 0.5, 0.7, 0.9 the thresholds are 200, 280 and
        // 360.
        Grade_One = (this.AllLenght) * this.mJigaswModelueTemplate.LineOne;
        Grade_Two = (this.AllLenght) * this.mJigaswModelueTemplate.LineTwo;
        Grade_Three = (this.AllLenght) * this.mJigaswModelueTemplate.LineThree;

        // Running start position of the current segment along the path, compared with the
        // thresholds to split its hint bar into colour bands.
        float OffsetLenght = 0;
        Transform DrawTran = mDrawParent.transform;
        for (int i = 0; i < this.mLis_LineData.Count ; i++)
        {
      
            //标签构建线条，一种颜色段，两种颜色段，三种颜色段
            RectTransform AddLine = Object.Instantiate(mHintLine);
            AddLine.transform.parent = mSignParent.transform;
            AddLine.transform.localScale = Vector3.one;
            // The hint bar starts at the segment's start point and is turned to InitAngle so it
            // lies along the segment.
            AddLine.transform.position = mLis_LineData[i].StartSign.transform.position;
            AddLine.transform.rotation = Quaternion.Euler(new Vector3(0, 0, this.mLis_LineData[i].InitAngle));
            AddLine.name = "HintLine_" + i.ToString();
            AddLine.gameObject.SetActive(true);

            // The hint container and every coloured piece below are registered so HideAllMapLine
            // can fade them.
            mLis_LineData[i].SetNeeHideImage(AddLine.transform);

            RectTransform basics = WJUtils.FindComponent<RectTransform>(AddLine.gameObject, "basics");
            basics.transform.localScale = Vector3.one;
            basics.anchoredPosition = Vector2.zero;
            // The base bar spans the whole segment, and the coloured pieces are laid over it from
            // its left edge.
            basics.sizeDelta = new Vector2(this.mLis_LineData[i].Length, AddLine.sizeDelta.y);
            basics.gameObject.SetActive(true);


            //==============最终构建规则
            if(OffsetLenght + this.mLis_LineData[i].Length < this.Grade_One )
            {
                // With thresholds 200/280/360 and lengths 100/200/100, segment 0 (0..100) ends
                // before 200, so it is drawn entirely as the common band.
                RectTransform AddLine_Common = Object.Instantiate(this.mHintLine_Common,basics.transform);
                AddLine_Common.transform.localScale = Vector3.one;
                AddLine_Common.anchoredPosition = Vector2.zero;
                AddLine_Common.sizeDelta = new Vector2(this.mLis_LineData[i].Length , basics.sizeDelta.y);
                AddLine_Common.gameObject.SetActive(true);

                mLis_LineData[i].SetNeeHideImage(AddLine_Common.transform);
            }
            else
            {
                // Segment 1 (100..300) contains 200: a common piece of 100 at x 0, then a
                // one-class piece of min(280-200, 300-200) = 80 at x 100.
                if (Grade_One >= OffsetLenght && Grade_One <= OffsetLenght + this.mLis_LineData[i].Length)
                {
                    float LastLenght = Grade_One - OffsetLenght;
                    if (LastLenght > 0)
                    {
                        RectTransform AddLine_Common = Object.Instantiate(this.mHintLine_Common, basics.transform);
                        AddLine_Common.transform.localScale = Vector3.one;
                        AddLine_Common.anchoredPosition = Vector2.zero;
                        AddLine_Common.sizeDelta = new Vector2(LastLenght , basics.sizeDelta.y);
                        AddLine_Common.gameObject.SetActive(true);

                        mLis_LineData[i].SetNeeHideImage(AddLine_Common.transform);
                    }
                    float DrawLenght = Grade_Two - Grade_One;
                    // Caps the band at the segment's end so a band that continues is not drawn
                    // past this segment.
                    if (DrawLenght > (OffsetLenght + this.mLis_LineData[i].Length - Grade_One))
                    {
                        DrawLenght = (OffsetLenght + this.mLis_LineData[i].Length - Grade_One);
                    }
                    if(DrawLenght > 0)
                    {
                        RectTransform AddLine_One_Class = Object.Instantiate(this.mHintLine_One_Class, basics.transform);
                        AddLine_One_Class.transform.localScale = Vector3.one;
                        // Starts where the common piece ended, LastLenght units along the bar.
                        AddLine_One_Class.anchoredPosition = Vector2.zero + new Vector2(LastLenght, 0);
                        AddLine_One_Class.sizeDelta = new Vector2(DrawLenght, basics.sizeDelta.y);
                        AddLine_One_Class.gameObject.SetActive(true);

                        mLis_LineData[i].SetNeeHideImage(AddLine_One_Class.transform);
                    }
                }
                // Segment 1 also contains 280. Its one-class lead-in is skipped because 200 is not
                // below 100, and a two-class piece of min(80, 300-280) = 20 goes at x 180.
                if (Grade_Two >= OffsetLenght && Grade_Two <= OffsetLenght + this.mLis_LineData[i].Length)
                {
                    float LastLenght = Grade_Two - OffsetLenght;
                    // The lead-in is drawn only when the previous threshold fell before this
                    // segment; otherwise the block above already covered it.
                    if (LastLenght > 0 && Grade_One < OffsetLenght)
                    {
                        RectTransform AddLine_One_Class = Object.Instantiate(this.mHintLine_One_Class, basics.transform);
                        AddLine_One_Class.transform.localScale = Vector3.one;
                        AddLine_One_Class.anchoredPosition = Vector2.zero;
                        AddLine_One_Class.sizeDelta = new Vector2(LastLenght, basics.sizeDelta.y);
                        AddLine_One_Class.gameObject.SetActive(true);

                        mLis_LineData[i].SetNeeHideImage(AddLine_One_Class.transform);
                    }
                     

                    float DrawLenght = Grade_Three - Grade_Two;
                    if(DrawLenght > (OffsetLenght + this.mLis_LineData[i].Length - Grade_Two))
                    {
                        DrawLenght = (OffsetLenght + this.mLis_LineData[i].Length - Grade_Two);
                    }
                    if (DrawLenght > 0)
                    {
                        RectTransform AddLine_Tow_Class = Object.Instantiate(this.mHintLine_Tow_Class, basics.transform);
                        AddLine_Tow_Class.transform.localScale = Vector3.one;
                        AddLine_Tow_Class.anchoredPosition = Vector2.zero + new Vector2(LastLenght, 0);
                        AddLine_Tow_Class.sizeDelta = new Vector2(DrawLenght, basics.sizeDelta.y);
                        AddLine_Tow_Class.gameObject.SetActive(true);

                        mLis_LineData[i].SetNeeHideImage(AddLine_Tow_Class.transform);
                    }
                }
                // Segment 2 (300..400) contains 360: a two-class lead-in of 60 at x 0, since 280 <
                // 300, then a three-class piece of min(400-360, 400-360) = 40 at x 60.
                if (Grade_Three >= OffsetLenght && Grade_Three <= OffsetLenght + this.mLis_LineData[i].Length)
                {
                    float LastLenght = Grade_Three - OffsetLenght;
                    if (LastLenght > 0 && Grade_Two < OffsetLenght)
                    {
                        RectTransform AddLine_Tow_Class = Object.Instantiate(this.mHintLine_Tow_Class, basics.transform);
                        AddLine_Tow_Class.transform.localScale = Vector3.one;
                        AddLine_Tow_Class.anchoredPosition = Vector2.zero;
                        AddLine_Tow_Class.sizeDelta = new Vector2(LastLenght, basics.sizeDelta.y);
                        AddLine_Tow_Class.gameObject.SetActive(true);

                        mLis_LineData[i].SetNeeHideImage(AddLine_Tow_Class.transform);
                    }

                    // The final band runs from Grade_Three to the path's end, capped at this
                    // segment's end.
                    float DrawLenght = AllLenght - Grade_Three;
                    if (DrawLenght > (OffsetLenght + this.mLis_LineData[i].Length - Grade_Three))
                    {
                        DrawLenght = (OffsetLenght + this.mLis_LineData[i].Length - Grade_Three);
                    }
                    if (DrawLenght > 0)
                    {
                        RectTransform AddLine_Three_Class = Object.Instantiate(this.mHintLine_Three_Class, basics.transform);
                        AddLine_Three_Class.transform.localScale = Vector3.one;
                        AddLine_Three_Class.anchoredPosition = Vector2.zero + new Vector2(LastLenght, 0);
                        AddLine_Three_Class.sizeDelta = new Vector2(DrawLenght, basics.sizeDelta.y);
                        AddLine_Three_Class.gameObject.SetActive(true);

                        mLis_LineData[i].SetNeeHideImage(AddLine_Three_Class.transform);
                    }
                }
                //==========================线条满染管理
                if (OffsetLenght >= Grade_One && OffsetLenght + this.mLis_LineData[i].Length <= Grade_Two)
                {
                    // The segment lies wholly between Grade_One and Grade_Two, so it is one band
                    // for its full length.
                    RectTransform AddLine_One_Class = Object.Instantiate(this.mHintLine_One_Class, basics.transform);
                    AddLine_One_Class.transform.localScale = Vector3.one;
                    AddLine_One_Class.anchoredPosition = Vector2.zero;
                    AddLine_One_Class.sizeDelta = new Vector2(this.mLis_LineData[i].Length, basics.sizeDelta.y);
                    AddLine_One_Class.gameObject.SetActive(true);

                    mLis_LineData[i].SetNeeHideImage(AddLine_One_Class.transform);
                }
                // The segment lies wholly between Grade_Two and Grade_Three.
                if (OffsetLenght >= Grade_Two && OffsetLenght + this.mLis_LineData[i].Length <= Grade_Three)
                {
                    RectTransform AddLine_Tow_Class = Object.Instantiate(this.mHintLine_Tow_Class, basics.transform);
                    AddLine_Tow_Class.transform.localScale = Vector3.one;
                    AddLine_Tow_Class.anchoredPosition = Vector2.zero;
                    AddLine_Tow_Class.sizeDelta = new Vector2(this.mLis_LineData[i].Length, basics.sizeDelta.y);
                    AddLine_Tow_Class.gameObject.SetActive(true);

                    mLis_LineData[i].SetNeeHideImage(AddLine_Tow_Class.transform);
                }

                // The segment starts at or beyond Grade_Three, so it is fully in the last band.
                if (OffsetLenght >= Grade_Three)
                {
                    RectTransform AddLine_Three_Class = Object.Instantiate(this.mHintLine_Three_Class, basics.transform);
                    AddLine_Three_Class.transform.localScale = Vector3.one;
                    AddLine_Three_Class.anchoredPosition = Vector2.zero;
                    AddLine_Three_Class.sizeDelta = new Vector2(this.mLis_LineData[i].Length, basics.sizeDelta.y);
                    AddLine_Three_Class.gameObject.SetActive(true);

                    mLis_LineData[i].SetNeeHideImage(AddLine_Three_Class.transform);
                }
            }
            // Advance to the next segment's start only after all threshold checks for this one.
            OffsetLenght += this.mLis_LineData[i].Length;

            //线条标记最终设计
            RectTransform instanceline = Object.Instantiate(mDrawLine, DrawTran);
            // The first drawable sits at the first point with world rotation 90. Each later one is
            // a child of the previous bar at zero offset and zero local rotation, so it inherits
            // all earlier turns and its RotAngle is relative.
            if (i == 0)
            {
                instanceline.transform.localPosition = mLis_LineData[i].StartSign.transform.localPosition;
                instanceline.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
            }
            else
            {
                instanceline.anchoredPosition3D = Vector3.zero;
                instanceline.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            instanceline.transform.localScale = Vector3.one;
            instanceline.name = i.ToString();
            // Kept hidden until pointer down. The bar starts at width 0 and Update widens it.
            instanceline.gameObject.SetActive(false);
            RectTransform line = WJUtils.FindComponent<RectTransform>(instanceline.gameObject, "line");
            line.sizeDelta = new Vector2(0, line.sizeDelta.y);


            // The next segment's drawable is nested under this bar, forming the chain described
            // above.
            DrawTran = line.transform;

            // Through the setters, both objects are registered for fading in HideAllDrawLine.
            this.mLis_LineData[i].DrawLinePoint = instanceline;
            this.mLis_LineData[i].ImgLine = line;
        }
    }

    private void InitPlaySound()
    {
        Common.PlaySoundEffect("SFX:start");
    }

    private void InitTips()
    {
        // Tips mode halves the growth speed from the default 340.
        this.Speed = 170;
        RectTransform AddLine = Object.Instantiate(this.mHintLine_Tips_Class);
        AddLine.transform.parent = mSignParent.transform;
        AddLine.transform.localScale = Vector3.one;
        AddLine.transform.position = mLis_LineData[0].StartSign.transform.position;
        AddLine.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
        AddLine.name = "HintLine_Tips";
        AddLine.sizeDelta = new Vector2(this.AllLenght, AddLine.sizeDelta.y);
        AddLine.gameObject.SetActive(true);
        // Resets the stored failure counter whenever the tips line is shown.
        GameArchives.TipsContinuousFailureCount = 0;
    }

    void OnTouchScreenBegin(PointerEventData t)
    {

        // A guide panel opened by OnClickGuide is closed as soon as drawing starts.
        if (this.mGuidePanel != null)
        {
            PanelManager.ClosePanel(mGuidePanel, PanelManager.CloseType.MoveOutAndDestroy, 0.3f, Ease.InOutSine);
        }

        this.IsInputDown = true;
        mBtn_Setting.interactable = false;
        // The press handler is swapped for the release handler, so a round allows exactly one
        // press and one release.
        mInputEvent.onPointerDown -= OnTouchScreenBegin;
        mInputEvent.onPointerUp += OnTouchScreenEnd;
        Common.PlaySoundEffect("SFX:extend");
    }
    
    void OnTouchScreenEnd(PointerEventData t)
    {
        Common.StopSoundEffect("SFX:extend");
        mInputEvent.onPointerDown -= OnTouchScreenBegin;
        mInputEvent.onPointerUp -= OnTouchScreenEnd;
        this.IsInputDown = false;
        // DoSomething starts rotating from the first segment.
        this.EndTweenIndex = 0;

        // Sums every bar's width, including any overshoot on the last segment. Example: AllLenght
        // 400 and bars 100, 200, 103 give 403.
        for (int i = 0; i < this.mLis_LineData.Count; i++)
        {
            DarwLength += this.mLis_LineData[i].ImgLine.sizeDelta.x;
        }
        // Rotation and grading run only after the total is known.
        StartCoroutine(DoSomething());
    }

    void OnClickSetting()
    {
        // The settings button fades out while the panel is open; Event_ClickSetBtn fades it back
        // in.
        CanvasGroup cg = this.mBtn_Setting.GetComponent<CanvasGroup>();
        DOTween.To(() => cg.alpha, (a) => cg.alpha = a, 0, 0.3f);

        PanelManager.Create<SettingPanel>("SettingPanel", GameObject.Find("Canvas"), (SettingPanel panel) =>
        {
            // Stored in GameArchives when the settings panel is created.
            GameArchives.IAPNoAdsFrom = 3;
            panel.Event_ClickBack += OnClickBack;
            panel.Event_ClickSetBtn += () =>
            {
                CanvasGroup cga = this.mBtn_Setting.GetComponent<CanvasGroup>();
                DOTween.To(() => cga.alpha, (a) => cga.alpha = a, 1, 0.3f);
            };
        }, PanelManager.CloseType.FadeIn, 0.3f, Ease.InOutSine);
    }

    void OnClickGuide()
    {

        // The reference is kept so OnTouchScreenBegin can close the panel.
        mGuidePanel = PanelManager.Create<GuidePanel>("GuidePanel", GameObject.Find("Canvas"), (GuidePanel render) =>
        {
            render.mMapTemplate = MapTemplate.Tem("1001");
        }, PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
    }
	
	/// <summary>
	/// Back in settings leaves the game through mJigsawOutGame when one is set.
	/// </summary>
	void OnClickBack()
	{
		if(mJigsawOutGame != null)
		{
			mJigsawOutGame();
		}
	}

    void DrawEndGrade()
    {
        // Wins when DarwLength is at least Grade_Three and under AllLenght + 5. Example: with 400
        // and 360, 403 wins; 350 and 406 lose.
        if (DarwLength < (this.AllLenght + 5) && DarwLength >= Grade_Three)
        {
            EndGarde = 1;
            mMapIcon.texture = Common_Locality.GetJigaswTexture(mJigaswModelueTemplate.WinTexture);
            
            GameObject par = WJUtils.InstantiatePrefab("Particles/StageFirework/StageFirework", mEffectParent.gameObject);
            ParticleSystem par_child = par.GetComponent<ParticleSystem>();
            par_child.Play();
        }
        else
        {
            EndGarde = 0;
            mMapIcon.texture = Common_Locality.GetJigaswTexture(mJigaswModelueTemplate.LoseTexture);
        }
        // Shows one of the two remark sprites depending on the outcome.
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
        // The icon's alpha is zeroed before activation so the tween below fades it in from
        // invisible.
        this.mMapIcon.canvasRenderer.SetAlpha(0);//默认动画初始化
        mMapIcon.gameObject.SetActive(true);
        for (int i = 0; i < this.mLis_LineData.Count; i++)
        {
            mLis_LineData[i].HideAllDrawLine();
            mLis_LineData[i].HideAllMapLine();
        }
        // Looked up by name because InitTips keeps no reference. It exists only when tips mode
        // ran.
        RawImage HintLine_Tips = WJUtils.FindComponent<RawImage>(mSignParent.gameObject, "HintLine_Tips");
        if (HintLine_Tips != null)
        {
            DOTween.To(() => HintLine_Tips.canvasRenderer.GetAlpha(), (a) => HintLine_Tips.canvasRenderer.SetAlpha(a), 0, 0.5f);   
        }

        // Remark and end animation start only after the icon has fully faded in.
        DOTween.To(() => this.mMapIcon.canvasRenderer.GetAlpha(), (a) => this.mMapIcon.canvasRenderer.SetAlpha(a), 1, 0.5f).OnComplete(() =>
        {
            PopupRemark(EndGarde);
            Settlement(EndGarde);
        });
    }

    void PopupRemark(int garde)
    {
        // A loss caused by drawing past AllLenght + 5 gets the fixed overshoot remark, not a
        // random one.
        if (garde == 0 && DarwLength > (AllLenght + 5))
        {
            mlb_remark.text = StringsTemplate.Tem("@1019").text;
        }
        else
        {
            // Remarks with Star 0 are picked for a loss, and Star 3 or 4 for a win. At least one
            // must match, because find[0] is indexed when the list is empty.
            List<RemarkTemplate> list = RemarkTemplate.Lis();
            List<RemarkTemplate> find = list.FindAll(rend =>
                {   
                   if (garde == 0)
                       return rend.Star == 0;
                   return rend.Star == 3 || rend.Star == 4;
                });
            mlb_remark.text = StringsTemplate.Tem(find[UnityEngine.Random.Range(0, find.Count)].StringTempKey).text;
        }
    }

    void Settlement(int garde)
    {
        // The animator's clips fire the events hooked in InitEvent, which report the result or
        // hide the map.
        this.mAn_GameOveTween.gameObject.SetActive(true);

        WJUtils.FindComponent<Image>(gameObject, "sp_perfect").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.GetString("@1046"));
        WJUtils.FindComponent<Image>(gameObject, "sp_victory").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.GetString("@1045"));
        WJUtils.FindComponent<Image>(gameObject, "sp_defeated").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.GetString("@1044"));

        // Grade 4 plays "perfect", any other positive grade plays "victory" and 0 plays
        // "defeated".
        if (garde > 0)
        {
            if (garde == 4)
            {
                this.mAn_GameOveTween.Play("perfect");
            }
            else
            {
                this.mAn_GameOveTween.Play("victory");
            }
        }
        else
        {
            this.mAn_GameOveTween.Play("defeated");
        }
    }
	
	void PopupDefeatedResult()
	{
		// Fired by the defeat animation. It reports once and clears the callback.
		if(mJigsawEndCallback != null)
		{
            RectTransform rect = mMapIcon.GetComponent<RectTransform>();
            mJigsawEndCallback(EndGarde, rect, IsShowTipsLine);
            mJigsawEndCallback = null;
		}
	}

    /// <summary>
    /// Fired by the victory animation with the same one-shot reporting as PopupDefeatedResult.
    /// </summary>
    void VictoryCloseSign()
    {
        if (mJigsawEndCallback != null)
        {
            RectTransform rect = mMapIcon.GetComponent<RectTransform>();
            mJigsawEndCallback(EndGarde, rect, IsShowTipsLine);
            mJigsawEndCallback = null;
        }
    }

    void DefeatedCloseSign()
    {
        // Hides the points, hint bars, drawn lines and map image together.
        mSignParent.gameObject.SetActive(false);
        mMapIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// 计算向量a->b,b->c的夹角度数
    /// 参数：Vector3 a,b,c
    /// 返回值：float
    /// </summary>
    public float GetAngle(Vector3 a, Vector3 b, Vector3 c)
    {
        // Debug.DrawLine only draws in the editor's Scene view and does not affect the result.
        Vector3 ab = b - a;
        Vector3 bc = c - b;
        Debug.DrawLine(b, b + ab.normalized * 5, Color.green);
        Debug.DrawLine(b, b + bc.normalized * 5, Color.red);

        Vector3 cross = Vector3.Cross(ab, bc);
        // The clockwise perpendicular of ab, used to pick the sign of the unsigned 0–180 angle
        // below.
        Vector3 dir = GetVerticalDir(b, a);
        float dot = Vector3.Dot(dir, bc);
        float angle = Vector3.Angle(ab, bc);
        // Turns to the clockwise side are negative. Example: a(0,0), b(1,0), c(1,-1) gives
        // ab(1,0), bc(0,-1), dir(0,-1), dot 1, so -90. With c(1,1) the result is +90.
        if (dot > 0)
        {
            angle = -angle;
        }
        return angle;
    }

    //a,b点组成的线，顺时针90度方向
    public static Vector3 GetVerticalDir(Vector3 a, Vector3 b)
    {
        // The direction runs from b toward a; GetAngle passes (b, a) so it gets a→b. Example:
        // a(1,0,0) and b(0,0,0) return (0,-1,0).
        Vector3 lineDir = a - b;
        Vector3 dir = Quaternion.Euler(0, 0, -90) * lineDir.normalized;
        return dir;
    }
}
