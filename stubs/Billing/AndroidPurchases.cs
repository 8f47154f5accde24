// Stand-in for the billing plug-in (no store can be had here): every purchase answers unpaid, with
// failed_purchase to the GameState object. Only a test's own call to SetPaidForTest makes it answer paid.
using UnityEngine;

public class PurchaseInfo
{
	public string productId;
}

public static class AndroidPurchases
{
	static bool m_paid;

	public static void SetPaidForTest(bool paid) { m_paid = paid; }

	public static void PurchaseItem(string productId)
	{
		GameObject state = GameObject.FindWithTag("GameState");
		if (state == null) return;
		if (m_paid)
			state.SendMessage("success_purchase", new PurchaseInfo { productId = productId }, SendMessageOptions.DontRequireReceiver);
		else
			state.SendMessage("failed_purchase", "unpaid", SendMessageOptions.DontRequireReceiver);
	}
}
