/*
 * Shows the endless-mode result with three formatted numbers and an icon. Retry reopens the
 * endless map, and back returns to mode selection. One shared flag makes sure only the first
 * button press runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 无尽模式结算：本局分数、通过关数、最高分；重新开始或返回模式选择
/// </summary>
public class GameResultE : EffectWidget {
	/// <summary>
	/// Filled in by the panel's creator before SuperOnStart reads them.
	/// </summary>
	public int sUltimatelyScore;
	public int sUltimatelyPassLevel;
	public MapTemplate mMapTemplate;

	private Button mBtn_Retry;
	private Button mBtn_Back;
	private bool isCloseThis = false;

	protected override void SuperOnStart() {
		base.SuperOnStart();
		this.InitUI();
		this.InitEvent();
	}

	private void InitUI() {
		Common.SetString(base.gameObject, "score", "@1034", new object[]{this.sUltimatelyScore});
		Common.SetString(base.gameObject, "level", "@1003", new object[]{this.sUltimatelyPassLevel});
		Common.SetString(base.gameObject, "highscore", "@1033", new object[]{GameArchives.EndlessHigScore});
		// The icon name is prefix plus zero suffix, for example "Map_1001_" + "0".
		WJUtils.FindComponent<RawImage>(base.gameObject, "MapIcon").texture = Common_Locality.GetTexture(this.mMapTemplate.GardeIconNamePrefix + this.mMapTemplate.GardeIconZero);
		this.mBtn_Retry = WJUtils.FindComponent<Button>(base.gameObject, "btn_retry");
		this.mBtn_Back = WJUtils.FindComponent<Button>(base.gameObject, "btn_back");
	}

	private void InitEvent() {
		this.mBtn_Retry.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickRetry));
		this.mBtn_Back.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickBack));
	}

	/// <summary>
	/// 重新开始无尽模式
	/// </summary>
	private void OnClickRetry() {
		// Ignores repeat clicks on either button while the panel is closing.
		if(this.isCloseThis) {
			return;
		}
		this.isCloseThis = true;
		PanelManager.ClosePanel(this, PanelManager.CloseType.MoveOutAndDestroy, 0.30f, Ease.InOutSine, null);
		// Called before the map is created, so the template lookup below reads UltimatelyPassLevel
		// after this call.
		EndlessScorePanel.StartEndlessGame(false);
		PanelManager.Create<MapEndless>("MapEndless", GameObject.Find("Canvas"), delegate(MapEndless render) {
			render.mMapTemplate = GameArchives.GetMapEndlessTemp(EndlessScorePanel.UltimatelyPassLevel);
			// The new map object is named after its path config.
			render.gameObject.name = render.mMapTemplate.MapConfigName;
		}, PanelManager.CloseType.MoveIn, 0.30f, Ease.InOutSine, null, 0f);
	}

	/// <summary>
	/// 返回模式选择
	/// </summary>
	private void OnClickBack() {
		if(this.isCloseThis) {
			return;
		}
		this.isCloseThis = true;
		PanelManager.ClosePanel(this, PanelManager.CloseType.MoveOutAndDestroy, 0.30f, Ease.InOutSine, null);
		PanelManager.Create<MapClassPanel>("MapClassPanel", GameObject.Find("Canvas"), delegate(MapClassPanel render) {
			// This screen passes FromType 3; GameHome passes 1.
			render.FromType = 3;
		}, PanelManager.CloseType.MoveIn, 0.30f, Ease.InOutSine, null, 0f);
	}
}
