/*
 * Plays clips through a fixed set of child AudioSources made in Awake, looking clips up by name
 * among those loaded from Resources/Audio. PlaySound moves the first idle source to the active
 * list and adds a matching AudioSourceInfo, and the active source and info lists stay
 * index-aligned, so every removal goes through RemoveFromActiveList. Sources that finish on their
 * own return to the idle list only at the start of the next PlaySound. ShutDown and UnShutDown
 * change which types are muted and reapply volumes to active sources.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 全局音效管理，场景里的物体挂载后设置 instance。仿照 GameAudioManager：音源池 + 播放中的参数。
/// 关闭（ShutDown）的类别一直静音，直到 UnShutDown。
/// </summary>
public class AudioManagerSingleton : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last AudioManagerSingleton to wake overwrites it.
    /// </summary>
    public static AudioManagerSingleton instance;

    public enum AudioClipName
    {
        btn_tap,
        enterLobby,
        main_background,
        reward_square,
        game_background,
        game_door_close,
        game_vs,
        game_pack,
        game_ko,
        game_win,
        game_lose,
        game_add_xingxing_1,
        game_add_xingxing_2,
        game_add_xingxing_3,
        game_qiu_throw,
        game_zhadan_throw,
        game_qiu_bao,
        game_zhadan_bao
    }

    public enum AudioType
    {
        SFX,
        MUSIC
    }

    /// <summary>
    /// Read only in Awake, so later changes do not resize the pool. It caps how many sounds can
    /// play at once.
    /// </summary>
    public int audioSourcePoolSize = 10;
    /// <summary>
    /// Type multipliers read by GetVolume when a sound starts or when ShutDown or UnShutDown run.
    /// Setting them alone leaves playing sounds unchanged.
    /// </summary>
    public float audioVolume = 1.0f;
    public float musicVolume = 1.0f;

    private List<AudioSource> _audioSourceInactivePool = new List<AudioSource>();
    private List<AudioSource> _audioSourceActivePool = new List<AudioSource>();
    /// <summary>
    /// Entry i describes the source at index i of _audioSourceActivePool.
    /// </summary>
    private List<AudioSourceInfo> _audioSourceActivePoolParameters = new List<AudioSourceInfo>();
    /// <summary>
    /// Each AudioClipName member needs a clip of exactly that name, or the lookup in PlaySound
    /// throws KeyNotFoundException.
    /// </summary>
    private Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();
    private List<int> shutDownTypes = new List<int>();
    /// <summary>
    /// Ids start at 0 and count up, so an id whose sound has already been stopped or reclaimed
    /// matches nothing in StopSound.
    /// </summary>
    private int _soundIDcounter;

    public void Awake()
    {
        instance = this;
        for (int i = 0; i < audioSourcePoolSize; i++)
        {
            GameObject audioObject = new GameObject("AudioSource_" + i);
            audioObject.transform.parent = this.gameObject.transform;
            AudioSource audioSource = audioObject.AddComponent<AudioSource>();
            audioSource.playOnAwake = false;
            _audioSourceInactivePool.Add(audioSource);
        }
        foreach (AudioClip clip in Resources.LoadAll<AudioClip>("Audio"))
        {
            audioClips[clip.name] = clip;
        }
    }

    /// <summary>
    /// 播放，返回声音 id；音源全部占用时返回 -1
    /// </summary>
    public int PlaySound(AudioClipName p_audioClipName, AudioType p_audioType, bool p_loop = false, float p_volume = 1f)
    {
        // Reclaims finished sources first, so a full pool can free up before -1 is returned.
        CheckForFinishedAudioClips();
        if (_audioSourceInactivePool.Count == 0)
        {
            return -1;
        }
        AudioSourceInfo tempParameters = new AudioSourceInfo();
        tempParameters.id = _soundIDcounter++;
        tempParameters.audioName = p_audioClipName.ToString();
        tempParameters.type = (int)p_audioType;
        tempParameters.loop = p_loop ? 1 : 0;
        // Volume is stored in fixed point: p_volume 0.75 becomes 7500, which GetVolume divides by
        // 10000 again.
        tempParameters.volume = (int)(p_volume * 10000);

        AudioSource source = _audioSourceInactivePool[0];
        source.clip = audioClips[tempParameters.audioName];
        source.loop = p_loop;
        source.volume = GetVolume(tempParameters);
        source.Play();
        _audioSourceActivePool.Add(source);
        _audioSourceActivePoolParameters.Add(tempParameters);
        _audioSourceInactivePool.RemoveAt(0);
        return tempParameters.id;
    }

    public void StopSound(int p_soundID)
    {
        for (int i = _audioSourceActivePoolParameters.Count - 1; i >= 0; i--)
        {
            if (_audioSourceActivePoolParameters[i].id == p_soundID)
            {
                RemoveFromActiveList(i);
            }
        }
    }

    public void StopSound(AudioClipName p_audioClipName)
    {
        for (int i = _audioSourceActivePoolParameters.Count - 1; i >= 0; i--)
        {
            if (_audioSourceActivePoolParameters[i].audioName == p_audioClipName.ToString())
            {
                RemoveFromActiveList(i);
            }
        }
    }

    /// <summary>
    /// 关闭一类声音：正在播放的静音，之后播放的也静音
    /// </summary>
    public void ShutDown(AudioType p_type)
    {
        if (!shutDownTypes.Contains((int)p_type))
        {
            shutDownTypes.Add((int)p_type);
        }
        ApplyVolume();
    }

    public void UnShutDown(AudioType p_type)
    {
        shutDownTypes.Remove((int)p_type);
        ApplyVolume();
    }

    private void ApplyVolume()
    {
        for (int i = 0; i < _audioSourceActivePoolParameters.Count; i++)
        {
            _audioSourceActivePool[i].volume = GetVolume(_audioSourceActivePoolParameters[i]);
        }
    }

    /// <summary>
    /// Example: a stored volume of 7500 for MUSIC with musicVolume 0.5 gives 7500 / 10000 × 0.5 =
    /// 0.375. A shut-down type gives 0.
    /// </summary>
    private float GetVolume(AudioSourceInfo info)
    {
        if (shutDownTypes.Contains(info.type))
        {
            return 0;
        }
        float volume = info.type == (int)AudioType.MUSIC ? musicVolume : audioVolume;
        return info.volume / 10000f * volume;
    }

    private void CheckForFinishedAudioClips()
    {
        for (int i = _audioSourceActivePool.Count - 1; i >= 0; i--)
        {
            if (!_audioSourceActivePool[i].isPlaying)
            {
                RemoveFromActiveList(i);
            }
        }
    }

    /// <summary>
    /// Stops the source and returns it to the idle list. It then removes the same index from both
    /// active lists so they stay aligned.
    /// </summary>
    private void RemoveFromActiveList(int p_index)
    {
        _audioSourceActivePool[p_index].Stop();
        _audioSourceInactivePool.Add(_audioSourceActivePool[p_index]);
        _audioSourceActivePool.RemoveAt(p_index);
        _audioSourceActivePoolParameters.RemoveAt(p_index);
    }
}
