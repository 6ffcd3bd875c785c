/*
 * Builds a store from a decoded Hashtable: its id, its name, the locker that purchases go to, and
 * its items. drStoresGUI passes lockerId to drStorefront.Buy.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A store and the items it sells; bought items are delivered to its locker.
/// </summary>
public class drStore
{
	private int _id;
	private string _name = string.Empty;
	private int _lockerId;
	private drItem[] _items = new drItem[0];

	//---------------------
	// Public Get Properties
	//---------------------

	public int id
	{
		get { return _id; }
		private set { _id = value; }
	}

	public string name
	{
		get { return _name; }
		private set { _name = value; }
	}

	public int lockerId
	{
		get { return _lockerId; }
		private set { _lockerId = value; }
	}

	public drItem[] items
	{
		get { return _items; }
		private set { _items = value; }
	}

	//---------------------
	// Constructors
	//---------------------

	public drStore(Hashtable store)
	{
		id = System.Convert.ToInt32(store["storeId"]);
		name = store["name"] == null ? string.Empty : store["name"].ToString();
		lockerId = System.Convert.ToInt32(store["lockerId"]);
		List<drItem> storeItems = new List<drItem>();
		// If "items" is missing, foreach over null throws NullReferenceException. An element that
		// isn't an object throws InvalidCastException.
		foreach (Hashtable item in (ArrayList)store["items"])
		{
			// Each item table goes to drItem with true as the second argument, while drLocker.Slot
			// passes its slot table alone.
			storeItems.Add(new drItem(item, true));
		}
		items = storeItems.ToArray();
	}
}
