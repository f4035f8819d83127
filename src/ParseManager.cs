using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Parse;

/// <summary>
/// The game's server over Parse: scores, players' data, messages, gifts, pokes and the games list.
/// A board holds one row per player (FacebookID and a field per score); the user table holds one row
/// per player (FacebookID and the profile's JSON) and one row per message between two players.
/// Parse finishes its tasks off the game's thread, so every answer is handed back from a coroutine,
/// on the game's thread, on a later frame.
/// </summary>
public class ParseManager : Singleton<ParseManager>
{
	private const string FACEBOOK_ID_KEY = "FacebookID";
	private const string EMAIL_KEY = "email";
	private const string USER_DATA_KEY = "data";
	private const string SENDER_KEY = "sender";
	private const string RECEIVER_KEY = "receiver";
	private const string CONTENT_KEY = "content";
	private const string TYPE_KEY = "type";
	// Set when the receiver has acted on the message: a gift claimed, a request answered by a gift, a poke poked back.
	private const string DONE_KEY = "done";

	private const string TYPE_GIFT = "Gift";
	private const string TYPE_GIFT_REQ = "GiftReq";
	private const string TYPE_POKE = "Poke";

	// A gift or a request is for one superball.
	private const int SUPERBALL_COUNT = 1;

	/// <summary>
	/// Sets the player's scores and email on the board, adding their row the first time.
	/// </summary>
	public void UpdateScore(string board, string fbId, Dictionary<string, float> scores, string email, Action done)
	{
		StartCoroutine(UpdateScoreRoutine(board, fbId, scores, email, done));
	}

	private IEnumerator UpdateScoreRoutine(string board, string fbId, Dictionary<string, float> scores, string email, Action done)
	{
		return SavePlayerRowRoutine("UpdateScore", board, fbId, record =>
		{
			foreach (KeyValuePair<string, float> pair in scores)
			{
				record[pair.Key] = pair.Value;
			}
			record[EMAIL_KEY] = email;
		}, done);
	}

	/// <summary>
	/// Keeps the player's profile (the JSON of their Facebook "me") in their row of the table.
	/// </summary>
	public void SendMyData(string table, string fbId, string json, Action done)
	{
		StartCoroutine(SendMyDataRoutine(table, fbId, json, done));
	}

	private IEnumerator SendMyDataRoutine(string table, string fbId, string json, Action done)
	{
		return SavePlayerRowRoutine("SendMyData", table, fbId, record => record[USER_DATA_KEY] = json, done);
	}

	/// <summary>
	/// Finds the player's row in the table (or adds it), lets fill set its fields and saves it; a
	/// failure is logged under the caller's name. Calls done either way.
	/// </summary>
	private IEnumerator SavePlayerRowRoutine(string caller, string table, string fbId, Action<ParseObject> fill, Action done)
	{
		Task<IEnumerable<ParseObject>> find = ParseObject.GetQuery(table).WhereEqualTo(FACEBOOK_ID_KEY, fbId).FindAsync();
		yield return StartCoroutine(WaitFor(find));
		if (find.IsFaulted)
		{
			Debug.LogError(caller + " failed: " + find.Exception.GetBaseException().Message);
		}
		else
		{
			ParseObject record = PlayerRow(find.Result, table, fbId);
			fill(record);
			Task save = record.SaveAsync();
			yield return StartCoroutine(WaitFor(save));
			if (save.IsFaulted)
			{
				Debug.LogError(caller + ": save failed: " + save.Exception.GetBaseException().Message);
			}
		}

		if (done != null)
		{
			done();
		}
	}

	/// <summary>
	/// The board's rows of these players, each with the named scores that its row holds; players
	/// without a row are left out. Answers null when the query fails.
	/// </summary>
	public void RetrieveAllLeaderBoard(string board, List<string> fbIds, List<string> boardNames, Action<List<LeaderboardRecord>> done)
	{
		StartCoroutine(RetrieveAllLeaderBoardRoutine(board, fbIds, boardNames, done));
	}

	private IEnumerator RetrieveAllLeaderBoardRoutine(string board, List<string> fbIds, List<string> boardNames, Action<List<LeaderboardRecord>> done)
	{
		Task<IEnumerable<ParseObject>> find = ParseObject.GetQuery(board).WhereContainedIn(FACEBOOK_ID_KEY, fbIds).FindAsync();
		yield return StartCoroutine(WaitFor(find));

		List<LeaderboardRecord> result = null;
		if (find.IsFaulted)
		{
			Debug.LogError("RetrieveAllLeaderBoard failed: " + find.Exception.GetBaseException().Message);
		}
		else
		{
			result = new List<LeaderboardRecord>();
			foreach (ParseObject row in find.Result)
			{
				LeaderboardRecord record = new LeaderboardRecord();
				record.FacebookID = row.Get<string>(FACEBOOK_ID_KEY);
				record.scoreRecord = new Dictionary<string, float>();
				foreach (string name in boardNames)
				{
					if (row.ContainsKey(name))
					{
						record.scoreRecord[name] = row.Get<float>(name);
					}
				}
				result.Add(record);
			}
		}

		if (done != null)
		{
			done(result);
		}
	}

