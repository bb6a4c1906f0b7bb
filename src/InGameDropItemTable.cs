/*
 * Loads monster drop tables and rolls a weighted random drop for a monster. Rows are grouped into
 * a list per MonsterItemId. A drop is picked by walking cumulative Chance sums against a roll in
 * 0..9999. For two specific drop item ids, GetDropItem also scales the drop count by monster level
 * through calcDropValue. LoadData fills the table asynchronously, so every roll needs that
 * callback to have run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ElsarixFramework;
using TangentFramework;



public class InGameDropItemCSV
{
	public int MonsterItemId;
	public int DropItemId;
	public int DropItemMinNumber;
    public int DropItemMaxNumber;
    public int Chance;
    public float Factor1;
}

public class InGameDropItemInfo
{
    public int MonsterItemId;
    public int DropItemId;
    public int DropItemNumber; // 캐릭터 레벨에 따른 보상 계산
    int DropItemMinNumber;     // Level 1 => 3 default
    int DropItemMaxNumber;     // MaxLevel default
    public int Chance;
    public float Factor1;     // 계산식 [ f(level) = A(MaxMinDiff)*Xpow( (level-1)^2 / (MaxLv-1)^2 , Factor1 ) + A(Min) ]

    public InGameDropItemInfo( InGameDropItemCSV csvinfo )
    {
        MonsterItemId = csvinfo.MonsterItemId;
        DropItemId = csvinfo.DropItemId;
        DropItemMinNumber = csvinfo.DropItemMinNumber;
        DropItemMaxNumber = csvinfo.DropItemMaxNumber;
        // Stays 1 until calcDropValue runs, which GetDropItem only does for two specific drop ids.
        DropItemNumber = 1;
        Chance = csvinfo.Chance;
        Factor1 = csvinfo.Factor1;
    }

    public void calcDropValue(int monsterLevel)
    {
        // Level 1 always yields 3 and ignores the table's min and max.
        if (monsterLevel == 1)
        {
            DropItemNumber = 3;
            return;
        }

        int maxMonsterLevel = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxMonsterLevel");
        // Example: min 10, max 100, Factor1 1, MaxMonsterLevel 11 and level 6 give 90 * (25/100)^1
        // + 10 = 32.5. The int cast below truncates that to 32.
        float dropValue = (float)(DropItemMaxNumber - DropItemMinNumber) * Mathf.Pow(Mathf.Pow(monsterLevel - 1, 2) / Mathf.Pow(maxMonsterLevel - 1, 2), Factor1) + DropItemMinNumber;

        DropItemNumber = (int)dropValue;
    }
}

public class InGameDropItemTableMgr : MonoSingleton<InGameDropItemTableMgr>, ILoadData
{
    private Dictionary<int, List<InGameDropItemInfo>> m_inGameDropItemTable;

    #region ElsarixFrameworkFunction
    public override void Init()
    {
    }

    public override void Quit()
    {
    }
    #endregion

    #region ILoadData_Function
    public void LoadData()
    {
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.InGameDropItem, this);
        MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.InGameDropItem.ToString()] = false;

        WWWData.RequestReadFromGoogleDrive(1775114496, delegate (WWWData docs)
        {
            InGameDropItemCSV[] infos = (GameDefine.IsTableEncodedAsJson) ?
                Utils.GetInstance_Docs<InGameDropItemCSV[]>(docs.dataString) :
                Utils.GetInstance_Docs<InGameDropItemCSV[]>(docs.Lines);

            if (infos.Length > 0)
            {
                // Only replaced when rows exist, which also keeps the grouping helper from reading
                // infos[0] of an empty array.
                m_inGameDropItemTable = SetInGameDropItemData(infos);
            }

            if (MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.InGameDropItem.ToString()))
            {
                MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.InGameDropItem.ToString()] = true;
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

    /// <summary>
    /// Groups consecutive rows that share a MonsterItemId into one list, so rows must be sorted by
    /// that id. If the same id appears again after another id, its later run replaces the earlier
    /// list under that key.
    /// </summary>
    private Dictionary<int, List<InGameDropItemInfo>> SetInGameDropItemData(InGameDropItemCSV[] infos)
    {
        List<InGameDropItemInfo> temp = new List<InGameDropItemInfo>();
        Dictionary<int, List<InGameDropItemInfo>> itemDataTable = new Dictionary<int, List<InGameDropItemInfo>>();

        // 첫번째 데이타 ID 값
        int itemID = infos[0].MonsterItemId;

        for (int i = 0; i < infos.Length; i++)
        {
            //해당 몹에 대한 데이타 저장
            InGameDropItemInfo ItemInfo = new InGameDropItemInfo(infos[i]);
            temp.Add(ItemInfo);

            //다음 데이타(i+1)의 아이템 ID가 현재 데이타(i)의 아이템 ID와 다르거나 데이타 끝이면 temp를 dictionary에 저장 후 temp 클리어
            if ((infos.Length - 1 == i) || infos[i + 1].MonsterItemId != itemID)
            {
                // Key에 해당하는 value가 return 되요! ( key = charId, value = temp )
                itemDataTable[itemID] = temp;

                if (infos.Length > (i + 1))
                {
                    temp = new List<InGameDropItemInfo>();
                    itemID = infos[i + 1].MonsterItemId;
                }
            }
        }
        return itemDataTable;
    }

    public InGameDropItemInfo GetDropItem(int itemId, int level = 1)
    {
        InGameDropItemInfo info = null;

        if (m_inGameDropItemTable.ContainsKey(itemId))
        {
            // Example: chances 3000, 5000 and 2000 produce keys 3000, 8000 and 10000. A roll of
            // 4500 picks the second row. If the total is under 10000, a high roll matches nothing
            // and null is returned.
            int chanceTotal = 0;
            Dictionary<int, InGameDropItemInfo> chanceDataDict = new Dictionary<int, InGameDropItemInfo>();
            //모든 Chance 값의 총합을 구하고 얻어진 Chance 값별로 인포를 생성한다.
            //랜덤값은 0~10000, 전체 Chance 값 총합은 int 를 넘지 않는다고 가정

            foreach (var data in m_inGameDropItemTable[itemId])
            {
                chanceTotal += data.Chance;
                // An entry with Chance 0 produces the same running total as the entry before it,
                // so it replaces that entry under the key.
                chanceDataDict[chanceTotal] = data;
            }

            // Integer Random.Range excludes the upper bound, so the roll is 0..9999.
            int randomValue = UnityEngine.Random.Range(0, 10000);

            foreach (int chanceValue in chanceDataDict.Keys)
            {
                if (randomValue < chanceValue)
                {
                    info = chanceDataDict[chanceValue];
                    break;
                }
            }
        }

        // calcDropValue writes into the table's own info object, so the count it sets persists
        // until the next call recomputes it. With the default level 1 the count is 3.
        if (info != null)
        {
            // Gold, Dungeon_Money 인 경우만 적용됨.
            if (info.DropItemId == 200001 || info.DropItemId == 2)
            {
                // info 내 변수 DropItemNumber에 계산된 값 할당
                info.calcDropValue(level);
            }
        }

        return info;
    }

    // For Unit Testing
    public Dictionary<int, List<InGameDropItemInfo>> GetDataForUnitTesting()
    {
        return m_inGameDropItemTable;
    }

    // For Unit Testing
    public void ClearData()
    {
        m_inGameDropItemTable.Clear();
    }

    /// <summary>
    /// Same cumulative roll as GetDropItem, but keyed by DropItemId and without level scaling. A
    /// drop id listed twice keeps only its latest running total. When the roll exceeds every total,
    /// dropid stays 0 and Find gets null unless some row has DropItemId 0.
    /// </summary>
    public InGameDropItemInfo CheckDropItemChance(int itemId)
    {
        List<InGameDropItemInfo> pInGameDropList = GetDropItemList(itemId);
        if (pInGameDropList == null) return null;
        Dictionary<int, int> chanceTable = new Dictionary<int, int>();

        int chancetemp = 0;
        for (int i = 0; i < pInGameDropList.Count; i++)
        {
            chancetemp += pInGameDropList[i].Chance;
            chanceTable[pInGameDropList[i].DropItemId] = chancetemp;
        }

        var Enum = chanceTable.GetEnumerator();

        int ranvalue = UnityEngine.Random.Range(0, 10000);

        int dropid = 0;
        while (Enum.MoveNext())
        {
            if (ranvalue < Enum.Current.Value)
            {
                dropid = Enum.Current.Key;
                break;
            }
        }

        // Returns the first row with the chosen drop id, even if several rows share it.
        InGameDropItemInfo dropitem = pInGameDropList.Find(item => item.DropItemId == dropid);

        return dropitem;
    }

    private List<InGameDropItemInfo> GetDropItemList(int itemId)
    {
        if (m_inGameDropItemTable.ContainsKey(itemId))
            return m_inGameDropItemTable[itemId];

        return null;
    }

    public int GetDropItemIndex(int itemId, int level = 1)
    {
        // Applies the same roll and level scaling as GetDropItem and keeps only the drop item id.
        InGameDropItemInfo info = GetDropItem(itemId, level);
        return info.DropItemId;
    }
}
