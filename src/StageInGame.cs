/*
 * Keeps the run's HUD in step with the game. loop copies the main character's HP, the goal
 * distance and the score each frame. Events from the pause and continue screens move to the next
 * stage. Static entry points let other code show HUD texts, quest banners and the box count. Those
 * statics reach the screen through s_instance and the handlers that init sets, so they act on the
 * last StageInGame initialised.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ElsarixFramework;
using Tangent.Game;

/// <summary>
/// The run's screen: the main character's HP, the score, the way to the goal, the relay
/// characters, the HUD texts, the buddy and pause buttons. It sends a chosen continue to the time
/// count.
/// </summary>
public class StageInGame : Stage, IListener
{
	public const string stageObjectName = "StageInGame";
	/// <summary>
	/// Seconds that a HUD text or quest banner stays shown.
	/// </summary>
	const float hudTextDuration = 1f;
	/// <summary>
	/// Seconds after a buddy tap before the next tap is taken.
	/// </summary>
	const float buddySkillDuration = 1f;

	public static System.Action<int> SetCount_MysteryBox_Handler;
	public static System.Action<QuestInfo> m_SetActive_QuestUI_Handler;

	static StageInGame s_instance;
	/// <summary>
	/// Shared by every instance and read through PlayingBuddySkill.
	/// </summary>
	static bool s_playingBuddySkill = false;

	public ListItemManager<ListItemInGameSwitch> m_Characterlist = new ListItemManager<ListItemInGameSwitch>();

	public GameObject sp_obj_Tutorial { get; set; }
	public Text sp_txt_Tutorial { get; set; }
	public GameObject sp_obj_CharacterList { get; set; }
	public GameObject sp_obj_Quest { get; set; }
	public Slider sp_sld_hp { get; set; }
	public Slider sp_sld_distance { get; set; }
	public Text sp_txt_score { get; set; }
	public Text sp_txt_mysteryBox { get; set; }
	public Text sp_txt_Quest { get; set; }
	public Text sp_txt_HUD { get; set; }

	Coroutine m_hudHide;

	#region Stage
	public override void init()
	{
		s_instance = this;
		ListenerManager.instance.AddListener(this);
		SetCount_MysteryBox_Handler = SetMysteryBoxCount;
		m_SetActive_QuestUI_Handler = ShowQuest;
	}

	public override void OnStageActivated()
	{
		// The relay rows are built once, on the first activation while the list is empty, and kept
		// for later activations.
		if (m_Characterlist.GetList().Count == 0)
		{
			var relays = PlayerData.instance.m_RelayCharacterList;
			for (int i = 0; i < relays.Count; ++i)
			{
				// Empty relay slots get no row, so relays A, null, B give two rows.
				if (relays[i] == null)
					continue;
				m_Characterlist.Add(sp_obj_CharacterList, "ListItemInGameSwitch");
				m_Characterlist.GetList()[m_Characterlist.GetList().Count - 1].SetCharacter(relays[i].ItemId);
			}
		}
		sp_txt_HUD.gameObject.SetActive(false);
		sp_obj_Quest.SetActive(false);
		// The box count is this run's, not the last run's.
		SetMysteryBoxCount(0);
	}

	public override void loop()
	{
		var manager = InGameManager.Instance as TomInGameManager;
		var runner = MainCharacter();
		// With no main character there may be no TomInGameManager either; the manager read above
		// is used only after this check.
		if (runner == null)
			return;
		sp_sld_hp.value = runner.GetNormalizedHP();
		sp_sld_distance.value = manager.GetNormalizedGoalDistance();
		sp_txt_score.text = MonoSingleton<OngoingGameDataMgr>.instance.GetScore().ToString();
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Pause":
				// A pause is taken only while the game is playing.
				if (!InGameManager.Instance.isPlaying)
					return;
				ListenerManager.instance.SendDirectEvent("InGame_Pause");
				MonoSingleton<StageMgr>.instance.SetCurStage("StageInGamePause");
				break;
			case "Button_Buddy":
				// A tap on the buddy triggers its abilities that wait for a click.
				var runner = MainCharacter();
				// Ignored when there is no main character or no buddy, or while the last tap's
				// wait is still running.
				if (runner == null || !IsBuddy() || s_playingBuddySkill)
					return;
				runner.SetBtnState(true, false);
				runner.NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition.Behavior_Click, 0);
				StartCoroutine(PlayBuddySkill());
				break;
		}
	}

	bool IListener.HandleEvent(string eventName, object data)
	{
		if (eventName == "InGameContinue_SelectContinue")
		{
			MonoSingleton<StageMgr>.instance.SetCurStage("StageInGameTimeCount");
		}
		else if (eventName == "InGamePause_SelectGiveUp")
		{
			// The pause ends with the run, as the time count ends it, so that the next run plays.
			ListenerManager.instance.SendDirectEvent("InGame_UnPause");
			InGameManager.Instance.EndGame();
		}
		// Every event is reported as handled.
		return true;
	}
	#endregion

	#region HUD
	public static void ShowHUDText(string text, Color color)
	{
		// A coroutine cannot start on an inactive object, so the call is dropped while the screen
		// is hidden.
		if (s_instance == null || !s_instance.gameObject.activeInHierarchy)
			return;
		var hud = s_instance.sp_txt_HUD;
		hud.text = text;
		hud.color = color;
		hud.gameObject.SetActive(true);
		// The previous hide is stopped so each text gets its full second: texts at 0 s and 0.5 s
		// hide at 1.5 s.
		if (s_instance.m_hudHide != null)
			s_instance.StopCoroutine(s_instance.m_hudHide);
		s_instance.m_hudHide = s_instance.StartCoroutine(s_instance.HideLater(hud.gameObject));
	}

	IEnumerator HideLater(GameObject obj)
	{
		yield return new WaitForSeconds(hudTextDuration);
		obj.SetActive(false);
	}

	void SetMysteryBoxCount(int itemId)
	{
		sp_txt_mysteryBox.text = MonoSingleton<OngoingGameDataMgr>.instance.GetMysteryBoxCount().ToString();
	}

	void ShowQuest(QuestInfo quest)
	{
		sp_txt_Quest.text = quest.Name;
		sp_obj_Quest.SetActive(true);
		StartCoroutine(HideLater(sp_obj_Quest));
	}
	#endregion

	#region Buddy
	/// <summary>
	/// True while a buddy runs beside the main character.
	/// </summary>
	public static bool IsBuddy()
	{
		var runner = MainCharacter();
		return runner != null && runner.GetBuddy() != null;
	}

	static TomRunnerController MainCharacter()
	{
		var manager = InGameManager.Instance as TomInGameManager;
		// Null when the manager is missing or is not a TomInGameManager.
		return manager == null ? null : manager.GetMainCharacter();
	}

	IEnumerator PlayBuddySkill()
	{
		s_playingBuddySkill = true;
		yield return new WaitForSeconds(buddySkillDuration);
		s_playingBuddySkill = false;
	}

	public static bool PlayingBuddySkill()
	{
		return s_playingBuddySkill;
	}
	#endregion
}
