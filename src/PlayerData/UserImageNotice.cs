using CustomNetwork;

public partial class PlayerData
{
    /// <summary>
    /// An image notice shown in the lobby, with the page it links to.
    /// </summary>
    public class UserImageNotice
    {
        public long UID;
        public string ImageURL = string.Empty;
        public string LinkURL = string.Empty;
        public string LinkURL_kor = string.Empty;

        public UserImageNotice(ImageNotice info)
        {
            UID = info.u;
            ImageURL = info.img ?? string.Empty;
            LinkURL = info.link ?? string.Empty;
            LinkURL_kor = info.link_kor ?? string.Empty;
        }
    }
}
