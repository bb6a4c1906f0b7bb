/*
 * Drives the trial-mode episode map screen. init collects the five heart objects, points the
 * static setUserHeartHandler at this instance's SetUserHeart, and shows the reset button only for
 * UserCode 3 or higher. Each popup open hides the displayed-character parent, builds the area list
 * once, redraws the hearts and, when the hash reports a cleared episode, runs a three-second
 * unlock sequence guarded by the static isClear flag. Button clicks either switch to the online
 * login scene, request a reward ad when no hearts remain, or clear PlayerPrefs and reload.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ElsarixFramework;
using UnityEngine.SceneManagement;

// Trial Mode에서 에피소드맵.
public class StageEpisodeMapAdv_TrialMode : Stage {
	public GameObject sp_obj_EpisodeBtnHolder { get; set; }
	public Text sp_txt_Title { get; set; }
	public ScrollRect sp_scl_Episode { get; set; }
	public GameObject sp_obj_unlockBg { get; set; }

	int SelectEpisordId;
	/// <summary>
	/// Static, so it keeps its value across instances; a second consecutive clear report resets it
	/// to false instead of replaying the unlock.
	/// </summary>
	public static bool isClear = false;
	private ListItemManager<ListItemEpisodeMapArea> ep_list = new ListItemManager<ListItemEpisodeMapArea>();
	public GameObject sp_obj_heart1 { get; set; }
	public GameObject sp_obj_heart2 { get; set; }
	public GameObject sp_obj_heart3 { get; set; }
	public GameObject sp_obj_heart4 { get; set; }
	public GameObject sp_obj_heart5 { get; set; }
	public GameObject sp_obj_Reset { get; set; }
	public Image sp_img_FreeHeart { get; set; }
	List<GameObject> HeartImgList = new List<GameObject> ();
	int[] AreaEpisodeMax = { 0, 7, 11 };
	float[] AreaAnchorPositionY = { 2559f, 1673f, 1164.9f };

	System.DateTime RefreshTime = System.DateTime.Now;
	public override void init() {
		sp_txt_Title.text = LocalizationMgr.GetMessage (10705);
		RefreshTime = PlayerData.instance.m_ServerDateTime;

		HeartImgList.Add (sp_obj_heart1);
		HeartImgList.Add (sp_obj_heart2);
		HeartImgList.Add (sp_obj_heart3);
		HeartImgList.Add (sp_obj_heart4);
		HeartImgList.Add (sp_obj_heart5);

		// The static delegate always refers to the most recently initialized instance.
		setUserHeartHandler = SetUserHeart;

		if (PlayerData.instance.UserCode >= 3) {
			sp_obj_Reset.SetActive (true);
		} else {
			sp_obj_Reset.SetActive (false);
		}
	}

	public override void OnStageActivated() {
		if (GameDefine.offlineModeWithoutSelectButton) {
			Input.multiTouchEnabled = false;
		}
	}

	public override void OnPopupOpened(System.Collections.Hashtable hash, System.Action<string> callback) {
		MonoSingleton<TrialModeManager>.instance.SetDisplayedCharacterParentActive (false);
		BuildUI.Instance.SetCanvasSortOder (gameObject.name, false);

		// Scrolling is enabled only when the configured view limit is above 7.
		sp_scl_Episode.enabled = MonoSingleton<ConfigTableMgr>.instance.GetConfigData ("TrialModeEpisodeViewLimit") > 7 ? true : false;

		sp_obj_unlockBg.SetActive (false);

		SelectEpisordId = MonoSingleton<PlayerData> .instance.CurEpisodeID;

		AddEpiTest ();
		SetUserHeart ();

		// 동시에 실행되는것(결과 보고 와서 Unlock이 나오므로)을 막기 위함
		if (hash != null && hash.ContainsKey ("ClearEpisode") && SelectEpisordId < 10000) {
			bool clear = (bool)hash ["ClearEpisode"];

			if (clear && !isClear) {
				isClear = true;

				// No unlock runs for the episode just below the open limit; for example, with a
				// limit of 5, episode 4 plays none.
				if (MonoSingleton<PlayerData>.instance.CurEpisodeID != MonoSingleton<ConfigTableMgr> .instance.GetConfigData ("TrialModeEpisodeoOpenLimit") - 1 ) {
					StartCoroutine (Co_UnlockEpisode());
				}
			} else {
				isClear = false;
			}
		} else {
			isClear = false;
		}

		if (hash != null && hash.ContainsKey("TrialModeLastEpisodeFirstClear") && (int)hash["TrialModeLastEpisodeFirstClear"] > 0)
		{
			PlayerPrefs.SetInt("TrialModeLastEpisodeFirstClear", 0);
			MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup",
				UTIL.Hash("Wait", null, "Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(90001)), (str) =>
			{
			}, false);
		}
	}

	public override void OnBtnClickEvent(GameObject go) {
		base.OnBtnClickEvent(go);

		switch (go.name) {
		case "sp_btn_Online":
			if (MonoSingleton<TrialModeManager>.instance.CheckNetwork () == true) {
				GameDefine.offlineModeWithoutSelectButton = false;
				SceneManager.LoadScene ("ReLoginScene");
			} else {
				MonoSingleton<StageMgr> .instance.OpenPopup ("StageBasicPopup",
					UTIL.Hash ("Type", "OneBtn", "Text", GameDefine.PopupErrorTextWhenTryToNotNetwork), (str) => {

					}, false);
			}
			break;
		case "sp_img_FreeHeart":
			// While any heart remains, a message is shown and no ad is requested.
			if (PlayerData.instance.m_TrialHeart > 0) {
				MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup",
					UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(90000)), null, false);
				return;
			} else {
				if (MonoSingleton<TrialModeManager>.instance.CheckNetwork () == true) {
					AdManager.Instance.ShowRewardAd (AdManager.RewardType.Offline, null, null);
				} else {
					MonoSingleton<StageMgr> .instance.OpenPopup ("StageBasicPopup",
						UTIL.Hash ("Type", "OneBtn", "Text", GameDefine.PopupErrorTextWhenTryToNotNetwork), (str) => {

						}, false);
				}
			}
			break;
		case "sp_obj_Reset":
			if (PlayerData.instance.UserCode >= 3) {
				// Erases every saved preference before returning to the login scene.
				PlayerPrefs.DeleteAll ();
				SceneManager.LoadScene ("ReLoginScene");
			}
			break;
		}
	}

	void AddEpiTest() {

		int areaImageCount = MonoSingleton<ConfigTableMgr> .instance.GetConfigData ("TrialModeEpisodeMapAreaImageCount");

		// firstSet makes items get added only on the first open of this instance; later opens
		// reuse them.
		if (!firstSet) {
			for (int j = 0; j < areaImageCount; j++) {
				ep_list.Add (sp_obj_EpisodeBtnHolder, "ListItemEpisodeMapArea");
			}

			for (int j = 0; j < areaImageCount; j++) {
				// Items are numbered in reverse order; with a count of 3 they receive 2, 1 and 0.
				ep_list.GetList () [j].Set (areaImageCount - 1 - j);
			}

			firstSet = true;
		}

		SetAnchoredPosition ();
	}

	void SetAnchoredPosition() {
	}

	IEnumerator Co_UnlockEpisode() {
		sp_obj_unlockBg.SetActive (true);
		MonoSingleton<PlayerData>.instance.ActiveAnimation (true);
		// The event name carries the episode ID, so episode 5 sends "clearEpisodeUnLock5".
		MonoSingleton<ListenerManager>.instance.SendDirectEvent ("clearEpisodeUnLock" + SelectEpisordId);
		yield return new WaitForSeconds (3f);
		MonoSingleton<PlayerData>.instance.ActiveAnimation (false);
		sp_obj_unlockBg.SetActive (false);
	}

	public void SetUserHeart() {
		for (int i = 0; i < HeartImgList.Count; i++) {
			// A heart count of 3 shows the first three objects; any count of 5 or more shows all
			// five.
			if (i < MonoSingleton<PlayerData> .instance.m_TrialHeart) {
				HeartImgList [i].SetActive (true);
			} else {
				HeartImgList [i].SetActive (false);
			}
		}

		// The free-heart button is greyed while hearts remain and white at zero, matching the
		// click handler's check.
		if (PlayerData.instance.m_TrialHeart > 0) {
			sp_img_FreeHeart.color = new Color(125f / 255f, 125f / 255f, 125f / 255f);
		} else {
			sp_img_FreeHeart.color = Color.white;
		}
	}

	bool firstSet = false;

	public delegate void SetUserHeartHandler();
	public static SetUserHeartHandler setUserHeartHandler;
}
