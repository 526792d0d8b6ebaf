// Stand-in for the Become in-app billing plug-in (BecomeInappManager): a plain stand-in that answers unpaid.
// A purchase request is recorded and never raises PurchaseSucceedEvent; only a test's own call may.
using System;
using System.Collections.Generic;
using UnityEngine;

public class BecomeInappManager : SA_Singleton<BecomeInappManager>
{
	public class Product
	{
		public string product_id;
		public int product_give_cash;
	}

	/// <summary>Raised when the store reports a purchase paid; the stand-in's store never does.</summary>
	public static event Action<Product> PurchaseSucceedEvent;

	/// <summary>True once Init ran; the product ids the game asked to buy, in order.</summary>
	public static bool Inited;
	public static List<string> Requests = new List<string>();

	public void Init()
	{
		Inited = true;
	}

	/// <summary>Records the request; no purchase is made or reported.</summary>
	public void InappPurchase(string productId)
	{
		Requests.Add(productId);
		Debug.Log("BecomeInappManager.InappPurchase " + productId + " (stand-in: not paid)");
	}

	/// <summary>For tests: reports a purchase paid, as the store would.</summary>
	public static void RaisePurchaseSucceeded(Product p)
	{
		if (PurchaseSucceedEvent != null) PurchaseSucceedEvent(p);
	}

	public static void Reset()
	{
		PurchaseSucceedEvent = null;
		Inited = false;
		Requests.Clear();
	}
}
