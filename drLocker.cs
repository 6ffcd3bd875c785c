using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A locker of the local user: its slots, each holding a quantity of one item.
/// </summary>
public class drLocker
{
	/// <summary>
	/// One slot; its id and quantity are what drLockers.RemoveItem and TransferItem take.
	/// </summary>
	public class Slot
	{
		public readonly int slotId;
		public readonly int quantity;
		public readonly drItem item;

		public Slot(Hashtable slot)
		{
			slotId = System.Convert.ToInt32(slot["slotId"]);
			quantity = System.Convert.ToInt32(slot["quantity"]);
			item = new drItem(slot);
		}
	}

	private int _id;
	private Slot[] _slots = new Slot[0];

	//---------------------
	// Public Get Properties
	//---------------------

	public int id
	{
		get { return _id; }
		private set { _id = value; }
	}

	public Slot[] slots
	{
		get { return _slots; }
		private set { _slots = value; }
	}

	//---------------------
	// Constructors
	//---------------------

	public drLocker(int id, ArrayList slots)
	{
		this.id = id;
		ReplaceItems(slots);
	}

	//---------------------
	// Methods - Public
	//---------------------

	public void ReplaceItems(ArrayList slots)
	{
		List<Slot> newSlots = new List<Slot>(slots.Count);
		foreach (Hashtable slot in slots)
		{
			newSlots.Add(new Slot(slot));
		}
		this.slots = newSlots.ToArray();
	}
}
