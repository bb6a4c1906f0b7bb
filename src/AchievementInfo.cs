using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Runtime form of one AchievementCSV row; index becomes Id and id becomes AchievementId.
/// </summary>
public class AchievementInfo
{
    #region INVALID MEMBER

    #endregion

    #region PUBLIC MEMBER

    public int Id;                  // index
    public string AchievementId;    // 업적 ID
    public string Name;             // 업적 이름
    public string Desc;             // 업적 설명
    public string Type;             // 업적 유형
    public float Step;              // 업적 발생 조건 달성량
    public int Reward;              // 업적 보상 수량
    public int GpgsXp;              // gpgs xp 보상
    public string Icon;             // 업적 아이콘 리스트
    public int Unlockcash;
    public int BuildType;           // 건물타입(0: 공용, 1 : 닭집 2:계란집 3:고기집)

    #endregion

    #region PRIVATE MEMBER

    #endregion

    #region SERIALIZE PROPERTY

    #endregion

    #region UNITY_MESSAGE

    #endregion

    #region PUBLIC METHOD

    /// <summary>
    /// Copies fields one to one with no checks; bIsDone is left out, so completion is not tracked
    /// here. A null csvinfo throws NullReferenceException.
    /// </summary>
    public AchievementInfo(AchievementCSV csvinfo)
    {
        this.Id = csvinfo.index;
        this.AchievementId = csvinfo.id;
        this.Name = csvinfo.name;
        this.Desc = csvinfo.desc;
        this.Type = csvinfo.type;
        this.Step = csvinfo.step;
        this.Reward = csvinfo.reward;
        this.GpgsXp = csvinfo.gpgsXp;
        this.Icon = csvinfo.icon;
        this.Unlockcash = csvinfo.unlockcash;
        this.BuildType = csvinfo.buildtype;
    }

    #endregion

    #region PRIVATE METHOD

    #endregion
}
