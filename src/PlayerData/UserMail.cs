/*
 * Turns a server mail record into a UserMail. Null texts become empty strings, the expiry time
 * becomes seconds remaining, and the item id list is paired with the count list to build the
 * gifts.
 */
using System;
using System.Collections.Generic;
using CustomNetwork;

public partial class PlayerData
{
    /// <summary>
    /// A mail and the gifts it holds. ReceiveLimit is the seconds left to collect it.
    /// </summary>
    public class UserMail
    {
        public long UID;
        public int TextId;
        public string Text = string.Empty;
        public string NickName = string.Empty;
        public int ReceiveLimit;
        public List<UserItem> giftList = new List<UserItem>();

        public UserMail(MailInfo info)
        {
            UID = info.u;
            TextId = info.t;
            Text = info.tx ?? string.Empty;
            NickName = info.n ?? string.Empty;
            // An expiry already past gives 0 rather than a negative number. The gap is measured
            // against the device's local clock, and the int cast drops the fraction, so 90.7
            // seconds left becomes 90.
            ReceiveLimit = Math.Max(0, (int)(info.l - DateTime.Now).TotalSeconds);
            int[] itemIds = TangentFramework.Utils.ConvertToIntList(info.i);
            int[] counts = TangentFramework.Utils.ConvertToIntList(info.c);
            for (int i = 0; i < itemIds.Length; i++)
            {
                // Counts are matched to ids by position. An id with no count at its index gets 1,
                // and counts beyond the last id are ignored.
                giftList.Add(new UserItem(itemIds[i], i < counts.Length ? counts[i] : 1));
            }
        }
    }
}
