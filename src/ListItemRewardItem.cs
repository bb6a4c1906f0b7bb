using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ElsarixFramework;

/// <summary>
/// Row showing one reward item; touching it replaces any open StageToolTip with one for this item.
/// </summary>
public class ListItemRewardItem : ListItem, IPointerDownHandler
{
	private ItemInfo m_iteminfo;
	private bool pointerDown;
	private float elapsedTime_pointerDown;
	private bool OpenPopup;

	#region UI Component

	public Image sp_img_IconFrame
	{
		get;set;
	}
	public Image sp_img_ItemIcon
	{
		get;set;
	}
	public Image sp_img_CharIcon
	{
		get;set;
	}

	#endregion

	public override void init ()
	{
		// list box에 등록하면 실행.
	}
	
	public override void OnListItemActivated ()
	{
		// list box에 등록하면 실행.
		UISet ();
	}

	/// <summary>
	/// Raises the point down event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerDown (PointerEventData eventData)
	{
		// Only a popup already named StageToolTip is closed first, so touching another row swaps
		// the tooltip rather than stacking two.
		if (MonoSingleton<StageMgr>.instance.CurPopupName == "StageToolTip")
			MonoSingleton<StageMgr>.instance.CloseCurPopup();
		MonoSingleton<StageMgr>.instance.OpenPopup ("StageToolTip" , UTIL.Hash ("Iteminfo" , m_iteminfo , "PosY"  , this.transform.localPosition.y) , delegate (string str) {
		});
	}

	/// <summary>
	/// Resets the press state and closes the tooltip if it is the current popup.
	/// </summary>
	private void ClickenventClear()
	{
		pointerDown = false;
		elapsedTime_pointerDown = 0.0f;
		OpenPopup = false;

		if (MonoSingleton<StageMgr>.instance.CurPopupName == "StageToolTip")
			MonoSingleton<StageMgr>.instance.CloseCurPopup ();
	}

	public void setInfo (ItemInfo info)
	{
		m_iteminfo = info;
		// Icons are only drawn once the UI properties are bound; before that, the info is kept and
		// drawn on activation.
		if (null != sp_img_CharIcon)
			UISet ();
	}

	private void UISet ()
	{
		// Ids from 150001 up to 200000 show the character icon with no grade frame; all others
		// show the frame coloured by grade.
		if (m_iteminfo.ItemId < 200001 && m_iteminfo.ItemId >= 150001) {
			sp_img_CharIcon.gameObject.SetActive(true);
		}else {
			sp_img_CharIcon.gameObject.SetActive(false);
			sp_img_IconFrame.gameObject.SetActive (true);
			StageLobby.instance.SetIcon_ItemIconColorSet_Handler (m_iteminfo.Grade , sp_img_IconFrame , null , m_iteminfo.ItemId);
		}
		// 동일한 스프라이트를 다른 image component에 적용하면, Only one Texture can be bound per SpriteObject 란 에러가 뜬다.
		// 결국 임시 변수가 필요...
		Sprite sprite = MonoSingleton<DataMgr>.instance.GetSprite (m_iteminfo.Icon);
		sp_img_ItemIcon.sprite = sprite;
		// The same sprite goes to both images; only the one whose object is active is seen.
		sp_img_CharIcon.sprite = sprite;
	}

	// list.rectdirty 마다 실행되는 것이 아니라서, OnListItemActivated에서 초기화 할 수 없다.
	public void Clear ()
	{
		if (null != sp_img_CharIcon) {
			sp_img_CharIcon.gameObject.SetActive (false);
			sp_img_IconFrame.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Hides both icons so a reused row shows no stale icon before it is set again.
	/// </summary>
	void OnDisable () {
		Clear ();
	}
}
