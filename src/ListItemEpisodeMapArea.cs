/*
 * Shows one area of an episode map as a list item and wires its episode buttons. Set records which
 * area this item stands for. On its first call InfoInit collects the four area roots and fourteen
 * button slots, hides every area, and fills the slots from the episode table through
 * SetEpisodeInfoToListButton. It then empties the areas that were not chosen and passes the extra
 * buttons to StageEpisodeMapAdv position callbacks. alreadySettedOnce keeps that setup to one run,
 * so later Set calls only switch on an area and the top or bottom cap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using ElsarixFramework;

public class ListItemEpisodeMapArea : ListItem
{
	public GameObject sp_obj_EpisodeArea1
	{
		get;
		set;
	}

	public GameObject sp_obj_EpisodeArea2
	{
		get;
		set;
	}

	public GameObject sp_obj_EpisodeArea3
	{
		get;
		set;
	}

	public GameObject sp_obj_EpisodeArea4
	{
		get;
		set;
	}

	public GameObject sp_obj_Bottom
	{
		get;
		set;
	}

	public GameObject sp_obj_Top
	{
		get;
		set;
	}

	public GameObject sp_obj_btnEp1
	{
		get;
		set;
	}

	public GameObject sp_obj_btnEp2
	{
		get;
		set;
	}

	public GameObject sp_obj_btnEp3
	{
		get;
		set;
	}

	public GameObject sp_obj_btnEp4
	{
		get;
		set;
	}

	public GameObject sp_obj_btnEp5
	{
		get;
		set;
	}

	public GameObject sp_obj_btnEp6
	{
		get;
		set;
	}

	public GameObject sp_obj_btnEp7
	{
		get;
		set;
	}

	public GameObject sp_obj_btnEp8
	{
		get;
		set;
	}

	public GameObject sp_obj_btnEp9
	{
		get;
		set;
	}

	public GameObject sp_obj_btnEp10
	{
		get;
		set;
	}

	public GameObject sp_obj_btnEp11
	{
		get;
		set;
	}

	public GameObject sp_obj_btnEp12
	{
		get;
		set;
	}

	public GameObject sp_obj_btnEp13
	{
		get;
		set;
	}

	public GameObject sp_obj_btnEp14
	{
		get;
		set;
	}

	public GameObject sp_obj_btnEpTest
	{
		get;
		set;
	}

	public GameObject sp_obj_btnEpGold
	{
		get;
		set;
	}

	public GameObject sp_obj_btnEpBMO
	{
		get;
		set;
	}

	public GameObject sp_obj_btnSpecial
	{
		get;
		set;
	}

	/// <summary>
	/// Index into areaList. Zero also turns on sp_obj_Bottom, and areaList.Count - 1 turns on
	/// sp_obj_Top.
	/// </summary>
	private int areaNum;

	private List<GameObject> areaList = new List<GameObject>();

	/// <summary>
	/// Slot index i holds sp_obj_btnEp(i+1).
	/// </summary>
	private List<GameObject> EpisodeButtonPositionList = new List<GameObject>();

	/// <summary>
	/// Button components in the order they are registered. SetEpisodeInfoToListButton depends on
	/// this order when it fills the buttons by index.
	/// </summary>
	private ListItemManager<ListItemEpisodeMapBtn> EpisodeButtonList = new ListItemManager<ListItemEpisodeMapBtn>();

	/// <summary>
	/// Ends as the last episode in the special range whose preceding episode is cleared, or null if
	/// there is none.
	/// </summary>
	private EpisodeInfo specialInfo;

	private bool alreadySettedOnce;

	private void InfoInit()
	{
		this.areaList.Add(this.sp_obj_EpisodeArea1);
		this.areaList.Add(this.sp_obj_EpisodeArea2);
		this.areaList.Add(this.sp_obj_EpisodeArea3);
		this.areaList.Add(this.sp_obj_EpisodeArea4);
		for (int i = 0; i < this.areaList.Count; i++)
		{
			this.areaList[i].SetActive(false);
		}
		this.EpisodeButtonPositionList.Add(this.sp_obj_btnEp1);
		this.EpisodeButtonPositionList.Add(this.sp_obj_btnEp2);
		this.EpisodeButtonPositionList.Add(this.sp_obj_btnEp3);
		this.EpisodeButtonPositionList.Add(this.sp_obj_btnEp4);
		this.EpisodeButtonPositionList.Add(this.sp_obj_btnEp5);
		this.EpisodeButtonPositionList.Add(this.sp_obj_btnEp6);
		this.EpisodeButtonPositionList.Add(this.sp_obj_btnEp7);
		this.EpisodeButtonPositionList.Add(this.sp_obj_btnEp8);
		this.EpisodeButtonPositionList.Add(this.sp_obj_btnEp9);
		this.EpisodeButtonPositionList.Add(this.sp_obj_btnEp10);
		this.EpisodeButtonPositionList.Add(this.sp_obj_btnEp11);
		this.EpisodeButtonPositionList.Add(this.sp_obj_btnEp12);
		this.EpisodeButtonPositionList.Add(this.sp_obj_btnEp13);
		this.EpisodeButtonPositionList.Add(this.sp_obj_btnEp14);
		this.SetEpisodeInfoToListButton();
		// Only the area picked on the first call keeps its children. Unity defers Destroy to the
		// end of the frame, so enumerating the children while destroying them does not disturb the
		// loop.
		for (int j = 0; j < this.areaList.Count; j++)
		{
			if (j != this.areaNum)
			{
				foreach (Transform child in this.areaList[j].transform)
				{
					UnityEngine.Object.Destroy(child.gameObject);
				}
			}
		}
		// Each callback runs only when both its button and the static delegate are present.
		if (this.sp_obj_btnEpGold != null && StageEpisodeMapAdv.m_setPositionGoldMapBtn != null)
		{
			StageEpisodeMapAdv.m_setPositionGoldMapBtn(this.sp_obj_btnEpGold);
		}
		if (this.sp_obj_btnEpBMO != null && StageEpisodeMapAdv.m_setPositionBMOMapBtn != null)
		{
			StageEpisodeMapAdv.m_setPositionBMOMapBtn(this.sp_obj_btnEpBMO);
		}
		if (this.sp_obj_btnSpecial != null && StageEpisodeMapAdv.m_setPositionSpecialBtn != null)
		{
			StageEpisodeMapAdv.m_setPositionSpecialBtn(this.sp_obj_btnSpecial);
		}
		this.alreadySettedOnce = true;
	}

	/// <summary>
	/// Example: num 0 turns on area 1 and the bottom cap. Num 3 turns on area 4 and the top cap.
	/// Num 5 is past the list and turns nothing on. This method only turns objects on and never
	/// hides them.
	/// </summary>
	public void Set(int num)
	{   
		this.areaNum = num;
		if (!this.alreadySettedOnce)
		{
			this.InfoInit();
		}
		if (this.areaNum < this.areaList.Count)
		{
			this.areaList[this.areaNum].SetActive(true);
		}
		if (this.areaNum == 0)
		{
			this.sp_obj_Bottom.SetActive(true);
		}
		else if (this.areaNum == this.areaList.Count - 1)
		{
			this.sp_obj_Top.SetActive(true);
		}
	}

	private void SetEpisodeInfoToListButton()
	{
		// In trial mode only the first TrialModeEpisodeViewLimit slots are registered. With a
		// limit of 5, slots 0 to 4 are registered.
		for (int i = 0; i < this.EpisodeButtonPositionList.Count; i++)
		{
			if (GameDefine.offlineModeWithoutSelectButton && i >= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("TrialModeEpisodeViewLimit"))
			{
				break;
			}
			this.EpisodeButtonList.Add(this.EpisodeButtonPositionList[i], "ListItemEpisodeMapBtn");
		}
		// Outside trial mode the Gold and BMO buttons follow the fourteen slots, at indices 14 and
		// 15.
		if (!GameDefine.offlineModeWithoutSelectButton)
		{
			this.EpisodeButtonList.Add(this.sp_obj_btnEpGold, "ListItemEpisodeMapBtn");
			this.EpisodeButtonList.Add(this.sp_obj_btnEpBMO, "ListItemEpisodeMapBtn");
		}
		int buttonIndex = 0;
		// buttonIndex advances even for special-map entries that are skipped. The episode table's
		// iteration order therefore has to match the registration order of the buttons; otherwise
		// an entry lands on the wrong slot or indexes past the list.
		foreach (EpisodeInfo episodeInfo in MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeList().Values)
		{
			// The table is walked in order, so the loop stops at the first Id above the trial
			// limit.
			if (GameDefine.offlineModeWithoutSelectButton && episodeInfo.Id > MonoSingleton<ConfigTableMgr>.instance.GetConfigData("TrialModeEpisodeViewLimit"))
			{
				break;
			}
			if (!MonoSingleton<EpisodeTableMgr>.instance.CheckSpecialMap(episodeInfo.Id))
			{
				this.EpisodeButtonList.GetList()[buttonIndex].SetEpisodeButton(episodeInfo, false);
			}
			buttonIndex++;
		}
		// The special button is appended last, which is why Count - 1 below addresses it.
		if (this.IsActiveSpecialMap() && !GameDefine.offlineModeWithoutSelectButton)
		{
			this.EpisodeButtonList.Add(this.sp_obj_btnSpecial, "ListItemEpisodeMapBtn");
			int configData = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("SpecialEventMapEpisodeMIN");
			int configData2 = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("SpecialEventMapEpisodeMAX");
			// The loop includes MAX, and each later match overwrites specialInfo. Example: with
			// MIN 20 and MAX 22, where the episodes before 20 and 21 are cleared, specialInfo ends
			// as 21.
			for (int j = configData; j < configData2 + 1; j++)
			{
				if (MonoSingleton<PlayerData>.instance.IsClearMap(MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeInfo(j).Id - 1))
				{
					this.specialInfo = MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeInfo(j);
				}
			}
			// When no predecessor is cleared, the button falls back to the MIN episode.
			if (this.specialInfo == null)
			{
				this.EpisodeButtonList.GetList()[this.EpisodeButtonList.GetList().Count - 1].SetEpisodeButton(MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeInfo(MonoSingleton<ConfigTableMgr>.instance.GetConfigData("SpecialEventMapEpisodeMIN")), true);
			}
			else
			{
				this.EpisodeButtonList.GetList()[this.EpisodeButtonList.GetList().Count - 1].SetEpisodeButton(this.specialInfo, true);
			}
		}
	}

	private bool IsActiveSpecialMap()
	{
		// Both the player's special-shop-event flag and the UseSpecialEventMapIcon config value of
		// 1 are required.
		return MonoSingleton<PlayerData>.instance.m_IsSpecialShopEvent && MonoSingleton<ConfigTableMgr>.instance.GetConfigData("UseSpecialEventMapIcon") == 1;
	}
}
