/*
 * Plays a set of music tracks in random order, crossfading between them, and fades them all out
 * when stopped. Update runs a step machine: 0 starts a random track, 1 crossfades it in over
 * fadeTime, 2 waits until shortly before it ends, and -1 fades everything out over fadingMaxTime.
 * Each track's volume is kept in volumes and multiplied by commonValue, which follows the sound
 * level stored by GameControl.
 */
using UnityEngine;

public class IngameMusic : MonoBehaviour
{
	public GameObject[] musics;

	public float[] volumes;
	
	public float changeTime;
	public float fadeTime = 3.0f;
	public int currentSong = -1;
	public int nextSong = -1;
	public int step;
	public float t;

	public float currentTime;

	private bool isPlaying;
	private float fadingT;

	public float fullVolume = 1f;
	
	private float fadingCurrentVolume  = 1f;
	private float fadingNextVolume = 1f;
	private float fadingMaxTime = 1f;

	public float commonValue = 1f;
	
	void Awake()
	{
		step = 0;
		currentSong = -1;
		nextSong = -1;
	}

	void Start()
	{
		// volumes is indexed in step with musics, so it is sized to match, and every track starts
		// silent.
		volumes = new float[musics.Length];
		for(var i = 0; i < volumes.Length; i++)
		{
			volumes[i] = 0f;
		}

		GameControl.control.OnSoundLevelChanged += this.SetMusicVolume;
		SetMusicVolume();
	}

	void OnDestroy()
	{
		// GameControl.control persists across scene loads, so the handler has to be removed here
		// or the event would still call into this destroyed component.
		GameControl.control.OnSoundLevelChanged -= this.SetMusicVolume;
	}

	public void SetMusicVolume()
	{
		float sndLevel = GameControl.control.getGlobalVolume();
		// Music is either full or muted: any stored level of 0.75 or less gives 0.
		commonValue = sndLevel > 0.75f ? 1f : 0f;
		UpdateSoundLevels();
	}

	public void UpdateSoundLevels()
	{
		int i = 0;
		foreach(GameObject gmobj in musics)
		{
			if(gmobj != null)
			{
				gmobj.GetComponent<AudioSource>().volume = volumes[i] * commonValue;
			}
			i++;
		}
	}

	int getRandomSong()
	{
		// Random.value can return exactly 1, so with 3 tracks the floor of 3 is clamped to index
		// 2.
		return Mathf.Min(Mathf.FloorToInt(Random.value * musics.Length), musics.Length - 1);
	}
	
	public void startIngameMusic()
	{
		isPlaying = true;
		step = 0;
		currentSong = -1;
		nextSong = -1;
	}

	public void stopIngameMusic()
	{
		isPlaying = false;
	}

	public void ChangeMusicVolume(int inx, float v)
	{
		if(musics[inx] != null)
		{
			volumes[inx] = v;
			musics[inx].GetComponent<AudioSource>().volume = volumes[inx] * commonValue;
		}
	}

	void startNextSong()
	{
		// With a single track the loop exits at once and that track replays.
		do
		{
			nextSong = getRandomSong();
		}
		while(nextSong == currentSong && musics.Length > 1);

		t = 0;
		ChangeMusicVolume(nextSong, 0f);
		musics[nextSong].GetComponent<AudioSource>().Play();
		step = 1;
	}

	void Update()
	{
		currentTime = Time.time;
		switch(step)
		{
		case 0: // Only initialize 
			startNextSong();
			break;
		case 1: // Doing fadein of next song
			if(!isPlaying)
			{
				step = -1;
				fadingT = 0f;
				if(t >= 1f)
				{
					fadingCurrentVolume = 0f;
					fadingNextVolume = 1f;
				}
				else
				{
					// The fade-out starts from the current crossfade mix, e.g. at t = 0.4 the old
					// track fades from 0.6 and the new one from 0.4.
					fadingCurrentVolume = 1f - t;
					fadingNextVolume = t;
				}
				break;
			}

			t += Time.deltaTime / fadeTime;
			if(t >= 1f)
			{
				if(currentSong >= 0 && currentSong != nextSong)
				{
					ChangeMusicVolume(currentSong, 0f);
					musics[currentSong].GetComponent<AudioSource>().Stop();
				}
				ChangeMusicVolume(nextSong, 1f);

				currentSong = nextSong;
				// A 120 s clip with fadeTime 3 starts the next song 114 s from now.
				changeTime = Time.time + musics[currentSong].GetComponent<AudioSource>().clip.length - (fadeTime * 2f);
				step = 2;
			}
			else
			{
				if(currentSong >= 0)
				{
					ChangeMusicVolume(currentSong, (1f - t));
				}
				ChangeMusicVolume(nextSong, t);
			}
			break;
		case 2: // waiting for song ends
			if(!isPlaying)
			{
				step = -1;
				// nextSong is the playing song here, so it fades out from full as well.
				fadingCurrentVolume = 1f;
				fadingNextVolume = 1f;
				fadingT = 0f;
				break;
			}

			if(Time.time >= changeTime)
			{
				startNextSong(); // Start the next song right away
			}
			break;
		case -1:
			fadingT += Time.deltaTime / fadingMaxTime;
			if(fadingT >= 1f)
			{
				if(currentSong >= 0)
				{
					ChangeMusicVolume(currentSong, 0f);
				}
				if(nextSong >= 0)
				{
					ChangeMusicVolume(nextSong, 0f);
				}
			}
			else
			{
				if(currentSong >= 0)
				{
					ChangeMusicVolume(currentSong, fadingCurrentVolume * (1.0f - fadingT));
				}
				if(nextSong >= 0)
				{
					ChangeMusicVolume(nextSong, fadingNextVolume * (1.0f - fadingT));
				}
			}
			break;
		}
	}
}
