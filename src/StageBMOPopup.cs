/*
 * Shows a one-button notice whose title is the current episode's name. Init sets the
 * "BMOFirstOpen" pref to 1, and the confirm button closes the popup and answers "No".
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using ElsarixFramework;

public  class StageBMOPopup : Stage
{
	public Text sp_txt_Title { get; set; }
	public Text sp_txt_Confirm { get; set; }
	public Text sp_txt_BMOInfo { get; set; }
	
	public override void init()
	{
		UTIL.PreSetInt("BMOFirstOpen", 1);
		LocalInit();
	}

	public override void OnPopupOpened(System.Collections.Hashtable hash, Action<string> callback)
	{
		// PopupCallback is not assigned here, so the confirm button answers whatever callback the
		// base class holds.
		BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
	}


	public override void OnBtnClickEvent(UnityEngine.GameObject go)
	{
		base.OnBtnClickEvent(go);
		switch(go.name)
		{
		case "sp_obj_Confirm" :		
			MonoSingleton<StageMgr>.instance.CloseCurPopup(true,true);
			if (PopupCallback != null)PopupCallback("No");
			break;			
		}
	}

	private void LocalInit()
	{

		// The lookup result is used without a null check, so CurEpisodeID must resolve to an
		// episode.
		EpisodeInfo curEpiosde = MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeInfo(MonoSingleton<PlayerData>.instance.CurEpisodeID);

		sp_txt_Title.text = curEpiosde.Name;
		
		sp_txt_BMOInfo.text = LocalizationMgr.GetMessage(70056);
		sp_txt_Confirm.text = LocalizationMgr.GetMessage(10000);

	}
}
