// Stands in for the Java class com.dormetecllc.fastlinedormetec.inappbilling.InAppBillingHelper: a store that answers every purchase unpaid unless a test sets Paid.
using System;
using System.Text.Json;
using UnityEngine;

namespace com.dormetecllc.fastlinedormetec.inappbilling
{
	public class InAppBillingHelper
	{
		const string Target = "InAppPurchaseHelper";

		/// <summary>Set only by tests: purchases are then answered paid.</summary>
		public static bool Paid;

		static int _startId;

		public void registerInAppTransactionCallback() { }

		public void canMakePayments() { Runtime.SendNativeMessage(Target, "OnCanMakePaymentsComplete", "true"); }

		/// <summary>Answers (InAppTransactionDataJson) for the product asked for.</summary>
		public void purchaseInAppProductsFromStore(string productId)
		{
			int startId = ++_startId;
			Runtime.SendNativeMessage(Target, "OnInAppTransactionComplete", JsonSerializer.Serialize(new {
				OrderIdentifier = Paid ? "GPA." + Guid.NewGuid().ToString("N") : "",
				ProductIdentifier = productId,
				PurchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(),
				PurchaseState = Paid ? 0 : 1,
				DeveloperPayload = "",
				NotificationIdentifier = Paid ? "notification." + startId : "",
				StartId = startId,
				IsSuccess = Paid
			}));
		}

		public void finishTransaction(int startId, string notificationId) { }
	}
}
