using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the wallet's balance and each store's items; Buy buys one with the wallet into the
/// store's locker.
/// </summary>
public class drStoresGUI : IdrGUI
{
	private drWallet wallet;
	private drStore[] stores;
	private string status = string.Empty;
	private bool buying = false;
	private Vector2 scrollPosition = Vector2.zero;

	public drStoresGUI(drWallet wallet, drStore[] stores)
	{
		this.wallet = wallet;
		this.stores = stores;
	}

	public void OnGUI()
	{
		GUILayout.BeginArea(new Rect(Screen.width * 0.1f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height * 0.8f));
		GUILayout.Label("Balance: " + wallet.balance);
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		foreach (drStore store in stores)
		{
			if (store == null)
				continue;
			drGUIs.ColumnHeading(store.name);
			foreach (drItem item in store.items)
			{
				GUILayout.BeginHorizontal();
				GUILayout.BeginVertical();
				GUILayout.Label(item.name);
				GUILayout.Label(item.description);
				GUILayout.EndVertical();
				GUILayout.Label("Price: " + item.price, GUILayout.Width(100));
				// One purchase at a time, as drStorefront keeps the result of the latest only.
				if (!buying && GUILayout.Button("Buy", GUILayout.Width(80)))
					drClient.client.StartCoroutine(BuyCoroutine(store, item));
				GUILayout.EndHorizontal();
			}
		}
		GUILayout.EndScrollView();
		GUILayout.Label(status);
		if (GUILayout.Button("Close"))
			drGUIs.ResetGUI();
		GUILayout.EndArea();
	}

	private IEnumerator BuyCoroutine(drStore store, drItem item)
	{
		buying = true;
		status = "Buying " + item.name + "...";
		yield return drClient.client.StartCoroutine(drStorefront.Buy(store.id, item.id, wallet.id, store.lockerId, 1));
		status = drStorefront.successfulTransaction ? "Bought " + item.name + "." : "Could not buy " + item.name + ".";
		// The balance is fetched again, as the server debited the wallet.
		yield return drClient.client.StartCoroutine(drWallets.FetchWallet(wallet.id));
		if (drWallets.GetWallet(wallet.id) != null)
			wallet = drWallets.GetWallet(wallet.id);
		buying = false;
	}
}