	/// <summary>
	/// The player's open messages: the gifts and requests they sent that wait on the receiver, and the
	/// gifts, requests and pokes they received and have not acted on. Answers null when a query fails.
	/// </summary>
	public void RequestServerMessageList(string table, string myId, Action<ServerMessageRecord> done)
	{
		StartCoroutine(RequestServerMessageListRoutine(table, myId, done));
	}

	private IEnumerator RequestServerMessageListRoutine(string table, string myId, Action<ServerMessageRecord> done)
	{
		Task<IEnumerable<ParseObject>> sent = OpenMessages(table).WhereEqualTo(SENDER_KEY, myId).FindAsync();
		Task<IEnumerable<ParseObject>> received = OpenMessages(table).WhereEqualTo(RECEIVER_KEY, myId).FindAsync();
		yield return StartCoroutine(WaitFor(sent));
		yield return StartCoroutine(WaitFor(received));

		ServerMessageRecord result = null;
		if (sent.IsFaulted || received.IsFaulted)
		{
			Debug.LogError("RequestServerMessageList failed for " + myId);
		}
		else
		{
			result = new ServerMessageRecord();
			result.giftSend = ToGiftRecords(sent.Result, TYPE_GIFT);
			result.giftReqSend = ToGiftRecords(sent.Result, TYPE_GIFT_REQ);
			result.giftGet = ToGiftRecords(received.Result, TYPE_GIFT);
			result.giftReqGet = ToGiftRecords(received.Result, TYPE_GIFT_REQ);
			result.pokeGet = ToGiftRecords(received.Result, TYPE_POKE);
		}

		if (done != null)
		{
			done(result);
		}
	}

	/// <summary>
	/// Claims the gifts that target sent to me; true when there was one to claim.
	/// </summary>
	public void GetGiftFromUser(string table, string myId, string targetId, Action<bool> done)
	{
		StartCoroutine(CloseMessagesRoutine(table, TYPE_GIFT, targetId, myId, done));
	}

	/// <summary>
	/// Sends target a gift, unless one from me still waits for them, and answers their requests to me.
	/// Answers with the gifts I sent that still wait, or null when it fails.
	/// </summary>
	public void SendGiftToUser(string table, string myId, string targetId, Action<List<GiftRecord>> done)
	{
		StartCoroutine(SendGiftToUserRoutine(table, myId, targetId, done));
	}

	private IEnumerator SendGiftToUserRoutine(string table, string myId, string targetId, Action<List<GiftRecord>> done)
	{
		bool isSent = false;
		yield return StartCoroutine(SendMessageRoutine(table, TYPE_GIFT, myId, targetId, SUPERBALL_COUNT, false, success => isSent = success));
		yield return StartCoroutine(CloseMessagesRoutine(table, TYPE_GIFT_REQ, targetId, myId, null));

		List<GiftRecord> result = null;
		if (isSent)
		{
			Task<IEnumerable<ParseObject>> sent = OpenMessages(table).WhereEqualTo(SENDER_KEY, myId).FindAsync();
			yield return StartCoroutine(WaitFor(sent));
			if (!sent.IsFaulted)
			{
				result = ToGiftRecords(sent.Result, TYPE_GIFT);
			}
		}

		if (done != null)
		{
			done(result);
		}
	}

	/// <summary>
	/// Pokes target with content; a poke of mine that still waits for them takes the new content. It
	/// also answers their pokes to me.
	/// </summary>
	public void PokeUser(string table, string myId, string targetId, int content, Action<bool> done)
	{
		StartCoroutine(PokeUserRoutine(table, myId, targetId, content, done));
	}

	private IEnumerator PokeUserRoutine(string table, string myId, string targetId, int content, Action<bool> done)
	{
		bool isSent = false;
		yield return StartCoroutine(SendMessageRoutine(table, TYPE_POKE, myId, targetId, content, true, success => isSent = success));
		yield return StartCoroutine(CloseMessagesRoutine(table, TYPE_POKE, targetId, myId, null));

		if (done != null)
		{
			done(isSent);
		}
	}

	/// <summary>
	/// Asks target for a superball, unless a request of mine still waits for them.
	/// </summary>
	public void ReqGiftFromUser(string table, string myId, string targetId, Action<bool> done)
	{
		StartCoroutine(SendMessageRoutine(table, TYPE_GIFT_REQ, myId, targetId, SUPERBALL_COUNT, false, done));
	}

