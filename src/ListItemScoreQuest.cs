/*
 * Shows one row of an in-game score quest list. Set fills the quest name and score text, or, when
 * a treasure item is given, swaps in that treasure's frame, icon, name and the passed score
 * instead, then sets the row's x scale to zero. Activation plays the ScoreQuestOn clip on the row.
 */
using UnityEngine;
using UnityEngine.UI;
using ElsarixFramework;

public class ListItemScoreQuest : ListItem 
{
	private IngameScoreQuestInfo m_ingameQuestInfo;
	private PlayerData.UserTreasureItem m_scoreTreasureInfo;

	#region UI Component

	public Text sp_txt_questName
	{
		get;set;
	}
	public Text sp_txt_score
	{
		get;set;
	}
	public GameObject sp_obj_Treasure
	{
		get;set;
	}
	public Image sp_img_treasure_Frame
	{
		get;set;
	}
	public Image sp_img_treasure_Icon
	{
		get;set;
	}
	public Text sp_txt_treasure_Level
	{
		get;set;
	}
	public GameObject sp_obj_treasure_EvolveMark 
	{
		get;set;
	}
	public Text sp_txt_treasureText
	{
		get;set;
	}

	#endregion

	private Animation anim;

	public override void init ()
	{
		base.init ();
		// anim is cached here, so init has to run before OnListItemActivated calls Play on it.
		anim = GetComponent<Animation> ();
	}

	/// <summary>
	/// Both branches can run: with a quest and a treasure, the treasure branch runs second, so the
	/// score text becomes scoreValue and the quest name is hidden.
	/// </summary>
	public void Set (IngameScoreQuestInfo info , PlayerData.UserTreasureItem scoreTreasureInfo , int scoreValue = 0)
	{
		m_ingameQuestInfo = info;
		m_scoreTreasureInfo = scoreTreasureInfo;
		sp_obj_Treasure.SetActive (false);
		sp_txt_questName.gameObject.SetActive (true);
		if (null != m_ingameQuestInfo) {
			sp_txt_questName.text = LocalizationMgr.GetMessage (m_ingameQuestInfo.LocalizationId , m_ingameQuestInfo.TriggerValue);
			// With usePercent the value is scaled by 0.01, e.g. 250 shows "+ SCORE 2.5%";
			// otherwise the raw number is shown.
			sp_txt_score.text = m_ingameQuestInfo.usePercent == false? m_ingameQuestInfo.scoreValue.ToString () : "+ SCORE " + (m_ingameQuestInfo.scoreValue *0.01f).ToString() + "%";
		}

		if (null != m_scoreTreasureInfo) {
			ItemInfo itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData (m_scoreTreasureInfo.ItemId);
			StageLobby.instance.SetIcon_ItemIconColorSet_Handler (itemInfo.Grade , sp_img_treasure_Frame , null , itemInfo.ItemId);
			// IsEvolve equal to 1 picks the evolved icon and also turns on the evolve mark.
			sp_img_treasure_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite (m_scoreTreasureInfo.IsEvolve == 1? itemInfo.EvloveIcon : itemInfo.Icon);
			sp_obj_treasure_EvolveMark.SetActive (m_scoreTreasureInfo.IsEvolve == 1? true : false);
			sp_txt_score.text = scoreValue.ToString();
			sp_txt_treasureText.text = itemInfo.Name;
			sp_txt_questName.gameObject.SetActive (false);
			sp_obj_Treasure.SetActive(true);
		}

		// An x scale of 0 keeps the row collapsed until the ScoreQuestOn clip is played on
		// activation.
		transform.localScale = new Vector3 (0, 1 , 1);
	}

	public override void OnListItemActivated ()
	{
		base.OnListItemActivated ();
		anim.Play ("ScoreQuestOn");
	}

}
