/*
 * Shows one treasure-material row. Set shows the row and stores its count and icon name.
 * OnListItemActivated writes the count through message 10216. Clear hides the row and resets both
 * fields. A click on the icon is recognized but does nothing.
 */
using UnityEngine;
using ElsarixFramework;
using UnityEngine.UI;

public class ListItemTreasureMaterial : ListItem
{
    public UnityEngine.UI.Image sp_img_MaterialImg { get; set; }

    public UnityEngine.UI.Text sp_txt_MeterialNnmber { get; set; }

    public override void init()
    {
    }

    public override void OnListItemActivated()
    {
        SetUIUpdate();
    }

    private int m_ItemValue;
    private string m_IconName;

    void SetUIUpdate()
    {
        sp_txt_MeterialNnmber.text = LocalizationMgr.GetMessage(10216, m_ItemValue);
    }

    public void Set(ItemInfo item , int ItemValue)
    {
        this.gameObject.SetActive(true);

        // The count label only changes in SetUIUpdate, which runs when the row is activated.
        m_ItemValue = ItemValue;
        this.m_IconName = item.Icon;
    }

    public void Clear()
    {
        this.gameObject.SetActive(false);

        this.m_IconName = string.Empty;
        this.m_ItemValue = 0;

    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "sp_img_TreasureIcon":
                break;

        }


    }
}
