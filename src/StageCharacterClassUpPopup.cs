/*
 * Shows a confirmation popup that raises a character's grade by one step and is paid in BMO coin.
 * OnPopupOpened reads the character index and grade from the hash. SetUI then caches the player's
 * balance and the next grade's cost, and fills the coin text and the two grade images. OK runs
 * ClassUpgrade, which either shows a shortage message or asks PlayerDataMgr to upgrade. After a
 * successful upgrade it opens the result popup, which refreshes the character screen when it
 * closes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using ElsarixFramework;
using Facebook.Unity;

public class StageCharacterClassUpPopup : Stage
{
    /// <summary>
    /// Table data for the character, loaded in SetUI and passed as "Type" to the result popup.
    /// </summary>
    private ItemInfo m_itemInfo;

    private int grade;

    private int characterIndex;

    /// <summary>
    /// Balance and cost are read once in SetUI, and ClassUpgrade compares these cached values, so a
    /// balance change while the popup is open is not seen.
    /// </summary>
    private long playerBMOCoin;

    private long upgradeBMOCoin;

    public Text sp_txt_Title { get; set; }

    public Image sp_img_CurGrade { get; set; }

    public Image sp_img_NextGrade { get; set; }

    public Text sp_txt_BMOCoin { get; set; }

    public Text sp_txt_UpgradeDesc { get; set; }

    public Text sp_txt_Ok { get; set; }

    public Text sp_txt_Cancel { get; set; }



    public override void init()
    {
        LocalInit();
    }

    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        // Either key may be absent, and the field then keeps its earlier value (0 on first use);
        // the (int) cast throws if the stored value is not a boxed int.
        if (hash.ContainsKey("CharacterIndex"))
        {
            characterIndex = (int)hash["CharacterIndex"];
        }

        if (hash.ContainsKey("Grade"))
        {
            grade = (int)hash["Grade"];
        }

        SetUI();
        BuildUI.Instance.SetCanvasSortOder(base.gameObject.name, false);
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);


        switch (go.name)
        {
            case "Button_OK":
                ClassUpgrade();
                break;

            case "Button_Cancel":
                StageMgr.instance.CloseCurPopup(true, true);
                if (PopupCallback != null)
                {
                    PopupCallback("No");
                }
                break;
        }
    }

    private void ClassUpgrade()
    {
        if (playerBMOCoin < upgradeBMOCoin)
        {
            StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50075, ItemTableMgr.instance.GetItemData(19).Name)), (string str) => { });
        }
        else
        {
            // The request is keyed by the UID of the user item at characterIndex; when it fails
            // nothing happens, so the popup stays open.
            PlayerDataMgr.instance.UpGradeCharacter(PlayerData.instance.GetUserItem(characterIndex).UID, (TangentFramework.HttpNetwork.Packet p, bool success) =>
            {
                if (success)
                {
                    StageMgr.instance.CloseCurPopup(true, true);
                    if (PopupCallback != null)
                    {
                        PopupCallback("No");
                    }
                    SoundMgr.PlaySound2D(ESOUND_TYPE.UI, "BuyCharacter");
                    StageMgr.instance.OpenPopup("StageGachaAndUnLockResult", UTIL.Hash("Type", m_itemInfo, "Count", grade, "ResultType", "ClassUp", "GachaCharacter", false), (string str) =>
                    {
                        StageSetCharacter.Instance.RefreshScrollItem_CharSkill();
                        StageSetCharacter.Instance.SetCharacterInfo();
                    });
                }
            });

        }
    }

    private void SetUI()
    {
        m_itemInfo = ItemTableMgr.instance.GetItemData(characterIndex);

        playerBMOCoin = PlayerData.instance.m_bmoCoin;

        // The cost comes from the config key for the next grade: with grade 2 the key is
        // "Grade_3", and the images show grades 2 and 3.
        upgradeBMOCoin = ConfigTableMgr.instance.GetConfigData(string.Format("Grade_{0}", grade + 1));

        sp_txt_BMOCoin.text = LocalizationMgr.GetMessage(70052, playerBMOCoin, upgradeBMOCoin);


        StageLobby.instance.SetCharacterGrade_ImageSet_Handler(grade, true, sp_img_CurGrade, null);
        StageLobby.instance.SetCharacterGrade_ImageSet_Handler(grade + 1, true, sp_img_NextGrade, null);
    }

    private void LocalInit()
    {
        sp_txt_Title.text = LocalizationMgr.GetMessage(70050);
        sp_txt_UpgradeDesc.text = LocalizationMgr.GetMessage(70051);
        sp_txt_Ok.text = LocalizationMgr.GetMessage(11210);
        sp_txt_Cancel.text = LocalizationMgr.GetMessage(11206);
    }
}
