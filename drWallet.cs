using UnityEngine;
using System.Collections;

/// <summary>
/// A wallet of the local user; its balance follows what the server answers.
/// </summary>
public class drWallet
{
	private int _id;
	private int _balance;

	//---------------------
	// Public Get Properties
	//---------------------

	public int id
	{
		get { return _id; }
		private set { _id = value; }
	}

	public int balance
	{
		get { return _balance; }
		set { _balance = value; }
	}

	//---------------------
	// Constructors
	//---------------------

	public drWallet(int id, int balance)
	{
		this.id = id;
		this.balance = balance;
	}

	//---------------------
	// Methods - Public
	//---------------------

	public Coroutine Debit(int amount)
	{
		return drClient.client.StartCoroutine(ChangeCoroutine("Debit", amount, null));
	}

	public Coroutine Credit(int amount)
	{
		return drClient.client.StartCoroutine(ChangeCoroutine("Credit", amount, null));
	}

	public Coroutine Transfer(int amount, int toUserId)
	{
		return drClient.client.StartCoroutine(ChangeCoroutine("Transfer", amount, toUserId));
	}

	//---------------------
	// Coroutines
	//---------------------

	/// <summary>
	/// The server answers with the new balance; a refused change leaves the balance as it was.
	/// </summary>
	private IEnumerator ChangeCoroutine(string call, int amount, int? toUserId)
	{
		drWWW www = new drWWW(drAPI.Call[call]);
		www.Add("walletId", id);
		www.Add("amount", amount);
		if (toUserId.HasValue)
			www.Add("toUserId", toUserId.Value);
		yield return www.Fetch();

		if (www.isSuccess)
		{
			balance = System.Convert.ToInt32(www.result);
			drConsole.Log(call + " of " + amount + " on wallet " + id + ". Balance: " + balance);
		}
	}
}
