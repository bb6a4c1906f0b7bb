/*
 * Raw preset row; SettingInfo later parses its Type and ItemId strings.
 */
using UnityEngine;

public class TrialModeSettingInfoCSV
{
    public int SettingInfoId		  ;//아이템테이블섹터아이디
    public string Type                 ;//아이템타입
    public int Slot                ;
    public string ItemId	  ;//아이템테이블아이디
}
