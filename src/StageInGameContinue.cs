/*
 * Runs the revive-or-give-up screen shown when a run ends, with an 11-second countdown that moves
 * to the result stage when it runs out. On activation it reads whether a revival was already used
 * and uses that to choose ad-based or cash-based revival. It then fills the three character slots
 * and restarts the countdown. A slot button goes through SelectRevive, which checks CanRevive and
 * pauses the countdown. It then either shows a cash confirmation popup, or requests a rewarded ad
 * whose callback plays a 2-second effect. Both paths end in ExecuteRevival, which asks the server
 * and, on success, raises the revival count and returns to the in-game stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ElsarixFramework;
using Tangent.Game;
using UnityEngine;
using UnityEngine.UI;

public class StageInGameContinue : Stage, IListener
{
	public const string stageObjectName = "StageInGameContinue";
	public Text sp_txt_Wouldyou { get; set; }

	public Text sp_txt_Cancel { get; set; }

	public Text sp_txt_timeCount { get; set; }

    public Image sp_img_1stSelect { get; set; }
    public Image sp_img_2ndSelect { get; set; }
    public Image sp_img_3rdSelect { get; set; }

    private List<Image> characterSelectList = new List<Image>();

	public GameObject sp_obj_CurrentCashDisplay { get; set; }

	public GameObject sp_obj_CurrentHeartDisplay { get; set; }

	public GameObject sp_obj_CurrentHeartDisplay_Free { get; set; }

	public Text sp_txt_cash { get; set; }

	public Text sp_txt_stamina { get; set; }

	public Text sp_txt_staminaCount { get; set; }

	public Text sp_txt_staminaFreeTime { get; set; }

	public Slider sp_sld_distance { get; set; }

	/// <summary>
	/// Seconds left on the countdown. Starting at 11 means the first displayed value is 10, since
	/// 11 minus one frame truncates to 10.
	/// </summary>
	private float maxTime = 11f;

	/// <summary>
	/// Base revival price from config. The charged price doubles per revival as base *
	/// 2^revivalCount, so a base of 10 with revivalCount 2 costs 40.
	/// </summary>
	private int RevivalCashCost;

	private int RevivalStaminaCost;

	/// <summary>
	/// Copied from PlayerData.usedRevival on activation. True means the free first revival is
	/// spent, so slots show the cash badge; false shows the ad badge.
	/// </summary>
	private bool useDiaCost;

	/// <summary>
	/// True while the server revival request is pending; the cancel and slot buttons return early
	/// while it is set.
	/// </summary>
	private bool excutingRevive;

    /// <summary>
    /// This list and the two below are parallel to characterSelectList, so index i always refers to
    /// the same slot.
    /// </summary>
    private List<GameObject> characterDiaImgList = new List<GameObject>();
    private List<Text> characterDiaCostList = new List<Text>();

    private List<GameObject> characterAdImgList = new List<GameObject>();

    private bool timeCheck;

    /// <summary>
    /// Accepts every event and does nothing with it; the listener registration in init exists only
    /// to receive events.
    /// </summary>
    bool IListener.HandleEvent(string eventName, object data)
    {
        return true;
    }

    public override void init()
	{
        ListenerManager.instance.AddListener(this);

        // Slot order fixes the index passed to SelectRevive: 0 is the current character, 1 and 2
        // are relay characters.
        characterSelectList.Add(sp_img_1stSelect);
        characterSelectList.Add(sp_img_2ndSelect);
        characterSelectList.Add(sp_img_3rdSelect);
        for (var i = 0; i < characterSelectList.Count; ++i)
        {
            // Children are searched including inactive ones because the ad and cash badges are
            // switched off and on later by SetRelayCharacter.
            var adImage = Radical.FindChildIncludingDeactivated(characterSelectList[i].transform, "Image_Ad").gameObject;
            characterAdImgList.Add(adImage);

            var diaImage = Radical.FindChildIncludingDeactivated(characterSelectList[i].transform, "Image_Dia").gameObject;
            characterDiaImgList.Add(diaImage);
            var diaCostText = Radical.FindChildIncludingDeactivated(diaImage.transform, "Text").GetComponent<Text>();

            characterDiaCostList.Add(diaCostText);            
        }

		LocalInit();
    }

	public override void loop()
	{
		// Counting runs only while timeCheck is set. Clearing it on timeout makes the result
		// transition happen once instead of every frame.
		if (timeCheck)
		{
			maxTime -= Time.deltaTime;
			if (maxTime >= 0f)
			{
				// Truncates toward zero, so 10.4 shows "10" and 0.7 shows "0".
				sp_txt_timeCount.text = ((int)maxTime).ToString();
			}
			else
			{
				MonoSingleton<StageMgr>.instance.SetCurStage("StageResult");
				ListenerManager.instance.SendDirectEvent("OpenUI_StageGameResult");
                timeCheck = false;
			}
		}
    }

    private void ResetTimeCount()
    {
        maxTime = 11f;
        timeCheck = true;
    }

    private void SwitchStatusTimeCount()
    {
        // Cleared so the countdown pauses while the ad or confirm popup is up;
        // ResetTimeCount restarts it if the player declines.
        timeCheck = false;
    }

    private void SetRelayCharacter()
	{
        for (var i = 0; i < characterSelectList.Count; i++)
        {
            characterAdImgList[i].SetActive(!useDiaCost);
            // Shows the same doubled price that CanRevive checks; with a base of 10 and
            // revivalCount 1 each badge reads "20".
            characterDiaCostList[i].text = (this.RevivalCashCost * Mathf.Pow(2, MonoSingleton<PlayerData>.instance.revivalCount)).ToString();
            characterDiaImgList[i].SetActive(useDiaCost);
        }
        var mainCharacterInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(MonoSingleton<PlayerData>.instance.GetCurCharacterID());
        // Slot 1 always shows the currently selected character.
        sp_img_1stSelect.sprite = MonoSingleton<DataMgr>.instance.GetSprite(mainCharacterInfo.Icon + "nr");

        // If the relay array is empty, slots 2 and 3 keep whatever sprite and active state they
        // had before.
        if (MonoSingleton<PlayerData>.instance.m_CurCharacterItemIDs.Length > 0)
        {
            // An id of 0 marks an empty relay slot. Hiding the slot also disables its button,
            // because the click handler checks activeSelf.
            if (MonoSingleton<PlayerData>.instance.m_CurCharacterItemIDs[0] != 0)
            {
                var relayCharacterInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(MonoSingleton<PlayerData>.instance.m_CurCharacterItemIDs[0]);

                sp_img_2ndSelect.sprite = MonoSingleton<DataMgr>.instance.GetSprite(relayCharacterInfo.Icon + "nr");
                sp_img_2ndSelect.gameObject.SetActive(true);
            }
            else
            {
                sp_img_2ndSelect.gameObject.SetActive(false);
            }

            // Checks the length before reading index 1, so an array with one relay entry hides
            // slot 3.
            if (MonoSingleton<PlayerData>.instance.m_CurCharacterItemIDs.Length > 1 && MonoSingleton<PlayerData>.instance.m_CurCharacterItemIDs[1] != 0)
            {
                var relayCharacterInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(MonoSingleton<PlayerData>.instance.m_CurCharacterItemIDs[1]);

                sp_img_3rdSelect.sprite = MonoSingleton<DataMgr>.instance.GetSprite(relayCharacterInfo.Icon + "nr");
                sp_img_3rdSelect.gameObject.SetActive(true);
            }
            else
            {
                sp_img_3rdSelect.gameObject.SetActive(false);
            }
        }
    }

    private void SetCurrentWallet(bool UseCash)
    {
        // The cash balance is shown only when revival is paid with cash.
        sp_obj_CurrentCashDisplay.SetActive(UseCash);
        if (UseCash == false) return;
        sp_txt_cash.text = MonoSingleton<PlayerData>.instance.Cash.ToString();
    }
	


	protected override void setVariable()
	{
	}

	/// <summary>
	/// Refreshes distance, slots and timer like OnStageActivated, but leaves useDiaCost and the
	/// wallet display as set at the last activation.
	/// </summary>
	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		BuildUI.Instance.SetCanvasSortOder(base.gameObject.name, false);
        this.DisplayDistance();
        SetRelayCharacter();
        ResetTimeCount();
    }

	public override void OnStageActivated()
	{
		base.OnStageActivated();
		BuildUI.Instance.SetCanvasSortOder(base.gameObject.name, false);

        // Must be set before SetRelayCharacter and SetCurrentWallet, which both read it.
        this.useDiaCost = MonoSingleton<PlayerData>.instance.usedRevival;
        this.DisplayDistance();
        SetRelayCharacter();
        ResetTimeCount();
        SetCurrentWallet(useDiaCost);
    }

    public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);
		switch (go.name)
		{
		case "Button_Cancel":
            // Cancel is ignored during the revive effect or a pending server request, so it cannot
            // leave the screen mid-revival.
            if (MonoSingleton<PlayerData>.instance.IsAnimationing() || excutingRevive) return;
            MonoSingleton<StageMgr>.instance.SetCurStage("StageResult");
			ListenerManager.instance.SendDirectEvent("OpenUI_StageGameResult");
            break;
		// Revives with slot 0 directly, without setting m_RelayCharacterId and without the
		// animation or pending-request checks used by the slot buttons.
		case "sp_btn_CollectReward":
                SelectRevive(0);
            break;
		case "sp_btn_AdRevival":
			break;
		case "Button_1st":
                if (MonoSingleton<PlayerData>.instance.IsAnimationing() || excutingRevive) return;
                // Presses during the last second are ignored, while the display already reads 0.
                if (maxTime >= 1f)
                {
                    MonoSingleton<PlayerData>.instance.m_RelayCharacterId = MonoSingleton<PlayerData>.instance.GetCurCharacterID();
                    SelectRevive(0);
                }
                break;
        case "Button_2nd":
                if (MonoSingleton<PlayerData>.instance.IsAnimationing() || excutingRevive) return;
                if (maxTime >= 1f && sp_img_2ndSelect.gameObject.activeSelf)
                {
                    // Relay array index 0 maps to slot 2. The chosen id is stored before the
                    // revival starts.
                    MonoSingleton<PlayerData>.instance.m_RelayCharacterId = MonoSingleton<PlayerData>.instance.m_CurCharacterItemIDs[0];
                    SelectRevive(1);
                }
                break;
        case "Button_3rd":
                if (MonoSingleton<PlayerData>.instance.IsAnimationing() || excutingRevive) return;
                if (maxTime >= 1f && sp_img_3rdSelect.gameObject.activeSelf)
                {
                    MonoSingleton<PlayerData>.instance.m_RelayCharacterId = MonoSingleton<PlayerData>.instance.m_CurCharacterItemIDs[1];
                    SelectRevive(2);
                }
                break;
        }
    }

    private void SelectRevive(int selectCharacterNum)
    {
		if (this.CanRevive)
		{
            // Cash path: the countdown stops while the confirmation is open. Choosing anything but
            // "Yes" restarts the full 11 seconds.
            if (useDiaCost)
            {
                SwitchStatusTimeCount();
                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(new object[]
                {
                "Type",
                "TwoBtn",
                "Text",
                LocalizationMgr.GetMessage(70032, new object[]
                {
                    RevivalCashCost * Mathf.Pow(2, MonoSingleton<PlayerData>.instance.revivalCount)
                })
                }), delegate (string str)
                {
                    if (str == "Yes")
                    {
                        this.ExecuteRevival();
                    }
                    else
                    {
                        ResetTimeCount();
                    }
                }, false);
            }
            else
            {
                // Ad path: the countdown stays stopped, and the ad's completion callback starts
                // the effect coroutine for the chosen slot.
                SwitchStatusTimeCount();
                AdManager.Instance.ShowRewardAd(AdManager.RewardType.Revival, null, () => StartCoroutine(ExcuteRevivalWithEffect(selectCharacterNum)));
            }
		}
		else
		{
			// The countdown is not paused here, so it keeps running behind the failure notice.
			this.FailToRevival();
		}
    }

    IEnumerator ExcuteRevivalWithEffect(int selectNum)
    {
        // The animation flag blocks the buttons for the 2-second effect. It is cleared after
        // ExecuteRevival is called, and from then on excutingRevive covers the pending request.
        MonoSingleton<PlayerData>.instance.ActiveAnimation(true);
        var effect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler("FX_continue_heart", Vector3.zero, Vector3.one);
        // The heart effect is placed on the slot the player picked.
        effect.transform.position = characterSelectList[selectNum].transform.position;
        effect.SetActive(true);
        yield return new WaitForSeconds(2f);
        ExecuteRevival();
        effect.SetActive(false);
        MonoSingleton<PlayerData>.instance.ActiveAnimation(false);
    }

	private void ExecuteRevival()
	{
		// Set before the request and cleared in the callback on both success and failure.
		this.excutingRevive = true;
        // Sends the revivalCount from before this revival; it is incremented only after the server
        // succeeds.
        MonoSingleton<PlayerDataMgr>.instance.InGameRevival(MonoSingleton<PlayerData>.instance.revivalCount, delegate (TangentFramework.HttpNetwork.Packet p, bool success)
		{
			if (success)
			{
				// After the first success, later screens take the cash path, and each increment
				// doubles the next price.
				MonoSingleton<PlayerData>.instance.usedRevival = true;
				MonoSingleton<PlayerData>.instance.revivalCount++;
                // The static type is set before switching to StageInGame so the countdown stage
                // knows it is resuming from a revival.
                StageInGameTimeCount.type = StageInGameTimeCount.pauseType.Revival;
				MonoSingleton<StageMgr>.instance.SetCurStage("StageInGame");
				(BattleManager.Instance as ATBattleManager).SetRevivalCountByCashOrAds();
				ListenerManager.instance.SendDirectEvent("InGameContinue_SelectContinue");
			}
			else
			{
				this.FailToRevival();
			}
			this.excutingRevive = false;
		});
    }

	/// <summary>
	/// Shows a one-button notice. Only a "No" result moves to the result stage; any other result
	/// leaves this screen as it is.
	/// </summary>
	private void FailToRevival()
	{
		MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(new object[]
		{
			"Type",
			"OneBtn",
			"Text",
			LocalizationMgr.GetMessage(50112)
		}), delegate (string str)
		{
			if (str == "No")
			{
				MonoSingleton<StageMgr>.instance.SetCurStage("StageResult");
				ListenerManager.instance.SendDirectEvent("OpenUI_StageGameResult");
			}
		}, false);
	}

	private void LocalInit()
	{
		sp_txt_Wouldyou.text = LocalizationMgr.GetMessage(10803);
		sp_txt_Cancel.text = LocalizationMgr.GetMessage(10800);

		RevivalCashCost = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Relay_Dia");
		RevivalStaminaCost = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Relay_Stamina");
	}

	private bool CanRevive
	{
		get
		{
			// A first revival is allowed with enough stamina, a free heart coupon, or enough cash
			// for the doubled price. Later revivals are allowed only with cash. For example, with
			// a base of 10, revivalCount 1 and Cash 15, the 20 needed fails unless the first
			// revival is still unused and stamina or a coupon covers it.
			return (!MonoSingleton<PlayerData>.instance.usedRevival && MonoSingleton<PlayerData>.instance.Stamina >= RevivalStaminaCost)
				|| (!MonoSingleton<PlayerData>.instance.usedRevival && MonoSingleton<PlayerData>.instance.UseFreeHeartCoupon)
				|| (MonoSingleton<PlayerData>.instance.usedRevival && MonoSingleton<PlayerData>.instance.Cash >= RevivalCashCost * Mathf.Pow(2, MonoSingleton<PlayerData>.instance.revivalCount))
				|| (!MonoSingleton<PlayerData>.instance.usedRevival && MonoSingleton<PlayerData>.instance.Cash >= RevivalCashCost * Mathf.Pow(2, MonoSingleton<PlayerData>.instance.revivalCount));
		}
	}

	private void DisplayDistance()
	{
		// Sets the slider to the run's progress toward the goal, as reported by the in-game
		// manager.
		var instance = InGameManager.Instance as TomInGameManager;
		var normalizedDistance = instance.GetNormalizedGoalDistance();
		sp_sld_distance.value = normalizedDistance;
	}
}
