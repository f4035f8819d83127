/// <summary>
/// One message between two players on the server: a gift, a gift request or a poke.
/// </summary>
public class GiftRecord
{
	public string sender;
	public string receiver;
	public int content;
}
