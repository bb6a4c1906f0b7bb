namespace CustomNetwork
{
    /// <summary>
    /// An image notice: uid, image address and link addresses.
    /// </summary>
    public class ImageNotice
    {
        public long u;
        public string img;
        public string link;
        public string link_kor;
    }
}
