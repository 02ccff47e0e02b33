#if UNITY_IPHONE
#endif
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Purchasing;
using DataBase;

namespace IAP
{
	public class InAppManager : MonoBehaviour, IStoreListener
	{
		public static InAppManager instance;
		public GameObject holder;
		public GameObject Loading;
		public GameObject adsRemoveHolder;
		public GameObject Pack_1_holder;
		public GameObject Pack_2_holder;
		public GameObject Pack_3_holder;
		public GameObject Pack_f_holder;
		public GameObject errorHolder;

		public Text errorText;

		// Unity IAP objects
		private IStoreController m_StoreController;
		private IExtensionProvider m_StoreExtensionProvider;

		// Store-specific product identifiers. Each is mapped to a general identifier in InitializePurchasing.
		public const string RemoveAds = "hr_remove_ad";	//Remove Ads
		public const string HeartPack_level_1 = "hr_hearts_pack_level_1" ;
		public const string HeartPack_level_2 = "hr_hearts_pack_level_2" ;
		public const string HeartPack_level_3 = "hr_hearts_pack_level_3" ;
		public const string HeartPack_Full = "hr_full_pack" ;

		private bool loaidngStatus = false;

		void Start()
		{
			loaidngStatus = false;
			StartCoroutine(LoadingItems());
			InitializePurchasing();
			UpdateShopList ();
		}

		void UpdateShopList()
		{
			LoadDataBase.initilize ();
			if (LoadDataBase.Ads)
			{
				adsRemoveHolder.SetActive (false);
			}
			if (LoadDataBase.GetHeartsLevel () == 3)
			{
				Pack_1_holder.SetActive (true);
				Pack_2_holder.SetActive (false);
				Pack_3_holder.SetActive (false);
			}
			if (LoadDataBase.GetHeartsLevel () == 5)
			{
				Pack_1_holder.SetActive (false);
				Pack_2_holder.SetActive (true);
				Pack_3_holder.SetActive (false);
			}
			if (LoadDataBase.GetHeartsLevel () == 10)
			{
				Pack_1_holder.SetActive (false);
				Pack_2_holder.SetActive (false);
				Pack_3_holder.SetActive (true);
			}
			if (LoadDataBase.GetHeartsLevel () == 15)
			{
				Pack_1_holder.SetActive (false);
				Pack_2_holder.SetActive (false);
				Pack_3_holder.SetActive (false);
				Pack_f_holder.SetActive (false);
			}
		}

		public void InitializePurchasing()
		{
      
			// If we have already connected to Purchasing ...
			if (IsInitialized())
			{
				// ... we are done.
				return;
			}
			Loading.SetActive(false);
			// Create a builder, first passing in a suite of Unity provided stores.
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			// Add a product to sell / restore by way of its identifier, associating the general identifier
			// with its store-specific identifiers.
			builder.AddProduct("noAds", ProductType.NonConsumable, new IDs { { RemoveAds , MacAppStore.Name }, { RemoveAds, GooglePlay.Name }, });
			builder.AddProduct("pack_1", ProductType.NonConsumable, new IDs { { HeartPack_level_1 , MacAppStore.Name }, { HeartPack_level_1, GooglePlay.Name }, });
			builder.AddProduct("pack_2", ProductType.NonConsumable, new IDs { { HeartPack_level_2 , MacAppStore.Name }, { HeartPack_level_2, GooglePlay.Name }, });
			builder.AddProduct("pack_3", ProductType.NonConsumable, new IDs { { HeartPack_level_3 , MacAppStore.Name }, { HeartPack_level_3, GooglePlay.Name }, });
			builder.AddProduct("pack_f", ProductType.NonConsumable, new IDs { { HeartPack_Full , MacAppStore.Name }, { HeartPack_Full, GooglePlay.Name }, });
			// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
			// and this class's instance. Expect a response either in OnInitialized or OnInitializeFailed.
			UnityPurchasing.Initialize(this, builder);
		}


		private bool IsInitialized()
		{
			// Only say we are initialized if both the Purchasing references are set.
			loaidngStatus = m_StoreController != null && m_StoreExtensionProvider != null;
			return loaidngStatus;
		}


