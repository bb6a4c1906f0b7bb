/*
 * One parsed table row pairing an EpisodeId with a SettingInfoId.
 */
using UnityEngine;


public class TrialModeInGameSettingCSV
{
	public int SettingInfoId		  ;
	public int EpisodeId              ;
}
