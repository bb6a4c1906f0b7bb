/*
 * Shows the result of a successful evolution, with the skill it unlocked and a message that names
 * the character, both read from the character selected in StageSetCharacter. Confirming closes it
 * together with the popup beneath it and reports "No" to its opener.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ElsarixFramework;

public class StageCharacterEvolutionResult : Stage 
{
    public Text sp_txt_SuccessInInfo { get; set; }

    public Text sp_txt_NewskillInfo { get; set; }

    public Text sp_txt_SkillName { get; set; }

    public Image sp_img_SkillIcon { get; set; }

    public Text sp_txt_Confirm { get; set; }

    public override void init()
    {

        LocalInit();
    }

    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        SettingUI();
        BuildUI.Instance.SetCanvasSortOder(base.gameObject.name, false);
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Button_Confirm":


                // Two calls in a row close this result and then whichever popup becomes current,
                // which in the evolve flow is the evolution screen.
                StageMgr.instance.CloseCurPopup(true, true);
                StageMgr.instance.CloseCurPopup(true, false);
                if (PopupCallback != null)
                {
                    
                    PopupCallback("No");
                }

                break;
        }
    }

    
    private void SettingUI()
    {
        int characterindex = StageSetCharacter.Instance.characterIndex;
        ItemInfo itemdata = ItemTableMgr.instance.GetItemData(characterindex);



        // ListItemAbility must be non-null and contain an ability with OpenIfEvolved 1 and the
        // SkillLevel type; otherwise Find returns null and reading AbilityId throws.
        AbilityInfo characterabiltyinfo = ItemTableMgr.instance.GetAbilityData(itemdata.ListItemAbility.Find(items => items.OpenIfEvolved == 1 && items.EnhanceType == ItemTableMgr.ItemAbility_EnhanceType.SkillLevel).AbilityId);
        if (characterabiltyinfo != null)
        {
            sp_txt_SkillName.text = characterabiltyinfo.Name;
            sp_img_SkillIcon.sprite = DataMgr.instance.GetSprite(characterabiltyinfo.Icon);
        }

        sp_txt_NewskillInfo.text = LocalizationMgr.GetMessage(10247,itemdata.Name);
    }

    private void LocalInit()
    {
        sp_txt_SuccessInInfo.text = LocalizationMgr.GetMessage(10246);
        sp_txt_Confirm.text = LocalizationMgr.GetMessage(11210);
    }
}
