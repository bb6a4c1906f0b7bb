namespace CustomNetwork
{
    /// <summary>
    /// An owned material: item id and count.
    /// </summary>
    public class MaterialInfo
    {
        public int i;
        public int n;
    }
}
