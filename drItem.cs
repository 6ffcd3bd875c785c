/*
 * Holds a store item's id, name, price, free-form other value and description. The
 * single-Hashtable constructor expects the item fields nested under an "item" key and passes that
 * inner table to the two-argument constructor. That constructor parses itemId and price as
 * integers and then delegates to the explicit-value constructor.
 */
using System.Collections;

public class drItem : IdrData
{
    private int _id;
    private string _name = string.Empty;
    private int _price;
    private string _other = string.Empty;
    private string _description = string.Empty;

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

    public int price
    {
        get { return _price; }
        private set { _price = value; }
    }

    public string other
    {
        get { return _other; }
        private set { _other = value; }
    }

    public string description
    {
        get { return _description; }
        private set { _description = value; }
    }

    //---------------------
    // Constructors
    //---------------------

    public drItem(Hashtable item) : this(item["item"] as Hashtable, true)
    {
    }

    /// <summary>
    /// Reads "itemId" rather than "id"; a missing name, price or description key throws when
    /// ToString is called on null, and a non-integer id or price throws FormatException.
    /// </summary>
    public drItem(Hashtable item, bool inner) : this(
                int.Parse(item["itemId"].ToString()),
                item["name"].ToString(),
                int.Parse(item["price"].ToString()),
                item["other"],
                item["description"].ToString()
            )
    {
    }

    public drItem(int id, string name, int price, object other, string description)
    {
        this.id = id;
        this.name = name;
        this.price = price;
        // A null other leaves the field as the empty string it was initialised with.
        if (other != null)
            this.other = other.ToString();
        this.description = description;
    }

    //---------------------
    // Methods - Public
    //---------------------

    public bool Equals(drItem item)
    {
        if (item == null)
            return false;

        // Items compare equal by id alone, and a null argument is never equal.
        return (item.id == id);
    }
}
