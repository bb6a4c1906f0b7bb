/*
 * Turns parsed table rows into runtime records. TrialModeInGameSettingInfo copies an episode's two
 * ids and later receives its list of SettingInfo entries, while SettingInfo converts a preset
 * row's type name to the item-type enum and its id string to an int array.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrialModeInGameSettingInfo
{
    /// <summary>
    /// ///////////파일 읽기
    /// </summary>
    public int SettingInfoId		  ;
    public int EpisodeId              ;
    /// <summary>
    /// ///////////파일 추가
    /// </summary>
    public List<SettingInfo> ListSettingInfo;

    public TrialModeInGameSettingInfo(TrialModeInGameSettingCSV csvinfo)
    {
        this.SettingInfoId          = csvinfo.SettingInfoId        ;
        this.EpisodeId              = csvinfo.EpisodeId		       ;
  	}
}

public class SettingInfo
{
    public int SettingId;
    public ItemTableMgr.ItemInfo_ItemType Type;
    public int Slot;
    public int[] ItemId;

    public SettingInfo(TrialModeSettingInfoCSV csvinfo)
    {
        this.SettingId= csvinfo.SettingInfoId;

        // Type names that fail the check become None, so Enum.Parse never receives an unknown
        // name.
        if (TangentFramework.Utils.IsEnumParseName(typeof(ItemTableMgr.ItemInfo_ItemType), csvinfo.Type))
            this.Type = (ItemTableMgr.ItemInfo_ItemType)System.Enum.Parse(typeof(ItemTableMgr.ItemInfo_ItemType), csvinfo.Type);
        else
            Type = ItemTableMgr.ItemInfo_ItemType.None;

        this.Slot = csvinfo.Slot;
        this.ItemId = TangentFramework.Utils.ConvertToIntList(csvinfo.ItemId);
    }

}
