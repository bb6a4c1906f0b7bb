using UnityEngine;
using UnityEngine.UI;
using ElsarixFramework;
using Tangent.Game;

/// <summary>
/// A relay character on the run's screen, with the HP that it has left.
/// </summary>
public class ListItemInGameSwitch : ListItem
{
	public Image sp_img_Character { get; set; }
	public Slider sp_sld_hp { get; set; }

	int m_characterId;

	public override void init()
	{
	}

	public override void OnListItemActivated()
	{
	}

	public void SetCharacter(int characterId)
	{
		m_characterId = characterId;
		var info = ItemTableMgr.instance.GetItemData(characterId);
		if (info != null)
			sp_img_Character.sprite = MonoSingleton<DataMgr>.instance.GetSprite(info.Icon);
	}

	void Update()
	{
		sp_sld_hp.value = GetHp() > 0 ? GetHp() / GetMaxHp() : 0f;
	}

	/// <summary>
	/// The HP that the character has left: all of it before it has run.
	/// </summary>
	public float GetHp()
	{
		var battle = BattleManager.Instance as ATBattleManager;
		var runner = battle == null ? null : battle.GetCharacter(m_characterId);
		return runner == null ? GetMaxHp() : runner.GetHP();
	}

	float GetMaxHp()
	{
		var manager = InGameManager.Instance as TomInGameManager;
		var stat = manager.GetCharacterStat(m_characterId);
		return stat.GetStatInfo(ItemTableMgr.StatType.HP).GetAbilityValue();
	}
}
