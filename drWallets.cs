/*
 * Reads wallet balances from the server and caches drWallet objects in a static list. FetchWallet
 * updates the balance of a cached wallet or adds a new one. Debit, Credit and Transfer look the
 * wallet up, fetch it first when it is missing, and then wait on the wallet's own operation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class drWallets
{
	private static List<drWallet> wallets = new List<drWallet>();

	//---------------------
	// Public Get Properties - NONE
	//---------------------
	
	public static IEnumerator FetchWallet(int walletId)
	{
		drWWW www = new drWWW(drAPI.Call["FetchBalance"]);
		www.Add("walletId", walletId);
		yield return www.Fetch();

		if (www.isSuccess)
		{
			// A non-numeric result throws in Convert.ToInt32.
			int balance = System.Convert.ToInt32(www.result);
            // Updates the cached wallet in place and ends, so the log below runs only for a newly
            // added wallet.
            foreach (drWallet wallet in wallets)
			{
				if (wallet.id == walletId)
				{					
					wallet.balance = balance;
					yield break;
				}
			}
            drWallet newWallet = new drWallet(walletId, balance);
            wallets.Add(newWallet);
            drConsole.Log("Retrieved balance from wallet " + walletId);
		}
	}

	/// <summary>
	/// A wallet missing after the fetch, for example because the request failed, ends the call unchanged.
	/// </summary>
	public static IEnumerator Debit(int walletId, int amount)
	{
		drWallet wallet = GetWallet(walletId);
		if (wallet == null)
		{
			yield return drClient.client.StartCoroutine(FetchWallet(walletId));
			wallet = GetWallet(walletId);
			if (wallet == null)
				yield break;
		}
		yield return wallet.Debit(amount);
	}
	
	public static IEnumerator Credit(int walletId, int amount)
	{
		drWallet wallet = GetWallet(walletId);
		if (wallet == null)
		{
			yield return drClient.client.StartCoroutine(FetchWallet(walletId));
			wallet = GetWallet(walletId);
			// Stops without crediting when the fetch did not produce a wallet.
			if (wallet == null)
			{
                Debug.Log("ee");
				yield break;
			}
		}
		yield return wallet.Credit(amount);
	}

	/// <summary>
	/// Same lazy fetch as Debit and Credit, with the same stop when the fetch fails.
	/// </summary>
	public static IEnumerator Transfer(int walletId, int amount, int toUserId)
	{
		drWallet wallet = GetWallet(walletId);
		if (wallet == null)
		{
			yield return drClient.client.StartCoroutine(FetchWallet(walletId));
			wallet = GetWallet(walletId);
			if (wallet == null)
				yield break;
		}
		yield return wallet.Transfer(amount, toUserId);
	}

	public static drWallet GetWallet(int walletId)
	{
		foreach (drWallet wallet in wallets)
		{
			if (wallet.id == walletId)
				return wallet;
		}
		return null;
	}
	
	/// <summary>
	/// Uncached ids give null entries, in input order.
	/// </summary>
	public static drWallet[] GetWallets(params int[] walletIds)
	{
		List<drWallet> listWallets = new List<drWallet>(walletIds.Length);
		
		foreach(int id in walletIds)
		{
			drWallet wallet = GetWallet(id);
			listWallets.Add(wallet);
		}
		return listWallets.ToArray();
	}
}
