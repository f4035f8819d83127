/*
 * One page of the games list. It shows a record's title, loads its picture through UrlImageLoader
 * the first time it is brought in, and opens the record's link when the picture is pressed.
 * BringIn and Dismiss snap the page to a start point and tween it over 0.2 seconds. The button
 * handlers forward to OurGamesController, which owns the paging.
 */
using UnityEngine;
using Holoville.HOTween;

public class OurGamesElement : MonoBehaviour
{
	public TextMesh titleText;
	public GameObject previousPageButton;
	public GameObject nextPageButton;
	
	private OurGamesRecord _record;
	private UrlImageLoader _loader;
	
	void Awake()
	{
		_loader = gameObject.GetComponent<UrlImageLoader>();
	}
	
	public void SetElement(OurGamesRecord record)
	{
		_record = record;
		// SetElement must run before Show or Pic, because both read _record.
		titleText.text = record.Title;
	}
	
	public void Pic()
	{
		Debug.Log("Pic: " + _record.Link);
		// Nothing happens for a missing or empty link; otherwise the link is opened and an event
		// is logged with the title as its Game ID.
		if (_record != null && !string.IsNullOrEmpty(_record.Link))
		{
			Application.OpenURL(_record.Link);
			FlurryController.Instance.paramDict.Clear();
			FlurryController.Instance.paramDict["Game ID"] = _record.Title;
			
			FlurryController.Instance.logEventWithParameters(
				FlurryController.EEventTiming.Ourgames_Enter.ToString(), 
				FlurryController.Instance.paramDict);
		}
	}
	
	public void Show()
	{
		// The image is requested only while the loader reports it as not loaded, so paging back
		// and forth does not fetch it again.
		if (!_loader.isImageLoaded)
		{
			_loader.RequestImage(_record.Pic);
		}
	}
	
	public void BringIn(Transform inTarget, Transform outTarget)
	{
		Show();
		// Snapping to the off-screen point first makes the slide start there, whatever position an
		// earlier tween left the page in.
		transform.localPosition = outTarget.localPosition;
		HOTween.To(transform, 0.2f, new TweenParms()
			.Prop("localPosition", inTarget.transform.localPosition));
	}
	
	public void Dismiss(Transform inTarget, Transform outTarget)
	{
		transform.localPosition = inTarget.localPosition;
		HOTween.To(transform, 0.2f, new TweenParms()
			.Prop("localPosition", outTarget.transform.localPosition));
	}
	
	public void Next()
	{
		OurGamesController.Instance.OnNextClicked();
	}
	
	public void Back()
	{
		OurGamesController.Instance.OnPreviousClicked();
	}
	
	public void OnClose()
	{
		OurGamesController.Instance.OnClose();
	}
}
