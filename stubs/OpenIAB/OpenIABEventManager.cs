// Stand-in for OpenIAB: the billing events; they fire on the next frame of the loop, from this object's Update (one is made, kept across levels, when the scene has none).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public class OpenIABEventManager : MonoBehaviour
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		static OpenIABEventManager instance;
		static readonly List<Action> pending = new List<Action>();

		static void ResetStandIn()
		{
			billingSupportedEvent = null;
			billingNotSupportedEvent = null;
			queryInventorySucceededEvent = null;
			queryInventoryFailedEvent = null;
			purchaseSucceededEvent = null;
			purchaseFailedEvent = null;
			consumePurchaseSucceededEvent = null;
			consumePurchaseFailedEvent = null;
			instance = null;
			pending.Clear();
		}

		void Awake()
		{
			if (instance == null)
			{
				instance = this;
			}
		}

		/// <summary>
		/// OpenIAB raises these events from the store's native callbacks; here each is queued and
		/// sent on the manager's next Update.
		/// </summary>
		static void Post(Action send)
		{
			if (instance == null)
			{
				GameObject go = new GameObject("OpenIABEventManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<OpenIABEventManager>();
			}
			pending.Add(send);
		}

		// A handler that throws is logged, as Unity logs an exception in a message handler, and the
		// other events still go out.
		void Update()
		{
			if (this != instance || pending.Count == 0)
			{
				return;
			}
			List<Action> now = new List<Action>(pending);
			pending.Clear();
			foreach (Action send in now)
			{
				try
				{
					send();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		internal static void BillingSupported()
		{
			Post(() => { if (billingSupportedEvent != null) billingSupportedEvent(); });
		}

		internal static void QueryInventorySucceeded(Inventory inventory)
		{
			Post(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory); });
		}

		internal static void QueryInventoryFailed(string error)
		{
			Post(() => { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); });
		}

		internal static void PurchaseSucceeded(Purchase purchase)
		{
			Post(() => { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); });
		}

		internal static void PurchaseFailed(int errorCode, string errorMessage)
		{
			Post(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(errorCode, errorMessage); });
		}

		internal static void ConsumeSucceeded(Purchase purchase)
		{
			Post(() => { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); });
		}

		internal static void ConsumeFailed(string error)
		{
			Post(() => { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); });
		}
	}
}
