using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Settings of one playing sound. type holds AudioType as an int, loop is 1 or 0, and volume is
/// scaled by _volumeIntegerBase.
/// </summary>
public class AudioSourceInfo
{
	public int id;		// used for identifying audio clip when needed
	public string audioName;
	public int type;
	public int loop;
	public int volume;
};

/// <summary>
/// Initialize must run before any other call, since it creates the pools and the clip table.
/// </summary>
public class GameAudioManager : UnitySingleton<GameAudioManager>
{
	public enum AudioClipName
	{
		fangkuai_baozha,
		dazhao,
		shoot,
		attack_play,
		attack_head,
	}

	public enum AudioType
	{
		SFX,
		MUSIC
	}

	public int audioSourcePoolSize = 10;	// size of source pool
	public float audioVolume = 1.0f;
	public float musicVolume = 1.0f;

	private List<AudioSource> _audioSourceInactivePool;		// unused
	private List<AudioSource> _audioSourceActivePool;		// currently playing audio clips
	private List<AudioSourceInfo> _audioSourceActivePoolParameters;	// parameters for currently playing audio clips
	private Dictionary<string, AudioClip> audioClips;	// all audio clips that can be played

	/// <summary>
	/// Example: 0.5 becomes 5000. The cast truncates, so 0.33333 becomes 3333.
	/// </summary>
	private int _volumeIntegerBase = 10000;	// volume f*10000, to turn volume to integer
	private int _soundIDcounter;	// to keep sound's ID incremental


	public void Initialize(int play1SkinId, int play2SkinId)
	{
		// This class reads the global volumes only here.
		audioVolume = AudioManagerSingleton.instance.audioVolume;
		musicVolume = AudioManagerSingleton.instance.musicVolume;
		
		// create empty (no clip assigned) audio sources and keep them in inactive pool
		_audioSourceInactivePool = new List<AudioSource>();
		_audioSourceActivePool = new List<AudioSource>();
		_audioSourceActivePoolParameters = new List<AudioSourceInfo>();
		
		for(int i = 0; i < audioSourcePoolSize; i++) {
			GameObject audioObject = new GameObject("AudioSource_"+i);
			audioObject.transform.parent = this.gameObject.transform;
			AudioSource audioSource =audioObject.AddComponent<AudioSource>();
			audioSource.playOnAwake = false;
			_audioSourceInactivePool.Add(audioSource);
		}

		// load all skin audio clips of both players
		audioClips = new Dictionary<string, AudioClip>();
		
		// Keys are "play1_" plus the clip name, matching what PlaySound builds from playIndex and
		// the enum name. A duplicate name keeps the last clip loaded.
		AudioClip[] play1SkinClips = Resources.LoadAll<AudioClip>("Game/Audio/Skin" + play1SkinId);
		for(int i = 0; i < play1SkinClips.Length; i++)
		{
			string play1AudioName = "play1_" + play1SkinClips[i].name;
			
			if(audioClips.ContainsKey(play1AudioName))
			{
				audioClips[play1AudioName] = play1SkinClips[i];
			}
			else
			{
				audioClips.Add(play1AudioName, play1SkinClips[i]);
				
			}
		}
		
		// Same scheme with "play2_", so both players can use the same skin without key clashes.
		AudioClip[] play2SkinClips = Resources.LoadAll<AudioClip>("Game/Audio/Skin" + play2SkinId);
		for(int i = 0; i < play2SkinClips.Length; i++)
		{
			string play2AudioName = "play2_" + play2SkinClips[i].name;
			
			if(audioClips.ContainsKey(play2AudioName))
			{
				audioClips[play2AudioName] = play2SkinClips[i];
			}
			else
			{
				audioClips.Add(play2AudioName, play2SkinClips[i]);
				
			}
		}
	}
	