	public void RequestOurGames(string table, Action<List<OurGamesRecord>> done)
	{
		// Handed back where the query finishes, which may be off the game's thread: OurGamesController builds its pages in
		// Update. A failed query answers nothing, so the next Show asks again.
		ParseObject.GetQuery(table).FindAsync().ContinueWith(find =>
		{
			if (find.IsFaulted)
			{
				Debug.LogError("RequestOurGames failed: " + find.Exception.GetBaseException().Message);
				return;
			}
			List<OurGamesRecord> result = new List<OurGamesRecord>();
			foreach (ParseObject row in find.Result.OrderBy(r => r.Get<int>("Order")))
			{
				OurGamesRecord record = new OurGamesRecord();
				record.Title = row.Get<string>("Title");
				record.Order = row.Get<int>("Order");
				record.Link = row.Get<string>("Link");
				record.Pic = row.Get<string>("Pic");
				result.Add(record);
			}
			done(result);
		}, TaskContinuationOptions.ExecuteSynchronously);
	}

	/// <summary>
	/// Adds a message from sender to receiver. When one of this type still waits, it is kept as it is,
	/// or given the new content when isReplacing.
	/// </summary>
	private IEnumerator SendMessageRoutine(string table, string type, string sender, string receiver, int content, bool isReplacing, Action<bool> done)
	{
		Task<IEnumerable<ParseObject>> find = OpenMessages(table).WhereEqualTo(TYPE_KEY, type).WhereEqualTo(SENDER_KEY, sender).WhereEqualTo(RECEIVER_KEY, receiver).FindAsync();
		yield return StartCoroutine(WaitFor(find));
		if (find.IsFaulted)
		{
			Debug.LogError("Send " + type + " failed: " + find.Exception.GetBaseException().Message);
			if (done != null)
			{
				done(false);
			}
			yield break;
		}

		ParseObject message = find.Result.FirstOrDefault();
		if (message == null)
		{
			message = new ParseObject(table);
			message[TYPE_KEY] = type;
			message[SENDER_KEY] = sender;
			message[RECEIVER_KEY] = receiver;
			message[DONE_KEY] = false;
		}
		else if (!isReplacing)
		{
			Debug.Log(type + " from " + sender + " to " + receiver + " still waits");
			if (done != null)
			{
				done(true);
			}
			yield break;
		}
		message[CONTENT_KEY] = content;

		Task save = message.SaveAsync();
		yield return StartCoroutine(WaitFor(save));
		if (save.IsFaulted)
		{
			Debug.LogError("Send " + type + ": save failed: " + save.Exception.GetBaseException().Message);
		}
		if (done != null)
		{
			done(!save.IsFaulted);
		}
	}

	/// <summary>
	/// Marks done the waiting messages of this type from sender to receiver; true when there was one.
	/// </summary>
	private IEnumerator CloseMessagesRoutine(string table, string type, string sender, string receiver, Action<bool> done)
	{
		Task<IEnumerable<ParseObject>> find = OpenMessages(table).WhereEqualTo(TYPE_KEY, type).WhereEqualTo(SENDER_KEY, sender).WhereEqualTo(RECEIVER_KEY, receiver).FindAsync();
		yield return StartCoroutine(WaitFor(find));

		bool isClosed = false;
		if (find.IsFaulted)
		{
			Debug.LogError("Close " + type + " failed: " + find.Exception.GetBaseException().Message);
		}
		else
		{
			foreach (ParseObject message in find.Result)
			{
				message[DONE_KEY] = true;
				Task save = message.SaveAsync();
				yield return StartCoroutine(WaitFor(save));
				isClosed |= !save.IsFaulted;
			}
		}

		if (done != null)
		{
			done(isClosed);
		}
	}

	private ParseQuery<ParseObject> OpenMessages(string table)
	{
		return ParseObject.GetQuery(table).WhereEqualTo(DONE_KEY, false);
	}

	private List<GiftRecord> ToGiftRecords(IEnumerable<ParseObject> messages, string type)
	{
		List<GiftRecord> records = new List<GiftRecord>();
		foreach (ParseObject message in messages)
		{
			if (message.Get<string>(TYPE_KEY) != type)
			{
				continue;
			}
			GiftRecord record = new GiftRecord();
			record.sender = message.Get<string>(SENDER_KEY);
			record.receiver = message.Get<string>(RECEIVER_KEY);
			record.content = message.Get<int>(CONTENT_KEY);
			records.Add(record);
		}
		return records;
	}

	/// <summary>
	/// The player's row among the found ones, or a new row for them.
	/// </summary>
	private ParseObject PlayerRow(IEnumerable<ParseObject> found, string table, string fbId)
	{
		ParseObject record = found.FirstOrDefault();
		if (record == null)
		{
			record = new ParseObject(table);
			record[FACEBOOK_ID_KEY] = fbId;
		}
		return record;
	}

	/// <summary>
	/// Waits, a frame at least, until Parse has finished the task.
	/// </summary>
	private IEnumerator WaitFor(Task task)
	{
		do
		{
			yield return null;
		}
		while (!task.IsCompleted);
	}
}
