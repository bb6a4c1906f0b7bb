using UnityEngine;

/// <summary>
/// One achievement row as read from the table; AchievementInfo copies every field except bIsDone.
/// </summary>
public class AchievementCSV
{
    #region INVALID MEMBER

    #endregion

    #region PUBLIC MEMBER

    public int index;               // 인덱스
    public string id;               // 업적 ID
    public string name;             // 업적 이름
    public string desc;             // 업적 설명
    public string type;             // 업적 유형
    public float step;              // 업적 발생 조건 달성량
    public int reward;              // 업적 보상 수량
    public int gpgsXp;              // gpgs xp 보상
    public string icon;             // 업적 아이콘 리스트
    public bool bIsDone;            // 완료 여부
    /// <summary>
    /// Unlock price, copied unchanged into AchievementInfo.Unlockcash.
    /// </summary>
    public int unlockcash;
    public int buildtype;           // 건물타입(0: 공용, 1 : 닭집 2: 계란집 3: 정육점)

    #endregion

    #region PRIVATE MEMBER

    #endregion

    #region SERIALIZE PROPERTY

    #endregion
}
