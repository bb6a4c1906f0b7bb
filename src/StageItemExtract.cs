/*
 * Runs a popup where the player picks how many of one owned item to extract. On open it reads
 * "Item", shows the item's icon, name and grade frame, and sets the amount to 1. Minus and Plus
 * step the amount by 1 within 1 and the stack size, and One and Max jump to those limits. Every
 * change recomputes the shown result as the amount times the first output count in the extract
 * table. Extract sends a one-entry list to the server. On success it records quest progress, shows
 * a message with the result, and when that message is dismissed it refreshes or clears the
 * selection, closes, and reports "No".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using ElsarixFramework;
using TangentFramework.HttpNetwork;

public class StageItemExtract : Stage
{
    #region Member variable properties
    public Text sp_txt_NoticeTitle 		{get;set;}
    public Text sp_txt_AmountTitle	 		{get;set;}
    public Text sp_txt_OneBtnTitle			{get;set;}
    public Text sp_txt_MaxBtnTitle			{get;set;}
    public Text sp_txt_ExtractTitle		{get;set;}

    public Image sp_img_ItemIcon			{get;set;}
    public Text sp_txt_ItemName			{get;set;}
    public Text sp_txt_AmountDigit		{get;set;}
	public Text sp_txt_ExtractDigit		{get;set;}
    public Text sp_txt_Notice				{get;set;}
    public Text sp_txt_Warning			{get;set;}
    public Image sp_img_Frame				{get;set;}
   	public Image sp_img_CharIcon			{get;set;}

    PlayerData.UserItem selectItem;
	/// <summary>
	/// m_amountCount is the chosen amount. m_extractAmountCount is the computed result that is
	/// shown and used in the success message.
	/// </summary>
	int m_amountCount;
	int m_extractAmountCount;
#endregion

#region Enumerator
#endregion

#region Override Function
	public override void init()
    {
		LocalInit();
	}

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        PopupCallback = callback;

        if(hash.ContainsKey("Item"))
		{
			// The "as" cast leaves selectItem null if the value is not a UserItem.
			selectItem = hash["Item"] as PlayerData.UserItem;
		}
		
		SetInfo();
		SelectExtractItemCount_OneOrAll(false);

        // Canvas Sort Layer
        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

	private void LocalInit()
	{
		sp_txt_NoticeTitle.text 		=	LocalizationMgr.GetMessage(10305);
		sp_txt_AmountTitle.text 		=	LocalizationMgr.GetMessage(11303);
		sp_txt_OneBtnTitle.text 		=	LocalizationMgr.GetMessage(11304);
		sp_txt_MaxBtnTitle.text 		=	LocalizationMgr.GetMessage(10241);
		sp_txt_ExtractTitle.text 		=	LocalizationMgr.GetMessage(10340);
	}

    private void SetInfo()
    {
        if(selectItem != null)
        {		          
			ItemInfo itemInfo = ItemTableMgr.instance.GetItemData(selectItem.ItemId);

			//아이콘
			if(itemInfo.ItemId >= 150001 && itemInfo.ItemId < 200001)
			{
			    // Item ids from 150001 up to 200000 use the CharIcon image, and all other ids use
			    // ItemIcon. Only one of the two is active at a time.
			    sp_img_CharIcon.gameObject.SetActive(true);
				sp_img_ItemIcon.gameObject.SetActive(false);
				sp_img_CharIcon.sprite = DataMgr.instance.GetSprite(itemInfo.Icon);
			}
			else
			{
                sp_img_CharIcon.gameObject.SetActive(false);
                sp_img_ItemIcon.gameObject.SetActive(true);
                sp_img_ItemIcon.sprite = DataMgr.instance.GetSprite(itemInfo.Icon);			
			}

            sp_txt_ItemName.text = itemInfo.Name;          

            // The grade, frame, name text and id are passed to the lobby helper, which applies the
            // grade styling.
            StageLobby.instance.SetIcon_ItemIconColorSet_Handler((int)itemInfo.Grade, sp_img_Frame, sp_txt_ItemName, itemInfo.ItemId);
			
			sp_txt_Notice.text = LocalizationMgr.GetMessage(50011);
			sp_txt_Warning.text = LocalizationMgr.GetMessage(50012);

            ResultExtractItemCount(selectItem);			
        }

    }
	/// <summary>
	/// Rejected steps leave the amount unchanged. With a stack of 5 and an amount of 5, Plus would
	/// make 6, which is over 5, so it returns. With an amount of 1, Minus would make 0, which is
	/// under 1, so it also returns.
	/// </summary>
	private void SelectExtractItemCount(int number)
	{
		//현재 선택된 추출 수량이 선택 수량과 맞지 않을 때
		if(m_amountCount + number < 1)
		{
			return;
		}
		//아이템 추출 수량이 아이템 개수에 비해 클 때
		if(m_amountCount + number > selectItem.Number)
		{
			return;
		}
		m_amountCount += number;
		sp_txt_AmountDigit.text = m_amountCount.ToString();

		ResultExtractItemCount(selectItem);
	}

	/// <summary>
	/// Max sets the whole stack size (Number 7 gives 7), and One sets 1. Both bypass the step
	/// checks.
	/// </summary>
	private void SelectExtractItemCount_OneOrAll(bool bAll)
	{
		//아이템 갯수 
		if(bAll)
		{
			m_amountCount = selectItem.Number;
		}
		else
		{
			m_amountCount = 1;
		}
		sp_txt_AmountDigit.text = m_amountCount.ToString();

		ResultExtractItemCount(selectItem);
	}


	private void ResultExtractItemCount(PlayerData.UserItem item)
	{
		//개수에 따라 추출 결과 수량

		ExtractInfo _extractInfo = ExtractTableMgr.instance.GetExtractInfo_SourceId(item.ItemId);
		//null 검사 
		if(_extractInfo !=null)
		{
			// Only the first output entry counts. For example, an amount of 3 with
			// ListExtractNumber[0].Number of 4 gives 12.
			m_extractAmountCount = m_amountCount * _extractInfo.ListExtractNumber[0].Number;
			sp_txt_ExtractDigit.text = m_extractAmountCount.ToString();
		}
		else
		{
			// With no table entry, the previous result stays on screen, such as 0 after the
			// post-extract reset.
			sp_txt_ExtractDigit.text = m_extractAmountCount.ToString();
		}
	}

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
		{
			case "Button_Close":
				{
					StageMgr.instance.CloseCurPopup(true, true);
					if (PopupCallback != null)
					{
						PopupCallback("No");        
					}	
				}
				break;
			
			case "Button_Minus":
			{
				SelectExtractItemCount(-1);
            }
			break;
			
			case "Button_Plus":
			{
				SelectExtractItemCount(1);
            }
			break;
			
			case "Button_One":
			{
				SelectExtractItemCount_OneOrAll(false);
			}
			break;

			case "Button_Max":
			{
				SelectExtractItemCount_OneOrAll(true);
			}
			break;

			case "Button_Extract":
			{
				List<PlayerData.UserItem> extractlist = new List<PlayerData.UserItem>();
				// The request holds a single entry: the selected item id and the chosen amount.
				extractlist.Add(new PlayerData.UserItem(selectItem.ItemId, m_amountCount));

				PlayerDataMgr.instance.Extract(extractlist, (Packet p, bool success) =>
				{
					if(success)
					{
						//기여도
						for (int idx = 0; idx < extractlist.Count; idx++)
						{
							// Reports count 1 per list entry, not the extracted amount.
							UserBehaviorMgr.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.BringCount_SpecificItem, 1, extractlist[idx].ItemId);							
						}

						// The message uses the result computed before the request was sent.
						string message = LocalizationMgr.GetMessage(50062, m_extractAmountCount);	// 추출이 완료되었습니다.

						StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", message), (string str) =>
						{
							CustomNetwork.ExtractTreasureData extractData = p as CustomNetwork.ExtractTreasureData;
							
							// Re-reads the item from player data after extraction. It is null once
							// the whole stack is used up.
							selectItem = PlayerData.instance.GetUserMaterialInfo(selectItem.ItemId);
							
							// Both counters are cleared before the refresh, so SetInfo and the One
							// reset start from zero.
							m_amountCount = 0;
							m_extractAmountCount = 0;

							if(selectItem == null)
							{
								// When no copies remain, StageItemInven's static selection list is
								// emptied.
								StageItemInven.listSelectItem.Clear();
							}
							else
							{
								SetInfo();
                                SelectExtractItemCount_OneOrAll(false);
                            }

                            // In both branches the popup then closes and reports "No" to its
                            // opener.
                            StageMgr.instance.CloseCurPopup(true, true);
                            if (PopupCallback != null)
                            {
                                PopupCallback("No");
                            }

                        });
					}                    
                });
			}
			break;
        }
    }
#endregion

#region Other Function

#endregion
}
