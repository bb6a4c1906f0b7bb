/*
 * Displays one choice in a language selection list. SyncItemData turns a language name into the
 * language enum, activation looks up the label from the string config table, and tapping the
 * background asks for confirmation before storing the language and loading the re-login scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using ElsarixFramework;

public class ListItemSelectLanguage : ListItem
{
    #region UI Component
    public Text sp_txt_Language { get; set; }
    public GameObject sp_obj_ToggleOn { get; set; }
    public GameObject sp_obj_ToggleOff { get; set; }
    #endregion

    private LocalizationMgr.ELanguage eLanguage;
    private StagePopupSelectLanguage.CallBack refreshCallback;
    public override void init()
    {

    }

    public override void OnListItemActivated()
    {
        SetData();
    }

    #region OnBtnClick

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Image_Bg":
                // Only a "Yes" answer stores the language; the ReLoginScene load follows in the
                // same callback.
                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50048)), delegate (string str) {
                    if (str == "Yes")
                    {
                        LocalizationMgr.SetselectedLanguage(eLanguage);
                        SceneManager.LoadScene("ReLoginScene");
                    }
                });
                break;
            default: break;
        }
    }

    #endregion

    public void SyncItemData (string language , StagePopupSelectLanguage.CallBack callback)
    {
        refreshCallback = callback;
        // A name that is not an enum member maps to ELanguage.None, so SetData then looks up
        // "LanguageNew_None".
        if (TangentFramework.Utils.IsEnumParseName (typeof (LocalizationMgr.ELanguage), language) == true) 
        {
            eLanguage = (LocalizationMgr.ELanguage)Enum.Parse (typeof (LocalizationMgr.ELanguage), language);
        }
        else 
        {
            eLanguage = LocalizationMgr.ELanguage.None;
        }
    }

    private void SetData()
    {

        string Data = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("LanguageNew_" + eLanguage.ToString());

		// An empty lookup leaves whatever text the label already had.
		if (string.Empty != Data) {
			sp_txt_Language.text = Data;
		}
	}

	/// <summary>
	/// Exactly one of the two toggle objects is active at a time.
	/// </summary>
	public void SetToggle(bool active)
	{
		sp_obj_ToggleOn.SetActive(active);
		sp_obj_ToggleOff.SetActive(!active);
	}

	public LocalizationMgr.ELanguage GetLanguage()
	{
		return eLanguage;
	}
}
