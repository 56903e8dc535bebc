/*
 * Keeps one instance in the static Instance, set in Awake together with the music and effect
 * switches read from the player profile. A playlist holds indices into tracks, and Update starts
 * the next one, wrapping to the first, whenever the player has stopped with music on. The
 * single-track setters clear the playlist so Update leaves their track alone. Every track change
 * goes through Play, which stores the clip even with music off so On can start it later.
 */
using UnityEngine;

/// <summary>
/// Plays the music (a playlist of game tracks or a single track) and the GUI clips, and holds the
/// sound effect switch the game's sounds check.
/// </summary>
public class AudioDirector : MonoBehaviour
{
	public static AudioDirector Instance;

	public AudioSource musicPlayer;
	public AudioSource guiPlayer;
	public AudioClip[] tracks;
	public AudioClip bossTrack;
	public AudioClip gameOverTrack;
	public AudioClip successTrack;
	public AudioClip mainTrack;
	public AudioClip[] guiClips;
	public bool sfxOn;

	private bool musicOn;
	private int[] playList;
	private int playIndex;

	void Awake()
	{
		Instance = this;
		PlayerProfile profile = PlayerProfile.GetInstance();
		musicOn = profile.MusicOn;
		sfxOn = profile.SfxOn;
	}

	void Update()
	{
		// the playlist moves on, wrapping, when a track ends
		if(playList != null && musicOn && !musicPlayer.isPlaying)
		{
			playIndex = (playIndex + 1) % playList.Length;
			Play(tracks[playList[playIndex]]);
		}
	}

	public void On()
	{
		musicOn = true;
		musicPlayer.Play();
	}

	public void Off()
	{
		musicOn = false;
		musicPlayer.Stop();
	}

	public void SfxOn()
	{
		sfxOn = true;
	}

	public void SfxOff()
	{
		sfxOn = false;
	}

	public void PlayGUIClip(int clip)
	{
		if(sfxOn)
		{
			guiPlayer.clip = guiClips[clip];
			guiPlayer.Play();
		}
	}

	public void StartPlayList(int[] list)
	{
		playList = list;
		playIndex = 0;
		musicPlayer.pitch = 1f;
		// Looping must be off: Update only advances when the player stops, which a looping clip
		// never does.
		musicPlayer.loop = false;
		Play(tracks[list[0]]);
	}

	public void PlayBossTrack()
	{
		SetTrack(bossTrack, true);
	}

	public void SetTrackGameOver()
	{
		SetTrack(gameOverTrack, false);
	}

	public void SetTrackLevelSuccess()
	{
		SetTrack(successTrack, false);
	}

	public void SetTrackToMain()
	{
		SetTrack(mainTrack, true);
	}

	public void StopGameTracks()
	{
		playList = null;
		musicPlayer.Stop();
	}

	public void IncreaseUrgency()
	{
		// Each call raises pitch by 0.1 with no cap; SetTrack and StartPlayList put it back to 1.
		musicPlayer.pitch += 0.1f;
	}

	private void SetTrack(AudioClip clip, bool loop)
	{
		playList = null;
		musicPlayer.pitch = 1f;
		musicPlayer.loop = loop;
		Play(clip);
	}

	private void Play(AudioClip clip)
	{
		musicPlayer.clip = clip;
		if(musicOn)
		{
			musicPlayer.Play();
		}
	}
}
