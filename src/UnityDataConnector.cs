using UnityEngine;

/// <summary>
/// Where GoogleDocFetcher reaches the spreadsheet web service: its URL, the sheet id and the password.
/// </summary>
public class UnityDataConnector : MonoBehaviour
{
	public string webServiceUrl = "";
	public string spreadsheetId = "";
	public string password = "";
}
