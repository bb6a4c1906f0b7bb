using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// Translations of the tables' own texts (item names, ability and quest descriptions, ...), in the
/// language the player chose.
/// </summary>
public partial class ItemLocalizationTableMgr : MonoSingleton<ItemLocalizationTableMgr>, ILoadData
{
    private List<ItemLocalizationCSV> m_LocalizationList = new List<ItemLocalizationCSV>();

    #region ILoadData_Function
    public void LoadData()
    {
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.ItemLocalization, this);
        MonoSingleton<LoadDataMgr>.instance.LoadSheet<ItemLocalizationCSV>(DataGID.GameDataGID.ItemLocalization, delegate (ItemLocalizationCSV[] infos)
        {
            m_LocalizationList = new List<ItemLocalizationCSV>(infos);
        });
    }

    public void BeforehandTranslate()
    { }

    public void SetInCludeData()
    { }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    { }
    #endregion

    ItemLocalizationCSV Find(TableName table, int id, int index)
    {
        string language = GameDefine.selectedLanguage.ToString();
        return m_LocalizationList.Find(item => item.Table == table.ToString() && item.Id == id && item.Index == index && item.Language == language);
    }

    /// <summary>
    /// string.Empty when the table has no such text in the chosen language.
    /// </summary>
    public string GetTranslateString(TableName table, int id, int index = 0)
    {
        ItemLocalizationCSV info = Find(table, id, index);
        return info == null || info.Text == null ? string.Empty : info.Text;
    }

    /// <summary>
    /// The names of the values the text takes, '^'-separated; null when there is no such text.
    /// </summary>
    public string GetStringFormat(TableName table, int id, int index = 0)
    {
        ItemLocalizationCSV info = Find(table, id, index);
        return info == null ? null : (info.Format ?? string.Empty);
    }

    /// <summary>
    /// The number of entries the table holds in the chosen language.
    /// </summary>
    public int GetTableCount(TableName table)
    {
        string language = GameDefine.selectedLanguage.ToString();
        return m_LocalizationList.FindAll(item => item.Table == table.ToString() && item.Index == 0 && item.Language == language).Count;
    }

    public enum TableName
    {
        ItemName,
        ItemAbilitySkillDescription,
        ItemEvolveDescription,
        QuestDescription,
        InAppName,
        InAppDescription,
        GrowthPopUp,
        ImageTutorialText,
    }
}
