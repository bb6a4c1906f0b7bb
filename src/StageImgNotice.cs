/*
 * Shows one image notice as a popup. On open it reads the notice from "Data", keeps its UID, loads
 * the player's notice list and downloads the image in a coroutine. Tapping the image opens a link
 * chosen by country code. Closing by button, checkbox or Escape saves today's date under a
 * per-notice key if the "today off" mark is shown, hides the mark, closes the popup and reports
 * "No".
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using ElsarixFramework;

public class StageImgNotice : Stage
{
	#region Member variable properties
	/// <summary>
	/// Each use looks up the current notice in this list by NoticeUID.
	/// </summary>
	List<PlayerData.UserImageNotice> m_NoticeList;
	public Image sp_img_ImgNotice		{ get; set; }  //이미지 공지.	
	public Text sp_txt_info 			{ get; set; }  //오늘 하루 열지 않기에 대한 설명.	
	public Image sp_img_TodayOff		{ get; set; }  //오늘하루 보지 않기 체크박스.
	public Text sp_txt_TodayOff	{ get; set; }  //오늘하루 보지 않기 체크박스 Text.

	// 열어야하는 이미지 공지 인덱스
	long NoticeUID;

	#endregion
	public override void init()
	{ 
		sp_txt_TodayOff.text  	= LocalizationMgr.GetMessage(12200);
		sp_txt_info.text = LocalizationMgr.GetMessage(12201);
	}

	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		
		// Without "Data", no image loads, but the popup still opens and gets its sort order.
		if(hash.ContainsKey("Data"))
		{
			PlayerData.UserImageNotice noticeInfo = (PlayerData.UserImageNotice)hash["Data"];
			NoticeUID = noticeInfo.UID;
			//이미지 공지 불러오기.
			m_NoticeList = PlayerData.instance.GetImageNoticeList();
			if (m_NoticeList != null)
			{
				//이미지 공지 사용.
				OpenImgNotice();
			}
		}
		
		// Canvas Layer Set	
		BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);		
	}

	protected override void setVariable ()
	{

	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Close":
				CloseUI();
				break;

			case "Button_CheckBg":
				// The tap flips the mark and then closes at once. For example, mark off becomes
				// on, so SetTodayShow saves the date.
				sp_img_TodayOff.gameObject.SetActive(!sp_img_TodayOff.gameObject.activeSelf);
				CloseUI();
				break;
			case "sp_img_ImgNotice":
				// A country code of "KR" uses LinkURL_kor; every other code uses LinkURL.
				Application.OpenURL(PlayerData.instance.m_CountryCode != "KR" ? m_NoticeList.Find(item => item.UID == NoticeUID).LinkURL : m_NoticeList.Find(item => item.UID == NoticeUID).LinkURL_kor);
            break;
		}
	}
	public override void loop()
	{
		base.loop(); 

		// Escape takes the same path as the close button, including saving the date.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			CloseUI();
		}
	}

	void CloseUI()
	{
		//오늘 본 이미지 공지를 등록.
		SetTodayShow();
		// ClearUI must come after SetTodayShow. Hiding the mark first would stop the date from
		// ever being saved.
		ClearUI();
		StageMgr.instance.CloseCurPopup(true, true);
		if (PopupCallback != null)
		{
			PopupCallback("No");        
		}	
	}

	/// <summary>
	/// Writes key "GetImgView_" plus the UID (for example "GetImgView_42"), with the current date
	/// in yyyyMMdd form as the value.
	/// </summary>
	public void SetTodayShow()
	{
		if (sp_img_TodayOff.gameObject.activeSelf)
		{
			//오늘 플레이어가 이용한 이미지 공지를 확인하기 위함.
			PlayerPrefs.SetString("GetImgView_" + NoticeUID.ToString(),  System.DateTime.Now.ToString("yyyyMMdd"));
		}
	}

	//이미지 공지 사용 여부
	private void OpenImgNotice()
	{
		//이미지 공지 주소가 있다면.
		if (m_NoticeList.Find(item => item.UID == NoticeUID).ImageURL != string.Empty)
		{
			// The download starts only when the notice has a non-empty ImageURL.
			StartCoroutine(OpenImg());
		}
	}

	IEnumerator OpenImg()
	{
		WWW www = new WWW (m_NoticeList.Find(item => item.UID == NoticeUID).ImageURL);
		yield return www;
		// The sprite covers the whole downloaded texture, uses the Image's pivot, and maps 1 pixel
		// to 1 unit.
		Rect texImgRect = new Rect (0, 0, www.texture.width, www.texture.height);
		Sprite testImg = Sprite.Create (www.texture, texImgRect, sp_img_ImgNotice.rectTransform.pivot, 1.0f);
		sp_img_ImgNotice.sprite = testImg;
	}

	private void ClearUI()
	{
		sp_img_TodayOff.gameObject.SetActive(false);
	}
}
