/*
 * Loads the random in-game item table keyed by InGameRandomItemId. Each entry carries a chance and
 * a list of ability effects parsed from JSON text. LoadData registers with LoadDataMgr and fills
 * the dictionary in an asynchronous callback. The getters serve lookups by id or a copy of all
 * entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TangentFramework;

public class InGameRandomItemCSV
{
    //id	ApplyAbility	LocalizationId	Chance	Comment

    public int InGameRandomItemId;
    public string ApplyAbility;
    public int Chance;
}

public class InGameRandomItemInfo
{
    public int InGameRandomItemId;
    public List<RandomAbilityInfo> ApplyAbility = new List<RandomAbilityInfo>();
    public int Chance;

    public InGameRandomItemInfo(InGameRandomItemCSV csvinfo)
    {
        InGameRandomItemId = csvinfo.InGameRandomItemId;

        if (csvinfo.ApplyAbility != null)
        {
            // Each element is a string array that RandomAbilityInfo reads as ability id, two
            // values and a percent flag.
            var data = Utils.ConvertJsonToStringList("ApplyAbility", csvinfo.ApplyAbility);
            foreach (var d in data)
            {
                ApplyAbility.Add(new RandomAbilityInfo(d));
            }
        }

        Chance = csvinfo.Chance;
    }
}


public class RandomAbilityInfo
{
    public int AbilityId;
    public int Value1;
    public int Value2;          //value2 이하(포함)면 true
    public bool UseAblePercent; //%로 들어오는 능력치

    /// <summary>
    /// Needs at least four elements; the percent flag is true only when the fourth is exactly 1.
    /// </summary>
    public RandomAbilityInfo(string[] value)
    {
        AbilityId = Convert.ToInt32(value[0]);
        Value1 = Convert.ToInt32(value[1]);
        Value2 = Convert.ToInt32(value[2]);
        UseAblePercent = Convert.ToInt32(value[3]) == 1 ? true : false;
    }

}

public class InGameRandomItemTableMgr : ElsarixFramework.MonoSingleton<InGameRandomItemTableMgr>, ILoadData
{
    /// <summary>
    /// Initialized empty, so lookups before loading return null or an empty list instead of
    /// throwing.
    /// </summary>
    private Dictionary<int, InGameRandomItemInfo> m_inGameRandomItemTable = new Dictionary<int, InGameRandomItemInfo>();

    #region ILoadData_Function

    public void LoadData()
    {
        ElsarixFramework.MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.InGameRandomItem, this);
        ElsarixFramework.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.InGameRandomItem.ToString()] = false;
        WWWData.RequestReadFromGoogleDrive(1781555716, delegate (WWWData docs)
        {
            InGameRandomItemCSV[] infos = (GameDefine.IsTableEncodedAsJson) ?
                Utils.GetInstance_Docs<InGameRandomItemCSV[]>(docs.dataString) :
                Utils.GetInstance_Docs<InGameRandomItemCSV[]>(docs.Lines);

            if (infos.Length > 0)
            {
                // A fresh dictionary replaces the old one only when rows exist. Duplicate ids keep
                // the last row.
                m_inGameRandomItemTable = new Dictionary<int, InGameRandomItemInfo>();
                foreach (InGameRandomItemCSV kv in infos)
                {
                    m_inGameRandomItemTable[kv.InGameRandomItemId] = new InGameRandomItemInfo(kv);
                }
            }

            if (ElsarixFramework.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.InGameRandomItem.ToString()))
            {
                ElsarixFramework.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.InGameRandomItem.ToString()] = true;
            }

        }, false);
    }

    public void BeforehandTranslate()
    {
    }

    public void SetInCludeData()
    { }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    { }
    #endregion

    private Dictionary<int, List<InGameRandomItemInfo>> SetInGameRandomItemData(InGameRandomItemCSV[] infos)
    {
        List<InGameRandomItemInfo> temp = new List<InGameRandomItemInfo>();
        Dictionary<int, List<InGameRandomItemInfo>> itemDataTable = new Dictionary<int, List<InGameRandomItemInfo>>();

        // 첫번째 데이타 ID 값
        int itemID = infos[0].InGameRandomItemId;

        for (int i = 0; i < infos.Length; i++)
        {
            //해당 몹에 대한 데이타 저장
            InGameRandomItemInfo ItemInfo = new InGameRandomItemInfo(infos[i]);
            temp.Add(ItemInfo);

            //다음 데이타(i+1)의 아이템 ID가 현재 데이타(i)의 아이템 ID와 다르거나 데이타 끝이면 temp를 dictionary에 저장 후 temp 클리어
            if ((infos.Length - 1 == i) || infos[i + 1].InGameRandomItemId != itemID)
            {
                // Key에 해당하는 value가 return 되요! ( key = charId, value = temp )
                itemDataTable[itemID] = temp;

                if (infos.Length > (i + 1))
                {
                    temp = new List<InGameRandomItemInfo>();
                    itemID = infos[i + 1].InGameRandomItemId;
                }
            }
        }
        return itemDataTable;
    }

    public InGameRandomItemInfo GetInGameRandomItem(int id)
    {
        if (!m_inGameRandomItemTable.ContainsKey(id))
        {
            return null;
        }

        return m_inGameRandomItemTable[id];
    }

    public List<InGameRandomItemInfo> GetInGameRandomItemList()
    {
        List<InGameRandomItemInfo> list = new List<InGameRandomItemInfo>();
        // The list is new, but the info objects in it are shared with the table.
        list.AddRange(m_inGameRandomItemTable.Values);

        return list;
    }

    public Dictionary<int, InGameRandomItemInfo> GetDataForUnitTesting()
    {
        // Returns the live dictionary itself, so callers can modify the table.
        return m_inGameRandomItemTable;
    }

    public void ClearData()
    {
        m_inGameRandomItemTable.Clear();
    }
}
