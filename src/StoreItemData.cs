/// <summary>
/// Describes a store item with a name, a description, a float price and an AppleId string. Each is
/// a plain get/set over its own field, with no checks.
/// </summary>
public class StoreItemData
{
	#region  Attributes
	private string _name;
	
	private string _description;
	
	private float _price;

	private string _appleId;
	#endregion

	#region  Properties
	public string Name {
		get { return _name; }
		set { _name = value; }
	}

	public string Description {
		get { return _description; }
		set { _description = value; }
	}
	
	public float Price {
		get { return _price; }
		set { _price = value; }
	}
	
	public string AppleId {
		get { return _appleId; }
		set { _appleId = value; }
	}
	#endregion
}
