using CustomNetwork;

public partial class PlayerData
{
    public enum QuestType
    {
        Daily,
        Weekly,
        Guide
    }

    /// <summary>
    /// The player's progress on one quest: Value counts toward the quest's target, and
    /// IsTakeReward is 1 once the reward was claimed.
    /// </summary>
    public class UserQuest
    {
        public int QuestId;
        public int Value;
        public int IsTakeReward;

        public UserQuest(Questinfo info)
        {
            QuestId = info.q;
            Value = info.v;
            IsTakeReward = info.r;
        }
    }
}
