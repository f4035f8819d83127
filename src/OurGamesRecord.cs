/// <summary>
/// One of the studio's other games, as the server lists it.
/// </summary>
public class OurGamesRecord
{
	public string Title;
	public string Link;
	public string Pic;
	public int Order;
}
