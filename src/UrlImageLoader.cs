using UnityEngine;

/// <summary>
/// Loads a picture from a URL onto this object.
/// </summary>
public class UrlImageLoader : MonoBehaviour
{
	public bool isImageLoaded;

	public void RequestImage(string url)
	{
	}
}