	/**
	 * Play audio clip p_audioClipName of player playIndex. 
	 */
	public int PlaySound(string playIndex, AudioClipName p_audioClipName, AudioType p_audioType, bool p_loop = false, float p_volume = 1f)
	{
		// Finished sources are reclaimed first, so a full pool can free a slot for this sound.
		CheckForFinishedAudioClips();	// maintanence responsibility
		
		// With every source busy, nothing plays and -1 is returned.
		if(_audioSourceInactivePool.Count > 0) 
		{	// assign audio clip
			AudioSourceInfo tempParameters = new AudioSourceInfo();
			
			// IDs start at 0 and rise with each call that reaches here, so -1 is never a real ID.
			int tempSoundID = _soundIDcounter++;
			
			tempParameters.id = tempSoundID;
			tempParameters.audioName = playIndex + "_" + p_audioClipName.ToString();
			tempParameters.type = (int)p_audioType;
			tempParameters.loop = p_loop ? 1 : 0;
			tempParameters.volume = (int)(p_volume * _volumeIntegerBase);
			
			
			// playIndex must be "play1" or "play2" and the clip must exist in that skin. Otherwise
			// the lookup throws, after the ID has already been taken.
			_audioSourceInactivePool[0].clip = audioClips[playIndex + "_" + p_audioClipName.ToString()];
			_audioSourceInactivePool[0].loop = p_loop;
			
			// Example: p_volume 0.5 is stored as 5000, and with audioVolume 0.8 the source gets
			// 0.4.
			if(p_audioType == AudioType.SFX)
				_audioSourceInactivePool[0].volume = (float)tempParameters.volume/_volumeIntegerBase * audioVolume;
			else if(p_audioType == AudioType.MUSIC)
				_audioSourceInactivePool[0].volume = (float)tempParameters.volume/_volumeIntegerBase * musicVolume;
			
			// Index 0 is played, then AddToActiveList moves that same index 0, so keep this order.
			_audioSourceInactivePool[0].Play();		// play audio clip
			AddToActiveList(tempParameters);
			
			return tempSoundID;
		}
		
		return -1;
	}
	
