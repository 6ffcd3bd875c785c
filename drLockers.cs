/*
 * Adds, removes, transfers and fetches locker items through server calls, caching fetched lockers
 * in a static list. The three calls that change items first wait for drTokens.Generate and then
 * consume the token with GetToken, so each request carries a fresh single-use token. Only
 * FetchLocker writes the cache, so after an add, remove or transfer the cached locker stays as it
 * was until FetchLocker runs again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class drLockers
{
	private static List<drLocker> lockers = new List<drLocker>();

    //---------------------
	// Public Get Properties - NONE
	//---------------------
	
	public static IEnumerator AddItem(int itemId, int lockerId, int quantity)
	{
		yield return drTokens.Generate();
		
		drWWW www = new drWWW(drAPI.Call["AddItem"]);
		www.Add("_token", drTokens.GetToken());
		www.Add("itemId", itemId);
		www.Add("lockerId", lockerId);
		www.Add("quantity", quantity);
		yield return www.Fetch();
		
		if (www.isSuccess)
		{
			// A nonzero result is the slot the item landed in; zero means the add failed.
			if (System.Convert.ToInt32(www.result) != 0)
				drConsole.Log("Item added to slot: " + System.Convert.ToInt32(www.result));
			else
				drConsole.Log("Failed to add item.");
		}
	}

	public static IEnumerator RemoveItem(int slotId, int lockerId, int quantity)
	{
		yield return drTokens.Generate();
		
		drWWW www = new drWWW(drAPI.Call["RemoveItem"]);
		www.Add("_token", drTokens.GetToken());
		www.Add("lockerId", lockerId);
		www.Add("quantity", quantity);
		www.Add("slotId", slotId);
		yield return www.Fetch();
		
		if (www.isSuccess)
		{			
			if (System.Convert.ToInt32(www.result) != 0)
				drConsole.Log("Item removed from locker.");
			else
				drConsole.Log("Failed to remove item.");
		}
	}

	public static IEnumerator FetchLocker(int lockerId)
	{
		drWWW www = new drWWW(drAPI.Call["FetchLocker"]);
		www.Add("lockerId", lockerId);
		yield return www.Fetch();
		
		if (www.isSuccess)
		{
			// An already cached locker gets its items replaced and the coroutine ends, so no
			// second entry is added for the same id.
			foreach(drLocker locker in lockers)
			{
				if (locker.id == lockerId)
				{
					locker.ReplaceItems(www.arrayList);
					yield break;
				}
			}
			drLocker newLocker = new drLocker(lockerId, www.arrayList);
			lockers.Add(newLocker);
		}
	}

	public static drLocker GetLocker(int lockerId)
	{
		foreach (drLocker locker in lockers)
		{
			if (locker.id == lockerId)
				return locker;
		}
		return null;
	}
	
	/// <summary>
	/// Uncached ids give null at the same index.
	/// </summary>
	public static drLocker[] GetLockers(params int[] lockerIds)
	{
		drLocker[] listLockers = new drLocker[lockerIds.Length];

		for(int i = 0; i < lockerIds.Length; i++)
		{
			listLockers[i] = GetLocker(lockerIds[i]);
		}
		return listLockers;
	}
	
	public static IEnumerator TransferItem(int lockerId, int quantity, int slotId, int toLockerId, int? toUserId)
	{
		yield return drTokens.Generate();
		drWWW www = new drWWW(drAPI.Call["TransferItem"]);
		www.Add("_token", drTokens.GetToken());
		www.Add("lockerId", lockerId);
		www.Add("quantity", quantity);
		www.Add("slotId", slotId);
		www.Add("toLockerId", toLockerId);
		// The target user is sent only when given; otherwise the request names just the
		// destination locker.
		if (toUserId.HasValue)
			www.Add("toUserId", System.Convert.ToInt32(toUserId));
		yield return www.Fetch();
		if (www.isSuccess)
		{			
			if (System.Convert.ToInt32(www.result) != 0)
				drConsole.Log("Item transfered to slot: " + System.Convert.ToInt32(www.result));
			else
				drConsole.Log("Failed to transfer item.");
		}
	}
}
