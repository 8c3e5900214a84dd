/// <summary>
/// Holds a friend's display name, ID, optional message text and a UI selection flag; Equals
/// compares only ID, which the Contains check in ContactManager uses to skip duplicates.
/// </summary>
public class Contact
{
	public string Name { get; set; }
	public string ID { get; set; }
	public string message;
	public bool selected;

	public Contact (string name, string bbuuid, string message = "")
	{
		Name = name;
		ID = bbuuid;
		this.message = message;
		selected = false;
	}

	public override string ToString()
	{
		return string.Format("name: {0}, ID: {1}, message: {2}, selected: {3}", Name, ID, message, selected);
	}

	public override bool Equals (object obj)
	{
		Contact contatc = (Contact)obj;

		if (contatc == null)
			return false;
		
		if (contatc.ID == this.ID)
			return true;
		
		return false;
	}
}
