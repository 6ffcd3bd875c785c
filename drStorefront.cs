/*
 * Runs purchases and store fetches against the server and keeps fetched stores in a static list.
 * Buy and FetchStore both wait for a fresh token and consume it in their request.
 * successfulTransaction is shared state: it is cleared at the start of each Buy or FetchStore and
 * set only by a Buy whose result is 1, so callers read it after the Buy coroutine finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class drStorefront
{
	private static List<drStore> stores = new List<drStore>();
	
	public static bool	successfulTransaction = false;

	//---------------------
	// Public Get Properties - NONE
	//---------------------
	
	public static IEnumerator Buy(int storeId, int itemId, int walletId, int lockerId, int quantity)
	{
		yield return drTokens.Generate();

		// Cleared after the token wait, so it stays false while the request runs, and a failed
		// request leaves it false.
		successfulTransaction = false;
		drWWW www = new drWWW(drAPI.Call["Buy"]);
		www.Add("_token", drTokens.GetToken());
		www.Add("itemId", itemId);
		www.Add("lockerId", lockerId);
		www.Add("quantity", quantity);
		www.Add("storeId", storeId);
		www.Add("walletId", walletId);
		yield return www.Fetch();

		if (www.isSuccess)
		{
			if (System.Convert.ToInt32(www.result) == 1)
			{
				drConsole.Log("Item successfully bought.");
				successfulTransaction = true;
			}
			else
			{
				drConsole.Log("Failed to buy item.");
			}
		}
	}

	public static IEnumerator FetchStore(int storeId)
	{
		yield return drTokens.Generate();
		
		successfulTransaction = false;
		drWWW www = new drWWW(drAPI.Call["FetchStore"]);
		www.Add("_token", drTokens.GetToken());
		www.Add("storeId", storeId);
		yield return www.Fetch();

		if (www.isSuccess)
		{
			drStore store = new drStore(www.hashtable);
            stores.Add(store);
			drConsole.Log("Fetched contents of store " + storeId);
		}
	}

	public static drStore GetStore(int storeId)
	{
		foreach (drStore store in stores)
		{
			if (store.id == storeId)
				return store;
		}
		return null;
	}

	/// <summary>
	/// Missing stores are null at the matching index.
	/// </summary>
	public static drStore[] GetStores(params int[] storeIds)
	{
		drStore[] listStores = new drStore[storeIds.Length];

		for(int i = 0; i < storeIds.Length; i++)
		{
			listStores[i] = GetStore(storeIds[i]);
		}
		return listStores;
	}

	public static void ShowRMT()
    {
        Application.ExternalCall("jsAPI_ShowRMT");
    }

    public static void HideRMT()
    {
        Application.ExternalCall("jsAPI_HideRMT");
    }
}
