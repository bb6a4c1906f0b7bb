/*
 * Shows a paged reminder popup in which each page pairs a sprite named by its page number with the
 * matching row of the image tutorial text table. Prev and Next step through the pages, clamped to
 * the table's row count, which init reads once; each open restarts at the first page.
 */
using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

public class StageReminder : Stage
{
    public Text sp_txt_tutorialText { get; set; }//敍襄翰 濠瓣
    public Image sp_img_mainImg { get; set; }//敍襄翰 檜固雖
    public Text sp_txt_tutorial_page { get; set; }//敍襄翰 む檜雖 廓ぬ
    public Text sp_txt_Title { get; set; }

    /// <summary>
    /// Current page, 1-based; it is 0 only until SetPage first runs, which is why opening resets it
    /// to 0 and then adds 1.
    /// </summary>
    private int pageNumber;//む檜雖 廓ぬ
    private int totalPage;//なр む檜雖

    public override void init()
    {
        totalPage = MonoSingleton<ItemLocalizationTableMgr>.instance.GetTableCount(ItemLocalizationTableMgr.TableName.ImageTutorialText);
    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        this.pageNumber = 0;
        this.SetPage(1);
        this.sp_txt_Title.text = LocalizationMgr.GetMessage(10925);

        PopupCallback = callback;
        BuildUI.Instance.SetCanvasSortOder(gameObject.name);
    }

    public override void loop()
    {

    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Button_Close":
                MonoSingleton<StageMgr>.instance.CloseCurPopup();
                break;
            case "Button_Prev":
                this.SetPage(-1);
                break;
            case "Button_Next":
                this.SetPage(1);
                break;
        }
    }

    /// <summary>
    /// Moves by addNum and clamps to 1..totalPage, so Prev on page 1 stays on page 1 and Next on
    /// the last page stays there.
    /// </summary>
    private void SetPage(int addNum)
    {
        // An empty table clears the text and leaves the image and page counter untouched.
        if (totalPage <= 0)
        {
            this.sp_txt_tutorialText.text = string.Empty;
            return;
        }
        

        this.pageNumber += addNum;
        
        if (this.pageNumber <= 1)
        {
            this.pageNumber = 1;
        }

        if (this.pageNumber >= this.totalPage)
        {
            this.pageNumber = this.totalPage;
        }

        // On page 2 of 5 this loads sprite "Image_Remind_2" and shows "2/5".
        string imgName = string.Format("{0}{1}", "Image_Remind_", this.pageNumber);
        this.sp_img_mainImg.sprite = MonoSingleton<DataMgr>.instance.GetSprite(imgName);
        this.sp_txt_tutorial_page.text = string.Format("{0}/{1}", this.pageNumber, this.totalPage);

        this.sp_txt_tutorialText.text = MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.ImageTutorialText, this.pageNumber, 0);
    }
}
