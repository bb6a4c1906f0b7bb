namespace CustomNetwork
{
    /// <summary>
    /// Reply to BuyMaterial: the materials and consumables.
    /// </summary>
    public class BuyMaterialInfo : CommonPacket
    {
        public MaterialInfo[] materiallist;
        public ConsumableItemInfo[] consumableitemlist;
    }
}
