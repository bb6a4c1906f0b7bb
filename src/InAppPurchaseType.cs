/// <summary>
/// The market a purchase is sent to the server under: the values of DeviceModel.MarketClientType,
/// with EPP the gift-card payment.
/// </summary>
public enum InAppPurchaseType
{
	GOOGLE = (int)DeviceModel.MarketClientType.GooglePlay,
	EPP = (int)DeviceModel.MarketClientType.CultureLand,
}
