using System.Collections.Generic;

/// <summary>
/// A player's messages on the server, sent and received.
/// </summary>
public class ServerMessageRecord
{
	public List<GiftRecord> giftSend;
	public List<GiftRecord> giftGet;
	public List<GiftRecord> giftReqGet;
	public List<GiftRecord> giftReqSend;
	public List<GiftRecord> pokeGet;
}
