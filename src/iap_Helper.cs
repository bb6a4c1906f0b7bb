using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System;
using System.Linq;
using System.Collections.Generic;
using ElsarixFramework;
using TangentFramework;
using CustomNetwork;

public class IAP_Helper : MonoBehaviour, IStoreListener
{
	private const string STR_KOREA_CURRENCY_CODE = "KRW";
	
    public bool initialized = false;

    private IStoreController m_Controller;
    private IAppleExtensions m_AppleExtensions;
	private CrossPlatformValidator validator;

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();

        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

        List<InAppPurchaseInfo> productItemList = MonoSingleton<InAppPurchaseTableMgr>.instance.GetAllInAppPurchaseList();

        foreach (var product in m_Controller.products.all)
        {
            if (product.availableToPurchase)
            {
				InAppPurchaseInfo tableItemInfo =  productItemList.Find( x => x.Id.ToString().Equals(product.definition.id));
				if (product.metadata.isoCurrencyCode == STR_KOREA_CURRENCY_CODE) {
					tableItemInfo.PriceKr = int.Parse (product.metadata.localizedPrice.ToString ());
					tableItemInfo.PriceKr += (int)(tableItemInfo.PriceKr * 0.1f);	//가격 10% 할인 문제로 추가
					tableItemInfo.currencyCode = product.metadata.isoCurrencyCode;
				} else {
					tableItemInfo.PriceUs = float.Parse (product.metadata.localizedPrice.ToString ());
				}
                 
                 tableItemInfo.priceString = product.metadata.localizedPriceString;
                 Debug.Log("metadata.localizedPriceString: " + product.metadata.localizedPriceString);

                 MonoSingleton<InAppPurchaseTableMgr>.instance.SetInAppPurchaseList(tableItemInfo.Id, tableItemInfo);


            }
        }