	/**
	 * Stop audio according to its Id.
	 */
	public void StopSound(int p_soundID) 
	{
		// IDs are unique, so shifting the list after a removal cannot skip a match. An unknown ID
		// does nothing.
		for(int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
		{
			if(_audioSourceActivePoolParameters[i].id == p_soundID) 
			{
				_audioSourceActivePool[i].Stop();
				RemoveFromActiveList(i);
			}
		}
	}
	
	/**
	 * Check the played audio clips to see if they have finished
	 * Move finished audio clips back to inactive pool for reuse
	 * This will not loop forever: at most all active audio clips will be checked, and if none has is_playing == false
	 * the loop is escaped
	 */
	public void CheckForFinishedAudioClips() 
	{
		if(_audioSourceActivePool.Count > 0)
		{
			bool looped = false;
			while(!looped)
			{	// will not loop forever: at most all active audio clips will be checked, and if none has is_playing == false, the loop is escaped
				for(int i = 0; i < _audioSourceActivePool.Count; i++)
				{
					// A paused source also reports not playing and gets reclaimed.
					if(_audioSourceActivePool[i].isPlaying == false)
					{
						RemoveFromActiveList(i);
						// RemoveAt shifts the indices, so the scan restarts from the start after
						// each removal.
						break;
					}
					
					if(i == _audioSourceActivePool.Count-1)
					{
						looped = true;
					}
				}
				
				if(_audioSourceActivePool.Count == 0)
				{
					looped = true;
				}
			}
		}
	}
	
	/**
	 * Move an audio clip from inactive pool to active pool
	 */
	private void AddToActiveList(AudioSourceInfo p_parameters) 
	{
		// The active pool and its parameters are parallel lists. Index i in both must always refer
		// to the same sound.
		_audioSourceActivePool.Add(_audioSourceInactivePool[0]);
		_audioSourceActivePoolParameters.Add(p_parameters);
		
		_audioSourceInactivePool.RemoveAt(0);
	}
	
	/**
	 * Move an audio clip from active pool to inactive pool
	 */
	private void RemoveFromActiveList(int p_index)
	{
		// The source keeps its old clip until PlaySound assigns a new one.
		_audioSourceInactivePool.Add(_audioSourceActivePool[p_index]);
		_audioSourceActivePool.RemoveAt(p_index);
		_audioSourceActivePoolParameters.RemoveAt(p_index);
	}
	
	/**
	 * Mute sound operations
	 */
	public void MuteAll() 
	{
		for(int i = 0; i < _audioSourceActivePoolParameters.Count; i++) {
			MuteSound(_audioSourceActivePoolParameters[i].id);
		}
	}
	
	public void MuteSound(AudioType p_type) 
	{
		for(int i = 0; i < _audioSourceActivePoolParameters.Count; i++) 
		{
			if(_audioSourceActivePoolParameters[i].type == (int)p_type) 
			{
				MuteSound(_audioSourceActivePoolParameters[i].id);
			}
		}
	}
	
	/// <summary>
	/// Only the source volume is zeroed. The stored volume stays, so UnmuteSound can restore it.
	/// </summary>
	public void MuteSound(int p_soundID) 
	{
		for(int i = 0; i < _audioSourceActivePoolParameters.Count; i++) 
		{
			if(_audioSourceActivePoolParameters[i].id == p_soundID) 
			{
				_audioSourceActivePool[i].volume = 0;
			}
		}
	}

	/**
	 * Unmute sound operations
	 */
	public void UnmuteAll() 
	{
		for(int i = 0; i < _audioSourceActivePoolParameters.Count; i++) {
			UnmuteSound(_audioSourceActivePoolParameters[i].id);
		}
	}
	
	public void UnmuteSound(AudioType p_type) 
	{
		for(int i = 0; i < _audioSourceActivePoolParameters.Count; i++) 
		{
			if(_audioSourceActivePoolParameters[i].type == (int)p_type) 
			{
				UnmuteSound(_audioSourceActivePoolParameters[i].id);
			}
		}
	}
	
	/// <summary>
	/// The volume is rebuilt from the stored value and the current category volume.
	/// </summary>
	public void UnmuteSound(int p_soundID) 
	{
		for(int i = 0; i < _audioSourceActivePoolParameters.Count; i++) 
		{
			if(_audioSourceActivePoolParameters[i].id == p_soundID) 
			{
				if(_audioSourceActivePoolParameters[i].type == (int)AudioType.SFX)
					_audioSourceActivePool[i].volume = (float)_audioSourceActivePoolParameters[i].volume/_volumeIntegerBase * audioVolume;
				else if(_audioSourceActivePoolParameters[i].type == (int)AudioType.MUSIC)
					_audioSourceActivePool[i].volume = (float)_audioSourceActivePoolParameters[i].volume/_volumeIntegerBase * musicVolume;
			}
		}
	}
	
	/**
	 * Change volume
	 */
	public void ChangeVolume(int p_soundID, float p_volume) 
	{
		// p_volume is relative to the category volume, as in PlaySound. This also makes a muted
		// sound audible again.
		for(int i = 0; i < _audioSourceActivePoolParameters.Count; i++) 
		{
			if(_audioSourceActivePoolParameters[i].id == p_soundID) 
			{
				_audioSourceActivePoolParameters[i].volume = (int)(p_volume * _volumeIntegerBase);
				
				if(_audioSourceActivePoolParameters[i].type == (int)AudioType.SFX)
					_audioSourceActivePool[i].volume = (float)_audioSourceActivePoolParameters[i].volume/_volumeIntegerBase * audioVolume;
				else if(_audioSourceActivePoolParameters[i].type == (int)AudioType.MUSIC)
					_audioSourceActivePool[i].volume = (float)_audioSourceActivePoolParameters[i].volume/_volumeIntegerBase * musicVolume;
			}
		}
	}
}
