/*
 * Plays the game's sound effects and its two looping background themes through child AudioSources.
 * Awake finds the sources: one on this object, the "Surface" and "Soil" children for music, and
 * children named "0" to "7" as effect channels. Start then subscribes to camera mode changes. Each
 * effect type's enum value selects both a clip name under the Resources sound folder and a
 * channel, and Play loads the clip and plays it on that channel, so a new sound on a channel cuts
 * off the previous one. Initialize must run before camera changes switch the themes; it starts the
 * surface theme.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class AudioManager : MonoBehaviour {
	/// <summary>
	/// Seconds for each theme crossfade, used for both the fade-in and the fade-out tween.
	/// </summary>
	private const float SURFACE_SOIL_FADE_DURATION = 0.2f;
	private const string SOUND_PATH = "Audio/Sound/";
	/// <summary>
	/// The numeric value of each entry indexes both SoundFileNameArray and SoundChannel, so a new
	/// entry needs a matching position in both; MAX is not a playable sound.
	/// </summary>
	public enum ESFXType{
		NewBody,				//0
		
		OpenMouth,				//1
		CloseMouth,				//2
		EatFood,				//3
		FoodHitBody,			//4
		
		BombFly,				//5
		BombHead,				//6
		BombBody,				//7
		
		LevelUpTwist,			//8
		GrowBody,				//9
		
		BribelixDropToPot,			//10
		BribelixJumpFromPot,			//11
		
		ButtonCommon,			//12
		
		StarFly,				//13
		StarAte,				//14
		
		GemSpend,				//15
		GemCollect,				//16
		
		Bucket,					//17
		CameraShot,				//18
		intro4,					//19
		PowerFly,				//20
		PowerAte,				//21
		
		
		MAX
	};
	
	/// <summary>
	/// BuildObjReference looks for children named "0" up to MAX_CHANNEL - 1; if one is missing,
	/// FindChild yields null and reading its gameObject throws.
	/// </summary>
	private const int MAX_CHANNEL =  8;
	
	private string[] SoundFileNameArray = new string[]{
		"sfx_newbody",				//0
		
		"SFX_BribelixOpen",				//1
		"SFX_BribelixClose",				//2
		"SFX_BribelixEat",				//3
		"SFX_FoodHit",				//4
		
		"SFX_BombFly",				//5
		"SFX_BribelixHeadExplode",		//6
		"SFX_BribelixBodyExplode",		//7
		
		"SFX_BribelixLevel",				//8
		"SFX_BribelixGrow",				//9
		
		"SFX_BribelixDrop",				//10
		"SFX_PotJump",				//11
		
		"SFX_Button",				//12
		
		"SFX_StarFly",				//13
		"SFX_StarAte",				//14
		
		"SFX_GemSpend",				//15
		"SFX_GemCollect",			//16
		
		"SFX_Bucket",				//17
		"SFX_Camera",				//18
		"SFX_Intro4",				//19
		"SFX_PowerFly",				//20
		"SFX_PowerAte",				//21
		
		};
	
	
	/// <summary>
	/// Channel per effect type. Effects sharing a channel interrupt each other: OpenMouth and
	/// CloseMouth both use 0, so CloseMouth replaces an OpenMouth clip that is still sounding.
	/// Values must be 0 to 7 to be keys of _channelDict.
	/// </summary>
	int[] SoundChannel = new int[]{
		3,				//0
		
		0,				//1
		0,				//2
		1,				//3
		1,				//4
		
		2,				//5
		2,				//6
		3,				//7
		
		3,				//8
		4,				//9
		
		5,				//10
		5,				//11
		
		5,				//12
		
		6,				//13
		2,				//14
		
		2,				//15
		6,				//16
		
		6,				//17
		6,				//18
		6,				//19
		6,				//20
		2,				//21
		2,				//22
		
	};
	
	public AudioListener audioListener;
	
	private AudioSource _audioSource;
	
	private AudioSource _surfaceTheme;
	private AudioSource _soilTheme;
	
	public bool isSoundMute = false;
	public bool isMusicMute = false;
	
	public bool isInitialized = false;
	
	/// <summary>
	/// Mode from the previous change; while it is Menu, the next change only records the new mode
	/// and leaves the music alone.
	/// </summary>
	private CameraMover.ECameraMode _lastCameraMode;

	private Dictionary<int, AudioSource> _channelDict = new Dictionary<int, AudioSource>();

	private static AudioManager _instance = null;
	public static AudioManager Instance{
		get{
			return _instance;
		}
	}
	
	/// <summary>
	/// Only the first instance becomes Instance, but every instance still resolves its own sources.
	/// </summary>
	void Awake(){
		if( _instance == null ){
			_instance = this;
		}
		
		BuildObjReference();
	}
	
	// Use this for initialization
	void Start () {
		// Subscribing in Start means it runs after the Awake calls of the scene's objects.
		RegisterDelegates();
	}
	
	public void Initialize(){
		isInitialized = true;
		
		FadeToSurfaceTheme();
	}
	
	public void BuildObjReference(){
		_audioSource = gameObject.GetComponent<AudioSource>();
		
		_surfaceTheme = transform.FindChild("Surface").gameObject.GetComponent<AudioSource>();
		_soilTheme = transform.FindChild("Soil").gameObject.GetComponent<AudioSource>();
		
		for( int i = 0; i < MAX_CHANNEL; i++ ){
			_channelDict[i] = transform.FindChild("" + i).gameObject.GetComponent<AudioSource>();
		}
	}

	public void RegisterDelegates(){
		// Removing before adding keeps the handler attached once if this is called again.
		CameraMover.Instance.onCameraModeChange -= OnCameraModeChange;
		CameraMover.Instance.onCameraModeChange += OnCameraModeChange;
	}
	
	public void OnCameraModeChange(CameraMover.ECameraMode mode){
		// Before Initialize, or on the first change after Menu, the mode is only stored. For
		// example, Menu then Soil stores Soil without fading, and a later Eating fades to the
		// surface theme.
		if( !isInitialized || _lastCameraMode == CameraMover.ECameraMode.Menu ){
			_lastCameraMode = mode;
			return;
		}

		_lastCameraMode = mode;
		if ( mode == CameraMover.ECameraMode.Eating){
			FadeToSurfaceTheme();
		} else if (mode == CameraMover.ECameraMode.Soil ) {
			FadeToSoilTheme();
		}
	}
	
	public void FadeToSurfaceTheme(){
		// Channel 1 carries EatFood and FoodHitBody; it is on at the surface and off underground,
		// where Play drops sounds on disabled channels.
		EnableChannel(1);
		
		FadeThemeAtoB( _surfaceTheme, _soilTheme );
	}
	
	public void FadeToSoilTheme(){
		DisableChannel(1);
		
		FadeThemeAtoB( _soilTheme, _surfaceTheme );
	}
	
	/// <summary>
	/// Fades themeA up to full volume and, if themeB is playing, fades it down over the same
	/// duration; themeB keeps playing at volume 0 and is not stopped.
	/// </summary>
	public void FadeThemeAtoB(AudioSource themeA, AudioSource themeB){
		// A theme that is not yet playing starts looped and silent, so the tween ramps it up from
		// 0.
		if( themeA.isPlaying == false ){
			themeA.loop = true;
			
			themeA.volume = 0;
		}
		
		if( themeB.isPlaying ){
			// Copying the playback position keeps the two tracks in step, so switching does not
			// restart the music.
			themeA.time = themeB.time;	
			
			HOTween.To( themeB, SURFACE_SOIL_FADE_DURATION, new TweenParms().Prop( "volume", 0));
		}
		
		themeA.Play();
		
		// If themeA was already playing, the fade runs from its current volume up to 1.
		HOTween.To( themeA, SURFACE_SOIL_FADE_DURATION, new TweenParms().Prop("volume", 1f));
	}
	
	public void PlayNonInterrupt(ESFXType type){

		AudioClip soundClip = null;

		soundClip = Resources.Load(SOUND_PATH + SoundFileNameArray[(int)type]) as AudioClip;
		
		// Returns without replaying when the clip is missing, or when the type's channel is
		// already playing this same clip; otherwise it falls through to Play.
		if( soundClip == null || (_channelDict[SoundChannel[(int)type]].clip == soundClip && _channelDict[SoundChannel[(int)type]].isPlaying ) ){
			return;	
		}
	
		Play(type);	
	}
	
	/// <summary>
	/// Loads the clip on every call, then sets loop and clip on the type's channel and starts it
	/// from the beginning; a disabled channel makes the call return silently.
	/// </summary>
	public void Play(ESFXType type, bool isLoop = false){
		AudioClip soundClip = null;

		soundClip = Resources.Load(SOUND_PATH + SoundFileNameArray[(int)type]) as AudioClip;
		
		if( soundClip == null ){
			Debug.LogError( "Unknwon audio type: " + type );
			return;
		}

		if( !_channelDict[SoundChannel[(int)type]].enabled ){
			return;
		}
		
		_channelDict[SoundChannel[(int)type]].loop = isLoop;
		_channelDict[SoundChannel[(int)type]].clip = soundClip;
		_channelDict[SoundChannel[(int)type]].Play();
	}
	
	public void Stop(){
		// Stops only the source on this object, not the effect channels or the themes.
		_audioSource.Stop();
	}
	
	public void Stop(int channel){
		_channelDict[channel].Stop();
	}
	
	public void EnableChannel(int channel){
		_channelDict[channel].enabled = true;
	}
	
	public void DisableChannel(int channel){
		_channelDict[channel].enabled = false;
	}
	
	public void MuteMusic(bool isMute){
		isMusicMute = isMute;
		
		// Muted themes keep playing and fading, so unmuting resumes in place.
		_soilTheme.mute = isMute;
		_surfaceTheme.mute = isMute;
	}
	
	public void MuteSound(bool isMute){
		isSoundMute = isMute;
		
		// Only the effect channels are muted; the themes and this object's own source are
		// unaffected.
		foreach( KeyValuePair<int, AudioSource> pair in _channelDict){
			pair.Value.mute = isMute;
		}
	}

}
