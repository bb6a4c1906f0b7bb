/*
 * Shows a short purchase toast whose text and position can come from the open hash. Update
 * advances nowTime while the toast is active, keeps it fully opaque for MaxTime (0.5 s), fades it
 * over a further 0.5 s and then closes it. If another popup becomes current, the toast closes at
 * once. Closing hides the panel, restores opacity, resets the timer and the fade flag, and passes
 * "No" to the callback. The static handler lets other code close it.
 */
using UnityEngine;
using System.Collections;
using ElsarixFramework;
using System;
using UnityEngine.UI;


public class StageToast : Stage {

	public GameObject sp_obj_PurchaseComplete { get; set; }
	public Text sp_txt_PurchaseTitle { get; set; }
	public Image sp_img_PurchaseMark { get; set; }
	Vector3 PurchasePos;

	public delegate void OnToastMessageClose();
	public static OnToastMessageClose m_ToastMessageClose_Handler;

	float nowTime = 0f;
	float MaxTime = 0.5f;
	/// <summary>
	/// This flag is shared by every instance and makes the fade start once per showing;
	/// RestartToast and ToastMessageClose reset it.
	/// </summary>
	static bool purchasr = false;

	public override void init ()
	{
		if(GameDefine.SelectedLanguage == LocalizationMgr.ELanguage.English)
			sp_img_PurchaseMark.transform.localPosition = new Vector3(-274, 1.5f, 0);
		m_ToastMessageClose_Handler = ToastMessageClose;
	}



	public override void OnPopupOpened (Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		if(hash.ContainsKey("TextInfo"))
		{
			sp_txt_PurchaseTitle.text = (string)hash["TextInfo"];
		}
		if(hash.ContainsKey("LocalPosition"))
		{
			sp_obj_PurchaseComplete.transform.localPosition = (Vector3)hash["LocalPosition"];
		}
		Clear();
		sp_obj_PurchaseComplete.SetActive(true);
		BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
		nowTime = 0;
	}

	public void RestartToast(string text)
    {
		nowTime = 0;
		sp_txt_PurchaseTitle.text = text;
		// A zero-length CrossFadeAlpha to 1 restores full opacity at once and overrides a fade in
		// progress, while nowTime = 0 restarts the hold period.
		sp_obj_PurchaseComplete.GetComponent<Image>().CrossFadeAlpha(1f, 0.0f, true);
		sp_txt_PurchaseTitle.CrossFadeAlpha(1f, 0.0f, true);
		sp_img_PurchaseMark.CrossFadeAlpha(1f, 0.0f, true);
		purchasr = false;
	}

	void Update()
	{
		if(gameObject.activeSelf && MonoSingleton<StageMgr>.instance.CurPopupName != gameObject.name)
		{
			ToastMessageClose();
		}
			else if(gameObject.activeSelf)
		{
			// Timeline: nowTime grows by frame time until 0.5, the fade starts on the next frame,
			// and the toast closes once nowTime reaches 1.0. At 60 fps that is about 30 frames of
			// hold and 30 of fade.
			if(nowTime < MaxTime)
				nowTime = nowTime + Time.deltaTime;
			else
			{
				if(purchasr == false)
				{
					purchasr = true;
					// Clear resets the colour alpha to 1. CrossFadeAlpha tweens the canvas
					// renderer's alpha separately from Graphic.color, so the fade starts from
					// opaque.
					Clear();
					sp_obj_PurchaseComplete.GetComponent<Image>().CrossFadeAlpha(0f, 0.5f, true);
					sp_txt_PurchaseTitle.CrossFadeAlpha(0f, 0.5f, true);
					sp_img_PurchaseMark.CrossFadeAlpha(0f, 0.5f, true);
				}
				if(nowTime < MaxTime + 0.5f)
					nowTime = nowTime + Time.deltaTime;
				else
				{


					ToastMessageClose();
				}
			}
		}
	}

	void Clear()
	{
		sp_txt_PurchaseTitle.color = new Color(sp_txt_PurchaseTitle.color.r, sp_txt_PurchaseTitle.color.g, sp_txt_PurchaseTitle.color.b, 1);
		sp_img_PurchaseMark.color = new Color(sp_img_PurchaseMark.color.r, sp_img_PurchaseMark.color.g, sp_img_PurchaseMark.color.b, 1);
		Image img = sp_obj_PurchaseComplete.GetComponent<Image>();
		img.color = new Color(img.color.r, img.color.g, img.color.b, 1);
	}

	void ToastMessageClose()
	{
		sp_obj_PurchaseComplete.SetActive(false);
		Clear();
		if(MonoSingleton<StageMgr>.instance != null)
		{
			nowTime = 0;
			purchasr = false;
			// StageMgr is asked to close only while this toast is still the current popup and
			// active, so a different popup is not closed.
			if(MonoSingleton<StageMgr>.instance.CurPopupName == gameObject.name && gameObject.activeSelf)
			{
				MonoSingleton<StageMgr>.instance.CloseCurPopup(true,true);
			}
			if(PopupCallback != null)
				PopupCallback("No");
		}
	}

	/// <summary>
	/// Disabling the object also runs the close steps, which resets the timer and flag. The null
	/// check skips this when the panel property has not been assigned.
	/// </summary>
	void OnDisable()
	{
		if(sp_obj_PurchaseComplete != null)
		{
			StopAllCoroutines();
			ToastMessageClose();
		}
	}

	void OnDestroy()
	{
		if (MonoSingleton<StageMgr>.instance != null)
		{
			// A mismatch between stageName and the object name is logged, and the stage is
			// unregistered under stageName.
			if (stageName != gameObject.name)
			{
				CLog.Log("stageName is not equal to gameObject.name");
				MonoSingleton<StageMgr>.instance.UnRegStage(stageName);
			}
			else
				MonoSingleton<StageMgr>.instance.UnRegStage(gameObject.name);
		}
		m_ToastMessageClose_Handler -= ToastMessageClose;
		// The static handler is cleared entirely, even if another instance had assigned it.
		m_ToastMessageClose_Handler = null;
	}
}	
