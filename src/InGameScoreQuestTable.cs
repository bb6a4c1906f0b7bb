/*
 * Converts a parsed score-quest row into an info object, turning the Type text into a QuestType
 * enum and the usePercent number into a bool.
 */
using UnityEngine;
using System;
using TangentFramework;



public class IngameScoreQuestCSV
{
    public int id;
    public string Name;
    public string Type;
    public int level;
    public int TriggerConditionValue;
    public int usePercent;
    public int scoreValue;
    public int LocalizationId;
}

public class IngameScoreQuestInfo
{
    public int id;
    public string Name;
    public InGameScoreQuestTableMgr.QuestType questType;
    public int level;
    public int TriggerValue;
    public bool usePercent;
    public int scoreValue;
    public int LocalizationId;

    public IngameScoreQuestInfo(IngameScoreQuestCSV csvInfo)
    {
        id = csvInfo.id;
        Name = csvInfo.Name;
        if( Utils.IsEnumParseName( typeof( InGameScoreQuestTableMgr.QuestType ), csvInfo.Type ) ) {
            questType = (InGameScoreQuestTableMgr.QuestType)Enum.Parse( typeof( InGameScoreQuestTableMgr.QuestType ), csvInfo.Type );
        }
        else {
            questType = InGameScoreQuestTableMgr.QuestType.None;
        }
        level = csvInfo.level;
        TriggerValue = csvInfo.TriggerConditionValue;
        // Any nonzero value, not just 1, counts as true.
        usePercent = csvInfo.usePercent == 0 ? false : true;
        scoreValue = csvInfo.scoreValue;
        LocalizationId = csvInfo.LocalizationId;
    }

}