		public void BuyProductID(string productId)
		{
			// If Purchasing has been initialized ...
			try
			{
				if (IsInitialized())
				{
					// ... look up the Product reference with the general product identifier and the Purchasing 
					// system's products collection.
					Product product = m_StoreController.products.WithID(productId);

					// If the look up found a product for this device's store and that product is ready to be sold ... 
					if (product != null && product.availableToPurchase)
					{
						Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
						// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
						// asynchronously.
						m_StoreController.InitiatePurchase(product);
					}
					// Otherwise ...
					else
					{
						// ... report the product look-up failure situation  
						Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
					}
				}
				// Otherwise ...
				else
				{
					// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
					// retrying initiailization.
					Debug.Log("BuyProductID FAIL. Not initialized.");
					errorHolder.SetActive (true);
					errorText.text = "BuyProductID FAIL. Not initialized.";
				}
			}
			catch (Exception e)
			{
				Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
				errorHolder.SetActive (true);
				errorText.text = "BuyProductID: FAIL. Exception during purchase. " + e;
			}
		}
	

		// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
		// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
		public void RestorePurchases()
		{
			// If Purchasing has not yet been set up ...
			if (!IsInitialized())
			{
				// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
				Debug.Log("RestorePurchases FAIL. Not initialized.");
				return;
			}

			// If we are running on an Apple device ... 
      
			if ((Application.platform == RuntimePlatform.IPhonePlayer) || 
			    (Application.platform == RuntimePlatform.OSXPlayer))
			{
				// ... begin restoring purchases
				Debug.Log("RestorePurchases started ...");

				// Fetch the Apple store-specific subsystem.
				var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
				// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
				// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
				apple.RestoreTransactions((result) => {
					// The first phase of restoration. If no more responses are received on ProcessPurchase then 
					// no purchases are available to be restored.
					Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				});
			}
			// Otherwise ...
			else
			{
				// We are not running on an Apple device. No work is necessary to restore purchases.
				Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}

		// Called when Unity IAP is ready to make purchases.
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			Debug.Log("OnInitialized: Completed!");

			// Set the main Unity IAP objects.
			m_StoreController = controller;
			m_StoreExtensionProvider = extensions;
		}
    
    
		// Called when Unity IAP encounters an unrecoverable initialization error.
		//
		// Note that this will not be called if internet is unavailable; Unity IAP will attempt initialization until it becomes
		// available.
		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
			errorHolder.SetActive (true);
			errorText.text = "OnInitializeFailed InitializationFailureReason:" + error;
		}
    
		// Called when a purchase completes.
		//
		// May be called at any time after OnInitialized().
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			if (String.Equals (args.purchasedProduct.definition.id, "noAds", StringComparison.Ordinal))
			{
				LoadDataBase.initilize ();
				LoadDataBase.Ads = true;
				LoadDataBase.Save ();
				UpdateShopList ();
			}
			else if (String.Equals (args.purchasedProduct.definition.id, "pack_1", StringComparison.Ordinal))
			{
				LoadDataBase.UpgradeHeartsPack ();
				UpdateShopList ();
			}
			else if (String.Equals (args.purchasedProduct.definition.id, "pack_2", StringComparison.Ordinal))
			{
				LoadDataBase.UpgradeHeartsPack ();
				UpdateShopList ();
			}
			else if (String.Equals (args.purchasedProduct.definition.id, "pack_3", StringComparison.Ordinal))
			{
				LoadDataBase.UpgradeHeartsPack ();
				UpdateShopList ();
			}
			else if (String.Equals (args.purchasedProduct.definition.id, "pack_f", StringComparison.Ordinal))
			{
				LoadDataBase.FullUpgradeHeartsPack ();
				UpdateShopList ();
			}
			// Return a flag indicating whether this product has completely been received, or if the application needs 
			// to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, and when 
			// that save is delayed.
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
			// this reason with the user to guide their troubleshooting actions.
			Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
			errorHolder.SetActive (true);
			errorText.text = "OnPurchaseFailed";
		}
    
		public void OpenShop()
		{
			holder.SetActive (true);
		}
	
		IEnumerator LoadingItems()
		{
			Loading.SetActive(true);
			yield return loaidngStatus;
			Loading.SetActive(false);
		}
		

	}
}
