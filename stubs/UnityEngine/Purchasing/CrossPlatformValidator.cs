// Stands in for the Unity engine's purchasing (Unity IAP) receipt check: only a receipt that the store stand-in issued is valid.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message)
		{
		}
	}

	public interface IPurchaseReceipt
	{
		string transactionID { get; }
		string productID { get; }
		DateTime purchaseDate { get; }
	}

	public class GooglePlayReceipt : IPurchaseReceipt
	{
		public string transactionID { get; internal set; }
		public string productID { get; internal set; }
		public DateTime purchaseDate { get; internal set; }
		public string purchaseToken { get; internal set; }
		public int purchaseState { get; internal set; }
	}

	public class AppleInAppPurchaseReceipt : IPurchaseReceipt
	{
		public string transactionID { get; internal set; }
		public string productID { get; internal set; }
		public DateTime purchaseDate { get; internal set; }
		public string originalTransactionIdentifier { get; internal set; }
		public DateTime cancellationDate { get; internal set; }
		public int quantity { get; internal set; }
	}

	/// <summary>
	/// The store keys the game ships: the stand-in store signs with none.
	/// </summary>
	public static class GooglePlayTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	public static class AppleTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	/// <summary>
	/// Checks a receipt: valid only if the store issued it to this app; anything else throws
	/// IAPSecurityException.
	/// </summary>
	public class CrossPlatformValidator
	{
		readonly string m_appId;

		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
			m_appId = appBundleId;
		}

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			if (!UnityPurchasing.Issued(unityIAPReceipt))
				throw new IAPSecurityException("The receipt was not issued by the store");
			Dictionary<string, string> receipt = JsonSerializer.Deserialize<Dictionary<string, string>>(unityIAPReceipt);
			Dictionary<string, string> payload = JsonSerializer.Deserialize<Dictionary<string, string>>(receipt["Payload"]);
			Dictionary<string, string> data = JsonSerializer.Deserialize<Dictionary<string, string>>(payload["json"]);
			if (data["packageName"] != m_appId)
				throw new IAPSecurityException("The receipt is for another app");
			return new IPurchaseReceipt[]
			{
				new GooglePlayReceipt
				{
					transactionID = data["orderId"],
					productID = data["productId"],
					purchaseDate = DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(data["purchaseTime"])).UtcDateTime,
					purchaseToken = data["purchaseToken"],
					purchaseState = int.Parse(data["purchaseState"]),
				},
			};
		}
	}
}
