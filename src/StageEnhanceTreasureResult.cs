/*
 * Shows the result popup after a treasure-stone enhancement: the item's frame, icon and name, its
 * level and ability text before and after, and a success or great-success mark. OnPopupOpened
 * reads the result type and the item from the hashtable. It stores the type first because
 * SetInfoInit reads it to decide how many levels the "before" column sits below the current level
 * and which sound to play. SetSuccessInfo then picks the mark. Closing clears the marks and info
 * texts and reports "No" to the stored callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElsarixFramework;
using TangentFramework;

/// <summary>
/// 강화석 강화 성공/실패 정보 보여주기
/// </summary>
public class StageEnhanceTreasureResult : Stage 
{
    /// <summary>
    /// The numeric values are the number of levels gained in SetInfoInit: Fail 0, Success 1,
    /// BigSucess 2.
    /// </summary>
    enum EnhanceSuccessType
    {
        Fail = 0,
        Success = 1,
        BigSucess = 2, //대성공
    }

    public Image sp_img_Frame
    {
        get;
        set;
    }

    public Image sp_img_Icon
    {
        get;
        set;
    }

    public Text sp_txt_name
    {
        get;
        set;
    }

    public Text sp_txt_Title
    {
        get;
        set;
    }

    public GameObject sp_obj_Grate
    {
        get;
        set;
    }

    public GameObject sp_obj_Success
    {
        get;
        set;
    }

    public Text sp_txt_Default
    {
        get;
        set;
    }

    public Text sp_txt_DefaultInfo
    {
        get;
        set;
    }

    public Text sp_txt_Enhance
    {
        get;
        set;
    }

    public Text sp_txt_EnhanceInfo
    {
        get;
        set;
    }

    public GameObject sp_obj_EvolveMark
    {
        get;
        set;
    }

    public Image sp_img_NoImPrinting
    {
        get;
        set;
    }


    /// <summary>
    /// 성공 실패 여부
    /// </summary>
    private EnhanceSuccessType m_SuccessType;

    /// <summary>
    /// 강화 대상이 되는 아이템 데이터
    /// </summary>
    private PlayerData.UserTreasureItem TreasureItemData;


    /// <summary>
    /// LocalInit sets the fixed title text and empties both ability texts before any result is
    /// shown.
    /// </summary>
    public override void init()
    {      
        LocalInit();       
    }

    /// <summary>
    /// 팝업창 열어주기
    /// </summary>
    /// <param name="hash"></param>
    /// <param name="callback"></param>
    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        PopupCallback = callback;

        // The type is parsed only when the string matches an enum name. Otherwise m_SuccessType
        // keeps the value from an earlier opening, which starts as Fail because an enum field
        // defaults to 0.
        if (hash.ContainsKey("Type") && Utils.IsEnumParseName(typeof(EnhanceSuccessType), hash["Type"].ToString()))
        {
            m_SuccessType = (EnhanceSuccessType)System.Enum.Parse(typeof(EnhanceSuccessType), hash["Type"].ToString());
        }
                
        // Item setup runs only when an item is passed, and it must follow the type parse above
        // because SetInfoInit reads m_SuccessType.
        if (hash.ContainsKey("ItemInfo"))
        {
            TreasureItemData = (PlayerData.UserTreasureItem)hash["ItemInfo"];
            SetInfoInit();//정보 셋팅
            SetSuccessInfo(m_SuccessType);
        }
      
        BuildUI.Instance.SetCanvasSortOder(gameObject.name);
    }

    protected override void setVariable()
    {

    }
            
    /// <summary>
    /// 버튼클릭
    /// </summary>
    /// <param name="go"></param>
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Button_Close":   //팝업 닫기               
                // Marks and info texts are reset before closing, so the next opening starts with
                // both marks hidden.
                Clear();
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, false);
                //콜백 보내기
                if (PopupCallback != null)
                    PopupCallback("No");              
                break;
        }
    }


    /// <summary>
    /// 로컬라이징 초기설정
    /// </summary>
    private void LocalInit()
    {
        sp_txt_Title.text = LocalizationMgr.GetMessage(10354);//강화 완료
        sp_txt_DefaultInfo.text = string.Empty;
        sp_txt_EnhanceInfo.text = string.Empty;
    }

    /// <summary>
    /// 아이템 정보 셋팅
    /// </summary>
    private void SetInfoInit()
    {
        if (TreasureItemData == null)
            return;

        ItemInfo ItemData = MonoSingleton<ItemTableMgr>.instance.GetItemData(TreasureItemData.ItemId);
        // The frame and name colours come from the item grade. The icon and the final name text
        // are set in the evolve branch below.
        StageLobby.instance.SetIcon_ItemIconColorSet_Handler(ItemData.Grade, sp_img_Frame, sp_txt_name, ItemData.ItemId);
        sp_txt_name.text = ItemData.Name;

        //진화여부에 따른 강화석 정보 셋팅
        if (TreasureItemData.IsEvolve == 0)
        {
            // An IsEvolve of 0 uses the base icon and name and hides the evolve mark. Any other
            // value shows the mark, the evolve icon and the evolve name.
            sp_obj_EvolveMark.SetActive(false);
            sp_img_Icon.sprite = DataMgr.instance.GetSprite(ItemData.Icon);
            sp_txt_name.text = ItemData.Name;
        }
        else
        {
            sp_obj_EvolveMark.SetActive(true);
            sp_img_Icon.sprite = DataMgr.instance.GetSprite(ItemData.EvloveIcon);
            sp_txt_name.text = ItemData.EvolveName;
        }

        // Character treasures show an extra portrait taken from the first ability entry, so such
        // items need at least one entry in ListItemAbility.
        if (ItemData.InGameItemType == TomInGameObject.TYPE.CharacterTreasure)
        {
            sp_img_NoImPrinting.sprite = MonoSingleton<ItemTableMgr>.instance.GetRunnerTreasureCharIcon(ItemData.ListItemAbility[0].Ability);
            sp_img_NoImPrinting.gameObject.SetActive(true);
         }
                else
        {
            sp_img_NoImPrinting.gameObject.SetActive(false);
        }

        //강화석에 붙어있는 특성값찾아오기
        List<ItemAbilityInfo> abilityList = MonoSingleton<ItemTableMgr>.instance.GetItemAbilityData(TreasureItemData.ItemId);

                        
        // The levels gained match the enum value. For example, with EnhanceLevel 5, Success gives
        // 1 and the before label shows Lv.4, BigSucess gives 2 and it shows Lv.3, and Fail leaves
        // both labels at Lv.5.
        int setValue = 0;
        if (m_SuccessType == EnhanceSuccessType.Success)
        {
            setValue = 1;
            SoundMgr.PlaySound2D(ESOUND_TYPE.UI, "TreasureEnhanceSuccess");
        }
        else if (m_SuccessType == EnhanceSuccessType.BigSucess)
        {
            setValue = 2;
            SoundMgr.PlaySound2D(ESOUND_TYPE.UI, "TreasrueEvolveSuccess");
        }

        sp_txt_Default.text = "<color=#00f0ff>" + LocalizationMgr.GetMessage(10318, (TreasureItemData.EnhanceLevel - setValue)) + "</color>";//Lv.{0}
        sp_txt_Enhance.text = "<color=#00f0ff>" + LocalizationMgr.GetMessage(10318, (TreasureItemData.EnhanceLevel)) + "</color>";
        
        // Both ability texts come from the same ability list. The before text is given the offset
        // -setValue and the after text 0, mirroring the level labels above.
        StageEnhanceTreasure.m_GetEnhanceTreasureInfo(-setValue, abilityList, sp_txt_DefaultInfo, "<color=#003248>");//강화 셋팅
        StageEnhanceTreasure.m_GetEnhanceTreasureInfo(0, abilityList, sp_txt_EnhanceInfo, "<color=#003248>");//강화 셋팅     
    }


    /// <summary>
    /// 강화석 성공 실패 여부 표기
    /// </summary>
    /// <param name="type"></param>
    private void SetSuccessInfo(EnhanceSuccessType type)
    {
        //클리어하기
        sp_obj_Grate.SetActive(false);
        // Both marks are hidden first, so each result shows at most one of them and Fail shows
        // neither.
        sp_obj_Success.SetActive(false);

        switch (type)
        {
            case EnhanceSuccessType.Fail:
                break;
            case EnhanceSuccessType.Success:
                sp_obj_Success.SetActive(true);
                break;
            case EnhanceSuccessType.BigSucess:
                sp_obj_Grate.SetActive(true);
                break;
        }

    }

    /// <summary>
    /// 클리어하기
    /// </summary>
    private void Clear()
    {
        sp_obj_Grate.SetActive(false);
        sp_obj_Success.SetActive(false);

        sp_txt_DefaultInfo.text = string.Empty;
        sp_txt_EnhanceInfo.text = string.Empty;
    }
}