	    CLog.Log("success init");
		initialized = true;
    }


	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
	{
		CLog.Log ("Purchase OK: " + e.purchasedProduct.definition.id);
		CLog.Log ("Receipt: " + e.purchasedProduct.receipt);
		CLog.Log ("localizedPrice: " + e.purchasedProduct.metadata.localizedPrice);
		CLog.Log ("transactionID: " + e.purchasedProduct.transactionID);


		if(e.purchasedProduct.receipt != null )	//해당 영수증이 있을 때
		{
			InAppPurchaseTableMgr.IAPReceipt receipt = JsonUtility.FromJson<InAppPurchaseTableMgr.IAPReceipt> (e.purchasedProduct.receipt);
			InAppPurchaseTableMgr.IAPReceiptJsonData ReceiptJsonData = new InAppPurchaseTableMgr.IAPReceiptJsonData ();
			InAppPurchaseTableMgr.IAPPayLoad payLoad = new InAppPurchaseTableMgr.IAPPayLoad();

			string TransactionID = receipt.TransactionID;
			string signature = string.Empty;
			string json = string.Empty;
			
			ReceiptJsonData = JsonUtility.FromJson<InAppPurchaseTableMgr.IAPReceiptJsonData> (receipt.Payload);
			CLog.Log ("IAP_Helper::ProcessPurchase() / json : " + ReceiptJsonData.json);
			payLoad = JsonUtility.FromJson<InAppPurchaseTableMgr.IAPPayLoad> (ReceiptJsonData.json);
			signature = ReceiptJsonData.signature;
			json = ReceiptJsonData.json;


			if(payLoad != null)
			{
				CLog.Log ("payload : " + payLoad.developerPayload);
				CLog.Log ("oderid : " + payLoad.orderId);
				CLog.Log ("packagename : " + payLoad.packageName);
				CLog.Log ("purchasestate : " + payLoad.purchaseState);
				CLog.Log ("signature : " + ReceiptJsonData.signature);
				CLog.Log ("productid : " + payLoad.productId);
				CLog.Log ("purchasetime : " + payLoad.purchaseTime);
				CLog.Log ("token : " + payLoad.purchaseToken);
			}

			int passBuy = 0;
			
			if(string.IsNullOrEmpty(payLoad.orderId))
			{
				passBuy = 1;//결재창 우회
				payLoad.orderId = "test" + DateTime.Now.Ticks + UnityEngine.Random.Range(1, 10000);
				SendBuyPurchaseItem(payLoad, TransactionID, signature, json, e.purchasedProduct.transactionID, passBuy);
			}
		   else
		   {
				try
				{
					IPurchaseReceipt[] _receipt = validator.Validate(e.purchasedProduct.receipt);
					
					CLog.Log ("Receipt is valid. Contents:");
					foreach(IPurchaseReceipt productReceipt in _receipt) 
					{
						CLog.Log(productReceipt.productID);
						CLog.Log(productReceipt.purchaseDate);
						CLog.Log(productReceipt.transactionID);
						
						GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
						if(null != google) 
						{
							CLog.Log(google.purchaseState);
							CLog.Log(google.purchaseToken);
						}
						
						AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt; 
						if(null != apple) 
						{
							CLog.Log(apple.originalTransactionIdentifier);                        
							CLog.Log(apple.cancellationDate);
							CLog.Log(apple.quantity);
						}
					}
					
					SendBuyPurchaseItem(payLoad, TransactionID, signature, json, e.purchasedProduct.transactionID, passBuy);
				}
				catch (IAPSecurityException) 
				{
					CLog.Log("Invalid receipt, not unlocking content");
				}
		   }
		}

        return PurchaseProcessingResult.Complete;
  }

    public void SendBuyPurchaseItem(InAppPurchaseTableMgr.IAPPayLoad payload, string transactionID, string signature, string receiptdata, string productTransactionId, int passBuy)
    {
		int market = 3;

		#if UNITY_ANDROID
		market = (int)InAppPurchaseType.GOOGLE;
    	#else
		market = (int)InAppPurchaseType.EPP;
		#endif
		
		MonoSingleton<PlayerDataMgr>.instance.BuyPurchaseItem(payload, transactionID, signature, receiptdata, market, passBuy, (TangentFramework.HttpNetwork.Packet p, bool success) => {
            if (success) // 게임기록 저장 성공
			{
				CLog.Log("Purchase Success");
				CustomNetwork.IAPInfo iapInfo = p as CustomNetwork.IAPInfo;
				
				int[] Items = TangentFramework.Utils.ConvertToIntList(iapInfo.getitems.i);
				int[] ItemCounts = TangentFramework.Utils.ConvertToIntList(iapInfo.getitems.c);

				StageShop.TabState tabType = StageShop.TabState.Diamond;


				for (int i = 0; i < Items.Length; i++) 
				{
					MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior( QuestTableMgr.PostconditionType.BuyCount_SpecificItem, ItemCounts[i], Items[i], String.Empty, true );

					if (Items [i] == 15) {
						tabType = StageShop.TabState.Heart;
					} else {
						tabType = StageShop.TabState.Diamond;
					}
				}


				if (StageShop.m_UserInfoRefresh != null) 
				{
					StageShop.m_UserInfoRefresh (true, tabType);
				}





				MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, ElsarixFramework.StageMgr.LoadingIndicatorLayer.UI);
				InAppPurchaseInfo info = MonoSingleton<InAppPurchaseTableMgr>.instance.GetInAppPurchaseInfobyProductId(payload.productId, market);
                if(info != null)
                {
                    QuestInfo questListInfo = MonoSingleton<QuestTableMgr>.instance.GetQuestListByType(QuestTableMgr.Quest_Type.EventBM).Find(item => item.Postcondition.Id == info.Id);
                    if(questListInfo != null)
                    	MonoSingleton<UserBehaviorMgr>.instance.ImmediatelyCompleteUserBehavior(questListInfo.Id, (bool result2) => { });
				}

				if(StageBM.m_SuccessPucharse_Handler != null)
					StageBM.m_SuccessPucharse_Handler(info.Id);
				
				if(StageMembership.m_SuccessPucharse_Handler != null)
					StageMembership.m_SuccessPucharse_Handler();
				
				if(StageBeginnerPackagePopup.m_SuccessPucharse_Handler != null)
					StageBeginnerPackagePopup.m_SuccessPucharse_Handler();

				GAHelper.GABusinessEvent(productTransactionId, payload.productId, info.currencyCode, (info.currencyCode == STR_KOREA_CURRENCY_CODE ? info.PriceKr : info.PriceUs));
			}
			else
			{
				
				MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, ElsarixFramework.StageMgr.LoadingIndicatorLayer.UI);
			}
        });
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
		CLog.Log("Purchase failed Reason : " + r);
		CLog.Log("Purchase failed:: " + item.definition.id);
		CLog.Log("Receipt failed:: " + item.receipt);
		CLog.Log("localizedPrice failed:: " + item.metadata.localizedPrice);
		CLog.Log("transactionID failed:: " + item.transactionID);

		if (r != PurchaseFailureReason.UserCancelled) {
			ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.OpenPopup (
				"StageBasicPopup", 
				ElsarixFramework.UTIL.Hash (
					"Type", "OneBtn",
					"Text", LocalizationMgr.GetMessage (-303)),
				(string str) => {
					return;
				}, false);
		}

		MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, ElsarixFramework.StageMgr.LoadingIndicatorLayer.UI);
    }


	public void OnInitializeFailed (InitializationFailureReason error)
	{
		CLog.Log ("Billing failed to initialize!");
		switch (error)
		{
		case InitializationFailureReason.AppNotKnown:
			CLog.LogError("Is your App correctly uploaded on the relevant publisher console?");
			break;
		case InitializationFailureReason.PurchasingUnavailable:
			CLog.Log("Billing disabled!");
			break;
		case InitializationFailureReason.NoProductsAvailable:
			CLog.Log("No products available for purchase!");
			break;
		}
	}


    //보류중
    private void OnDeferred(Product item)
    {
		CLog.Log ("Purchase deferred: " + item.definition.id);
    }


    #region ButtonMethod
	public void StartIAPHelper()
	{
		CLog.Log("StartIAPHelper");
		StandardPurchasingModule m_StandardPurchasingModule = StandardPurchasingModule.Instance();
		m_StandardPurchasingModule.useFakeStoreUIMode = FakeStoreUIMode.DeveloperUser;
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(m_StandardPurchasingModule); // 구매 방식 설정. (스토어 결제방식) 

		List<InAppPurchaseInfo> productItemList = MonoSingleton<InAppPurchaseTableMgr>.instance.GetAllInAppPurchaseList();
		CLog.Log("ProductItemCount : " + productItemList.Count);

		string productId = string.Empty;
		foreach (InAppPurchaseInfo iapTableData in productItemList)
        {
			CLog.Log("Add ProcductItem Id : " + iapTableData.Id);
			if(productId.Equals(iapTableData.AOSProductId))
				continue;
			

			builder.AddProduct(iapTableData.Id.ToString(), ProductType.Consumable, new IDs() {
			    {iapTableData.AOSProductId, GooglePlay.Name},
			    {iapTableData.IOSProductId, AppleAppStore.Name}
            });

			productId = iapTableData.AOSProductId;
		}
        
		validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier); // 영수증 유효성검사 도구
		UnityPurchasing.Initialize(this, builder);
	}

	public void PurchaseProduct(string productId)
	{
		m_Controller.InitiatePurchase(productId, MonoSingleton<PlayerData>.instance.m_IAP_PayLoad);
	}

	private bool IsInitialized() {
		return m_Controller != null;
	}

    public void RestoreTransaction() {
        if (m_AppleExtensions != null && IsInitialized()) {
            m_AppleExtensions.RestoreTransactions(OnTransactionsRestored);
        }
    }

    private void OnTransactionsRestored(bool success) {
        if(success)
        {
            MonoSingleton<StageMgr>.instance.OpenPopup(
                "StageBasicPopup",
                UTIL.Hash(
                    "Type", "OneBtn",
                    "Text", LocalizationMgr.GetMessage(70027)),
                (string str) => {
                }, false);
        }
        else
        {
            Debug.Log("Transactions restoration failed");
        }
    }

    #endregion
}
