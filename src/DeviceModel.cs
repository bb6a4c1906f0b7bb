/// <summary>
/// The store the device buys through; the purchase table keeps a product id per store.
/// </summary>
public class DeviceModel
{
	public enum MarketClientType
	{
		AppStore = 1,
		GooglePlay = 2,
		CultureLand = 3,
	}
}
