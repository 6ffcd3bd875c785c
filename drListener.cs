/*
 * Parses a space-separated string of five integers, in the order store, item, wallet, locker,
 * quantity, and starts a drStorefront.Buy coroutine on this component with them; fewer tokens or a
 * non-integer token throws before any request is made.
 */
using UnityEngine;
using System;

public class drListener : MonoBehaviour
{
	public void BuyItemFromStore(string parametersString)
	{
        string[] parameters = parametersString.Split(' ');
        int storeId = int.Parse(parameters[0]);
        int itemId = int.Parse(parameters[1]);
        int walletId = int.Parse(parameters[2]);
        int lockerId = int.Parse(parameters[3]);
        int quantity = int.Parse(parameters[4]);
        StartCoroutine(drStorefront.Buy(storeId, itemId, walletId, lockerId, quantity));
	}
}
