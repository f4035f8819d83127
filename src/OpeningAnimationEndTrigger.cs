/*
 * Relays the end of the opening animation to OpeningController when one exists, and plays the
 * intro4 sound effect.
 */
using UnityEngine;

public class OpeningAnimationEndTrigger : MonoBehaviour {
	
	void Start () {	
	}

	public void TriggerAnimationEnd(){
		if(OpeningController.Instance != null){
			OpeningController.Instance.BackFromAnimation();
		}
	}
	
	public void PlayIntro4SFX(){
		AudioManager.Instance.Play(AudioManager.ESFXType.intro4, false);
	}
}
