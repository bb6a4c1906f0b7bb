/*
 * A packet that carries the player's whole record as public fields, with no logic of its own, so
 * whatever fills it sets each field and readers take them as they are. Several of its arrays match
 * what PlayerData's sync methods take, and those methods turn a null array into an empty list or
 * into no change.
 */
using System;

namespace CustomNetwork
{
    /// <summary>
    /// Reply to CheckLogin, LoginWithObnenix and SelectPlatformAccount: the whole player record.
    /// </summary>
    public class LoginInfo : CommonPacket
    {
        public int userid;
        public int usercode;
        public string nickname;
        public int numchangenickname;
        public int playerexp;
        public int playerlevel;
        public int relay_type;
        public string cc;
        public int ad_btn;
        public int fb_btn;
        public int cr_btn;
        public int seqnum;
        public int randombooster;
        public int rankingreward;
        public string pushid;
        public string iap_payload;
        public AttendanceReward[] attendancerewards;
        public int sec1;
        public int sec3;
        public int sec4;
        public int v_cnt1;
        public int v_cnt2;
        public int v_cnt4;
        public int TreasureExclusiveSlot;
        public int treasureinvennumber;
        public int treasureslotnumber;
        public int ExtendNumberOfTreasureInven;
        public ServerItemInfo[] characterlist;
        public ServerItemInfo[] treasurelist;
        public ConsumableItemInfo[] consumableItemList;
        public MaterialInfo[] materiallist;
        public Buddyinfo[] buddyList;
        public int bmo_characterid;
        public int characterid;
        public string RelayCharacterId;
        public string dailyquestids;
        /// <summary>
        /// PlayerData.SyncToImageNotice takes this type, and a null array there leaves the notice
        /// list empty.
        /// </summary>
        public ImageNotice[] imagenotice;
        /// <summary>
        /// PlayerData.SyncToFreeGacha reads entries of this type by i as the gacha id and t as the
        /// time of the last free draw.
        /// </summary>
        public GachaData[] freegachalist;
        public Questinfo[] normallist;
        public Questinfo[] dailyllist;
        public Questinfo[] weeklyllist;
        public Questinfo[] eventquestlist;
        public DateTime friendgiftrefreshtime;
        public int totalsendcount;
        /// <summary>
        /// PlayerData.SyncToFirstPurchase takes entries of this type, and a null array there
        /// changes nothing.
        /// </summary>
        public MarketOrder[] marketorder;
        public EpisodeBestScoreInfo[] myepisodebestscore;
        public string facebookid;
        public GameEventInfo[] gameEventInfo;
        public QuestEventInfo[] questEventInfo;
    }
}
