/*
 * Keeps one music track and one sound-effect source alive across scene loads. The AudioSource on
 * this object plays music, and the AudioSource on its first child plays one-shot effects. Start
 * reads the saved "MusicToggle" and "SoundToggle" flags, where 1 means muted, and the toggle
 * methods write them back. Each time a level loads, the music clip changes: level 3 gets gameplay
 * music, and level 2 gets menu music only after level 3 has been visited.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour 
{
	private AudioSource thisAudio;
	private AudioSource oneShotAudio;

	public AudioClip[] oneShotClips;
	public AudioClip gamePlayMusic;
	public AudioClip mainMenuMusic;

	private bool canPlayIntro;

	void Awake()
	{
		// Survives scene changes, so OnLevelWasLoaded sees every load and the music is not cut
		// off.
		DontDestroyOnLoad(this.transform.gameObject);
		canPlayIntro = false;
	}
	
	void Start () 
	{
		thisAudio = gameObject.audio;
		oneShotAudio = gameObject.transform.GetChild(0).audio;

		// An unsaved key reads as 0, so a first run starts unmuted with music playing.
		if(PlayerPrefs.GetInt("MusicToggle") == 1)
			thisAudio.mute = true;
		else
		{
			thisAudio.mute = false;
			thisAudio.Play();
		}

		if(PlayerPrefs.GetInt("SoundToggle") == 1)
			oneShotAudio.mute = true;
		else
			oneShotAudio.mute = false;
	}
	
	void Update () 
	{
	
	}

	public void ButtonClickSound()
	{
		// Effect methods index fixed slots, so oneShotClips needs at least 9 entries in this
		// order.
		oneShotAudio.PlayOneShot(oneShotClips[0]);
	}

	public void PlayerJumpSound()
	{
		oneShotAudio.PlayOneShot(oneShotClips[1]);
	}

	public void BulletShootSound()
	{
		oneShotAudio.PlayOneShot(oneShotClips[2]);
	}

	public void GameOverSound()
	{
		oneShotAudio.PlayOneShot(oneShotClips[3]);
	}

	public void CounterSound()
	{
		oneShotAudio.PlayOneShot(oneShotClips[4]);
	}
	
	public void EnemyDeathSound()
	{
		oneShotAudio.PlayOneShot(oneShotClips[5]);
	}

	public void UFODeathSound()
	{
		oneShotAudio.PlayOneShot(oneShotClips[6]);
	}

	public void StarCollectSound()
	{
		oneShotAudio.PlayOneShot(oneShotClips[7]);
	}

	public void BulletPickupSound()
	{
		oneShotAudio.PlayOneShot(oneShotClips[8]);
	}

	/// <summary>
	/// Mutes or unmutes background music
	/// </summary>
	public void MusicToggle(bool _value)
	{
		thisAudio.mute = _value;
		PlayerPrefs.SetInt("MusicToggle", _value ? 1 : 0);

		// Music only starts in Start when it is unmuted at launch, so unmuting starts it here.
		if(!_value)
			thisAudio.Play();
	}

	/// <summary>
	/// Mutes or unmutes soundeffects
	/// </summary>
	public void SoundToggle(bool _value)
	{
		oneShotAudio.mute = _value;
		PlayerPrefs.SetInt("SoundToggle", _value ? 1 : 0);
	}

	void OnLevelWasLoaded(int level)
	{
		// The flag is cleared, so reloading level 2 without visiting level 3 does not restart the
		// menu track.
		if(level == 2 && canPlayIntro)
		{
			thisAudio.clip = mainMenuMusic;
			thisAudio.Play();

			canPlayIntro = false;
		}

		if(level == 3)
		{
			// Reloading level 3 keeps the running gameplay track instead of restarting it.
			if(thisAudio.clip != gamePlayMusic)
			{
				thisAudio.clip = gamePlayMusic;
				thisAudio.Play();
			}

			canPlayIntro = true;
		}
	}
}
