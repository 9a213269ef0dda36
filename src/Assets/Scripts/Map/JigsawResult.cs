/*
 * Builds the screen shown after a jigsaw round. mAllGarde, the number of modules earned, is
 * compared with the template's module count to decide a win. The earned module pictures are laid
 * out both on a map and in a row of slots. Buttons are switched on according to the win and
 * whether a next puzzle exists, and animator events are routed to sounds and confetti.
 * SuperOnStart must run InitUI first, because the later steps use the fields it finds and the
 * isWin flag it sets.
 */
using System;
using System.Globalization;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class JigsawResult : EffectWidget
{
	/// <summary>
	/// Count of modules earned. The first mAllGarde keys in ModuleMapKey show their picture and the
	/// rest show a question mark.
	/// </summary>
	public int mAllGarde;

	public JigaswTemplate mJigaswTemplate;

	private bool isWin;

	private RectTransform mSp_Log;

	private RectTransform mCarPanel;

	private RectTransform mSp_Effect;

	private Animator mAnimator;

	private TweenScale mSc_Tween;

	private ParticleSystem confettiLeft;

	private ParticleSystem confettiRight;

	private Image mSp_question;

	private RectTransform mSp_Crown;

	private RectTransform mBtnPanel;

	private Button mBtn_Shera;

	private Button mBtn_Retry;

	private Button mBtn_Next;

	private Button mBtn_Finish;

	private Button Btn_Back;

	private JigaswTemplate nextJigaswTemp;

	protected override void SuperOnAwake()
	{
		base.SuperOnAwake();
		// The star total is reported only for a signed-in local user, with no completion callback.
		if (Social.localUser.authenticated)
		{
			Social.ReportScore(GameArchives.GetAllStarCount(), "stars_leaderboard_drawin", null);
		}
	}

	protected override void SuperOnStart()
	{
		base.SuperOnStart();
		InitUI();
		InitEvent();
		InitInfo();
		InitPostion();
	}

	private void InitUI()
	{
		// A win needs every module earned. For example, 4 of 4 is a win and 3 of 4 is not.
		isWin = mAllGarde == mJigaswTemplate.ModuleMapCount;
		mSp_question = WJUtils.FindComponent<Image>(base.gameObject, "sp_question");
		mCarPanel = WJUtils.FindComponent<RectTransform>(base.gameObject, "Car");
		RawImage rawIconTemplate = WJUtils.FindComponent<RawImage>(base.gameObject, "raw_icon");
		RectTransform modelTemplate = WJUtils.FindComponent<RectTransform>(base.gameObject, "modelub");
		RectTransform mapIcon = WJUtils.FindComponent<RectTransform>(base.gameObject, "MapIcon");
		RectTransform modelGroup = WJUtils.FindComponent<RectTransform>(base.gameObject, "group_modelub");
		// Example: with keys "a,b,c" and mAllGarde 2, slots 0 and 1 show their textures and get
		// map icons, while slot 2 shows only its question image.
		string[] moduleKeys = mJigaswTemplate.ModuleMapKey.Split(',');
		for (int i = 0; i < moduleKeys.Length; i++)
		{
			JigaswModelueTemplate jigaswModelueTemplate = JigaswModelueTemplate.Tem(moduleKeys[i]);
			if (i < mAllGarde)
			{
				// The map icon is parented under the MapIcon child whose name is the module's Tier
				// number.
				RectTransform tierRoot = WJUtils.FindComponent<RectTransform>(mapIcon.gameObject, jigaswModelueTemplate.Tier.ToString());
				RawImage rawImage = UnityEngine.Object.Instantiate(rawIconTemplate, tierRoot.transform);
				rawImage.gameObject.SetActive(true);
				rawImage.name = jigaswModelueTemplate.key;
				rawImage.texture = Common_Locality.GetJigaswTexture(jigaswModelueTemplate.WinTexture);
				RectTransform iconRect = rawImage.GetComponent<RectTransform>();
				// MapRect holds comma-separated numbers parsed with the invariant culture, so "."
				// decimals parse the same on every device locale. "10,20,64" gives position
				// (10,20) and size 64×64, because width and height both take the third field.
				string[] mapRect = jigaswModelueTemplate.MapRect.Split(',');
				iconRect.anchoredPosition = new Vector2(float.Parse(mapRect[0], CultureInfo.InvariantCulture), float.Parse(mapRect[1], CultureInfo.InvariantCulture));
				iconRect.sizeDelta = new Vector2(float.Parse(mapRect[2], CultureInfo.InvariantCulture), float.Parse(mapRect[2], CultureInfo.InvariantCulture));
			}
			RectTransform rectTransform = UnityEngine.Object.Instantiate(modelTemplate, modelGroup.transform);
			rectTransform.gameObject.SetActive(true);
			// Each slot is named after its index in the key list.
			rectTransform.name = i.ToString();
			RawImage icon = WJUtils.FindComponent<RawImage>(rectTransform.gameObject, "icon");
			Image question = WJUtils.FindComponent<Image>(rectTransform.gameObject, "question");
			if (i < mAllGarde)
			{
				icon.texture = Common_Locality.GetJigaswTexture(jigaswModelueTemplate.WinTexture);
			}
			icon.gameObject.SetActive(i < mAllGarde);
			question.gameObject.SetActive(i >= mAllGarde);
		}
		mBtn_Shera = WJUtils.FindComponent<Button>(base.gameObject, "btn_shera");
		// The share button stays hidden for the audit package build.
		if (GameArchives.IsAuditPackage())
		{
			mBtn_Shera.gameObject.SetActive(false);
		}
		mSp_Log = WJUtils.FindComponent<RectTransform>(base.gameObject, "log");
		mBtnPanel = WJUtils.FindComponent<RectTransform>(base.gameObject, "Btn");
		mBtn_Retry = WJUtils.FindComponent<Button>(base.gameObject, "btn_retry");
		mBtn_Next = WJUtils.FindComponent<Button>(base.gameObject, "btn_next");
		mBtn_Finish = WJUtils.FindComponent<Button>(base.gameObject, "btn_finish");
		Btn_Back = WJUtils.FindComponent<Button>(base.gameObject, "btn_back");
		Image lowImage = WJUtils.FindComponent<Image>(base.gameObject, "low");
		lowImage.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.GetString("@1079"));
		// The "low" image is shown only on a loss.
		lowImage.gameObject.SetActive(!isWin);
		mSp_Effect = WJUtils.FindComponent<RectTransform>(base.gameObject, "sp_effect");
		mSc_Tween = WJUtils.FindComponent<TweenScale>(base.gameObject, "btn_next");
		mAnimator = base.gameObject.GetComponent<Animator>();
		UGUIAnimationEvent animationEvent = base.gameObject.GetComponent<UGUIAnimationEvent>();
		// These names must match the animation events in the clips played by mAnimator. The clip
		// started in InitPostion fires them.
		animationEvent.SetCallBackEvent("PlayStarTween", PlayStarTween);
		animationEvent.SetCallBackEvent("PlaySound", PlaySound);
		animationEvent.SetCallBackEvent("PlaySoundShake", PlaySoundShake);
		mSp_Crown = WJUtils.FindComponent<RectTransform>(base.gameObject, "crown");
		confettiLeft = WJUtils.FindComponent<ParticleSystem>(base.gameObject, "confettiLeft");
		confettiRight = WJUtils.FindComponent<ParticleSystem>(base.gameObject, "confettiRight");
	}

	private void InitInfo()
	{
		// The large question image appears only when nothing was earned.
		mSp_question.gameObject.SetActive(mAllGarde == 0);
		mSp_Crown.gameObject.SetActive(isWin);
		mSp_Effect.gameObject.SetActive(isWin);
		nextJigaswTemp = GameArchives.GetNextJigaswTemp(mJigaswTemplate);
		// On a win exactly one of Finish or Next appears, Finish when no next template exists. On
		// a loss neither appears, which leaves Retry and Back.
		mBtn_Finish.gameObject.SetActive(nextJigaswTemp == null && isWin);
		mBtn_Next.gameObject.SetActive(nextJigaswTemp != null && isWin);
	}

	private void InitEvent()
	{
		Btn_Back.onClick.AddListener(OnClickBack);
		mBtn_Next.onClick.AddListener(ClickNext);
		mBtn_Retry.onClick.AddListener(ClickRetry);
		mBtn_Finish.onClick.AddListener(ClickFinish);
		mBtn_Shera.onClick.AddListener(ClickSheraBtn);
	}

	public void PlayStarTween()
	{
		// Confetti plays only on a win, even though the animation event fires either way.
		if (isWin)
		{
			confettiLeft.Play();
			confettiRight.Play();
		}
	}

	public void PlaySound()
	{
		Common.PlaySoundEffect("SFX:slide");
	}

	public void PlaySoundShake()
	{
		Common.PlaySoundEffect("SFX:shake");
	}

	private void InitPostion()
	{
		mAnimator.Play("result_00");
	}

	private void OnClickBack()
	{
		// Back and Finish both return to the puzzle list panel.
		PanelManager.Create<JigaswListPanel>("JigaswListPanel", GameObject.Find("Canvas"));
	}

	private void ClickNext()
	{
		PanelManager.CreateOtherPanel<JigsawController>("JigsawController", GameObject.Find("Canvas"), delegate(JigsawController panel)
		{
			// The new controller receives the following puzzle's template, which InitInfo found
			// non-null before it showed this button.
			panel.mJigaswTemplate = nextJigaswTemp;
		});
	}

	private void ClickSheraBtn()
	{
		// The car panel's y is saved so it can be restored after being moved to the origin for the
		// capture. The button row and share button are hidden and the log is shown, so that they
		// are left out of the capture or placed in it.
		float y = mCarPanel.anchoredPosition.y;
		mCarPanel.anchoredPosition = Vector2.zero;
		mBtnPanel.gameObject.SetActive(false);
		mBtn_Shera.gameObject.SetActive(false);
		mSp_Log.gameObject.SetActive(true);
		// Any earlier snapshot file at this path is removed before the new PNG is written.
		string snapshotPath = Application.persistentDataPath + "/_lastSnapShoot.png";
		if (File.Exists(snapshotPath))
		{
			File.Delete(snapshotPath);
		}
		// The capture size is taken from the car panel's sizeDelta, truncated to whole pixels.
		Texture2D snapshot = Common.Snapshoot((int)mCarPanel.sizeDelta.x, (int)mCarPanel.sizeDelta.y, 0, 0);
		File.WriteAllBytes(snapshotPath, snapshot.EncodeToPNG());
		// The texture is destroyed once its PNG bytes are on disk, because only the file path is
		// passed on.
		UnityEngine.Object.Destroy(snapshot);
		// The share text comes from a different string entry for a win and for a loss.
		if (isWin)
		{
			NCUtils.ShareMore(StringsTemplate.Tem("@1018").text, "http://jigsaw.example/share", snapshotPath);
		}
		else
		{
			NCUtils.ShareMore(StringsTemplate.Tem("@1073").text, "http://jigsaw.example/share", snapshotPath);
		}
		// Restores the layout that was changed before the capture.
		mCarPanel.anchoredPosition = new Vector2(0f, y);
		mBtnPanel.gameObject.SetActive(true);
		mBtn_Shera.gameObject.SetActive(true);
		mSp_Log.gameObject.SetActive(false);
	}

	private void ClickFinish()
	{
		PanelManager.Create<JigaswListPanel>("JigaswListPanel", GameObject.Find("Canvas"));
	}

	private void ClickRetry()
	{
		PanelManager.CreateOtherPanel<JigsawController>("JigsawController", GameObject.Find("Canvas"), delegate(JigsawController panel)
		{
			// Retry reloads the same template.
			panel.mJigaswTemplate = mJigaswTemplate;
		});
	}

	private void AlphaTween(RectTransform tran)
	{
		CanvasGroup canvasGroup = tran.GetComponent<CanvasGroup>();
		canvasGroup.alpha = 0f;
		// Any running tween on this CanvasGroup is killed. The new tween is tagged with the
		// CanvasGroup as its id, so a repeated call replaces it instead of stacking another.
		canvasGroup.DOKill();
		DOTween.To(() => 0, delegate(int a)
		{
			canvasGroup.alpha = a;
		}, 1, 0.4f).SetId(canvasGroup).SetDelay(0f);
	}

	private void PostionTween(RectTransform tran, float startPos, float endPos)
	{
		tran.gameObject.SetActive(true);
		// Only y is tweened, and the current x is re-read on every update. Tagging the tween with
		// tran lets it be killed through that id.
		DOTween.To(() => startPos, delegate(float a)
		{
			tran.anchoredPosition = new Vector2(tran.anchoredPosition.x, a);
		}, endPos, 0.4f).SetId(tran);
	}
}
