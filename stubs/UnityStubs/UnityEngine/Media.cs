// Stand-in for Unity's Animator (plays a view's clips and sends their events to its GameObject), ParticleSystem
// (stopped once its duration has passed), AudioSource/AudioClip (blank clips; playing while looping or for the
// clip's length) and Sprite (no art ships).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];

        public void AddEvent(AnimationEvent e)
        {
            List<AnimationEvent> list = new List<AnimationEvent>(events ?? new AnimationEvent[0]);
            list.Add(e);
            events = list.ToArray();
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController = new RuntimeAnimatorController();
        private AnimationClip clip;
        private float time;
        private readonly List<AnimationEvent> fired = new List<AnimationEvent>();

        public void Play(string stateName)
        {
            Play(stateName, 0, 0);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            clip = null;
            foreach (AnimationClip c in runtimeAnimatorController.animationClips)
            {
                if (c.name == stateName)
                {
                    clip = c;
                }
            }
            time = normalizedTime * (clip == null ? 0 : clip.length);
            fired.Clear();
        }

        public void Rebind()
        {
            clip = null;
        }

        // Each frame the clip moves on and the events it passes are sent to this GameObject.
        private void Update()
        {
            if (clip == null)
            {
                return;
            }
            AnimationClip playing = clip;
            time += Time.deltaTime;
            foreach (AnimationEvent e in playing.events ?? new AnimationEvent[0])
            {
                if (!fired.Contains(e) && e.time <= time && clip == playing)
                {
                    fired.Add(e);
                    gameObject.SendMessage(e.functionName);
                }
            }
            if (time >= playing.length && clip == playing)
            {
                clip = null;
            }
        }

        internal override void CopyTo(Component copy, Dictionary<GameObject, GameObject> map)
        {
            ((Animator)copy).runtimeAnimatorController = runtimeAnimatorController;
        }

        internal override void Read(JsonElement data)
        {
            List<AnimationClip> clips = new List<AnimationClip>();
            foreach (JsonElement c in data.GetProperty("clips").EnumerateArray())
            {
                AnimationClip clip = new AnimationClip();
                clip.name = c.GetProperty("name").GetString();
                clip.length = c.GetProperty("length").GetSingle();
                JsonElement events;
                if (c.TryGetProperty("events", out events))
                {
                    foreach (JsonElement e in events.EnumerateArray())
                    {
                        AnimationEvent ev = new AnimationEvent();
                        ev.time = e.GetProperty("time").GetSingle();
                        ev.functionName = e.GetProperty("functionName").GetString();
                        clip.AddEvent(ev);
                    }
                }
                clips.Add(clip);
            }
            runtimeAnimatorController.animationClips = clips.ToArray();
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        private float playedAt = float.NegativeInfinity;

        public bool isStopped
        {
            get { return Time.time - playedAt >= duration; }
        }

        public void Play()
        {
            playedAt = Time.time;
        }

        internal override void Read(JsonElement data)
        {
            JsonElement d;
            if (data.ValueKind == JsonValueKind.Object && data.TryGetProperty("duration", out d))
            {
                duration = d.GetSingle();
            }
        }
    }

    public class AudioClip : Object
    {
        public float length;

        internal AudioClip(string file)
        {
            name = Path.GetFileNameWithoutExtension(file);
            // A WAV file: data bytes over the byte rate of its header; a blank placeholder lasts 0 s.
            byte[] bytes = File.ReadAllBytes(file);
            if (bytes.Length > 44)
            {
                length = (bytes.Length - 44) / (float)System.BitConverter.ToInt32(bytes, 28);
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool playOnAwake = true;
        private float playedAt;
        private bool playing;

        public bool isPlaying
        {
            get { return playing && (loop || (clip != null && Time.time - playedAt < clip.length)); }
        }

        public void Play()
        {
            playing = true;
            playedAt = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
