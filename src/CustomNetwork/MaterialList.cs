namespace CustomNetwork
{
    /// <summary>
    /// The owned materials.
    /// </summary>
    public class MaterialList : CommonPacket
    {
        public MaterialInfo[] materiallist;
    }
}
