using UnityEngine;
using System.Collections;

/// <summary>
/// Loads a picture from a URL onto this object.
/// </summary>
public class UrlImageLoader : MonoBehaviour
{
	public bool isImageLoaded;

	/// <summary>
	/// The picture goes to this object's UITexture once the download ends; a failed one leaves it as it was.
	/// </summary>
	public void RequestImage(string url)
	{
		StartCoroutine(LoadImage(url));
	}

	private IEnumerator LoadImage(string url)
	{
		WWW www = new WWW(url);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("Error attempting to load image: " + www.error);
		}
		else
		{
			isImageLoaded = true;
			gameObject.GetComponent<UITexture>().mainTexture = www.texture;
		}
	}
}
