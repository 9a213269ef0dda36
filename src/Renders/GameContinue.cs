/*
 * Shows a continue prompt after an endless run, with the high score, the current score, a map icon
 * and a progress bar that drains from its current fill to empty over ten seconds. If the bar
 * empties or the mask is clicked, the panel closes and a GameResultE panel opens. Clicking
 * continue stops the bar and plays a reward video. The video's close callback either resumes the
 * endless game through Event_Continue or goes to the result panel. Each path reports an
 * ad-tracking event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine.EventSystems;

public class GameContinue : EffectWidget {
	public ED_Void Event_Continue;
	public MapTemplate mMapTemplate;
	/// <summary>
	/// Lets the timer, the mask click and a failed video all call ToGameResultE while the panel
	/// closes and the result panel is created only once.
	/// </summary>
	private bool isCloseThis = false;
	private Image mProgress;

	public GameContinue() {
	}

	protected override void SuperOnStart() {
		base.SuperOnStart();
		this.InitUI();
	}

	private void InitUI() {
		Common.SetString(base.gameObject, "highscore", "@1033", new object[]{GameArchives.EndlessHigScore});
		Common.SetString(base.gameObject, "score", "@1034", new object[]{EndlessScorePanel.EndlessScore});
		WJUtils.FindComponent<Button>(base.gameObject, "Btn_Continue").onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickContinue));
		WJUtils.FindComponent<RawImage>(base.gameObject, "MapIcon").texture = Common_Locality.GetTexture(this.mMapTemplate.GardeIconNamePrefix + this.mMapTemplate.GardeIconZero);
		WJUtils.FindComponent<Image>(base.gameObject, "bg_continue").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.GetString("@1047"));
		this.mProgress = WJUtils.FindComponent<Image>(base.gameObject, "Progress");
		this.ContinueMT(5, 6);
		// The tween uses mProgress as its id, so OnClickContinue can kill it by the same object.
		DOTween.To(() => this.mProgress.fillAmount, (float f) => this.mProgress.fillAmount = f, 0f, 10f).SetEase(Ease.Linear).SetId<TweenerCore<float, float, FloatOptions>>(this.mProgress).OnComplete(delegate {
			this.ContinueMT(7, 6);
			this.ToGameResultE();
		});
		WJUtils.FindComponent<UGUIEvent>(base.gameObject, "mask").onPointerClick += delegate(PointerEventData sender) {
			this.ContinueMT(8, 6);
			this.ToGameResultE();
		};
	}

	private void ToGameResultE() {
		if(this.isCloseThis) {
			return;
		}
		this.isCloseThis = true;
		PanelManager.ClosePanel(this, PanelManager.CloseType.MoveOutAndDestroy, 0.30f, Ease.InOutSine, null);
		PanelManager.Create<GameResultE>("GameResultE", GameObject.Find("Canvas"), delegate(GameResultE render) {
			render.sUltimatelyScore = EndlessScorePanel.EndlessScore;
			render.sUltimatelyPassLevel = EndlessScorePanel.UltimatelyPassLevel;
			// Runs only after the final score and passed level have been copied into the new
			// panel.
			EndlessScorePanel.OverEndlessGame(true);
			render.mMapTemplate = this.mMapTemplate;
		}, PanelManager.CloseType.MoveIn, 0.30f, Ease.InOutSine, null, 0f);
	}

	private void OnClickContinue() {
		DOTween.Kill(this.mProgress, false);
		// The handler unsubscribes itself, so each video close is handled once.
		WJUtils.OnGetFreeRewardVideoClose += OnGetFreeRewardVideoClose;
		WJUtils.PlayGetFreeRewardVideo("getLife", true);
		this.ContinueMT(6, 6);
	}

	private void OnGetFreeRewardVideoClose(string getFreeLockKey, int rewarded) {
		WJUtils.OnGetFreeRewardVideoClose -= OnGetFreeRewardVideoClose;
		if(WJUtils.IsGetFreeUnlocked(getFreeLockKey)) {
			// Stops every running tween, not only the progress bar, before the game resumes.
			DOTween.KillAll(false);
			if(this.Event_Continue != null) {
				EndlessScorePanel.StartEndlessGame(true);
				this.Event_Continue();
				// Cleared so the continue callback can fire only once.
				this.Event_Continue = null;
			}
		} else {
			this.ToGameResultE();
			MT.TrackADS(3, 6, MT.ADS_FAILED.UserCancel);
		}
	}

	private void ContinueMT(int action, int source) {
		MT.TrackADS(action, source, MT.ADS_FAILED.None);
	}
}
