// Stand-in for DOTween's tween types (DG.Tweening): tweens, sequences and their settings, run by the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, OutCubic, InQuint, InOutQuart, InOutQuint, InBack, InOutBack, OutElastic, InBounce }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360 }

    // A plain Tween is an interval, or with zero duration a callback, inside a sequence.
    public class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal int loop;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool inSequence;
        internal bool dead;
        bool started;
        float time;

        internal Tween(float duration) => this.duration = duration;

        internal virtual bool Alive() => true;

        internal virtual void Begin()
        {
        }

        internal virtual void Apply(float p)
        {
        }

        internal void Rewind() => time = loop = 0;

        // Runs dt seconds; gives the seconds left over once finished, or -1 while it still runs.
        internal virtual float Run(float dt)
        {
            if (!Alive())
            {
                dead = true;
                return 0;
            }
            if (!started)
            {
                started = true;
                Begin();
            }
            while (dt >= duration - time)
            {
                dt -= duration - time;
                Apply(Progress(1));
                loop++;
                time = 0;
                if (loops >= 0 && loop >= loops)
                {
                    onComplete?.Invoke();
                    return dt;
                }
            }
            time += dt;
            Apply(Progress(time / duration));
            return -1;
        }

        float Progress(float t)
        {
            t = loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t;
            // Back, Elastic and Bounce eases run straight.
            float p = ease switch
            {
                Ease.OutQuad => 1 - (1 - t) * (1 - t),
                Ease.OutCubic => 1 - MathF.Pow(1 - t, 3),
                Ease.InQuint => MathF.Pow(t, 5),
                Ease.InOutQuart => InOut(t, 4),
                Ease.InOutQuint => InOut(t, 5),
                _ => t
            };
            return loopType == LoopType.Incremental ? loop + p : p;
        }

        static float InOut(float t, float n) => t < 0.5f ? MathF.Pow(2 * t, n) / 2 : 1 - MathF.Pow(2 - 2 * t, n) / 2;
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(float duration) : base(duration)
        {
        }

        internal abstract void MakeFrom();
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int index;

        internal Sequence() : base(0) => DOTween.Play(this);

        public Sequence Append(Tween t)
        {
            t.inSequence = true;
            items.Add(t);
            return this;
        }

        public Sequence AppendInterval(float interval) => Append(new Tween(interval));

        public Sequence AppendCallback(TweenCallback callback) => Append(new Tween(0) { onComplete = callback });

        /// <summary>
        /// A Sequence's own ease and loop type are ignored here, so each loop replays the items
        /// forward, where DOTween plays a Yoyo sequence backward on every other loop.
        /// </summary>
        internal override float Run(float dt)
        {
            while (true)
            {
                for (; index < items.Count; index++)
                {
                    dt = items[index].Run(dt);
                    dead = items[index].dead;
                    if (dead || dt < 0)
                    {
                        return dead ? 0 : -1;
                    }
                }
                if (loops >= 0 && ++loop >= loops)
                {
                    onComplete?.Invoke();
                    return dt;
                }
                index = 0;
                items.ForEach(t => t.Rewind());
            }
        }
    }

    public static class DOTween
    {
        static int generation;

        static DOTween() => Engine.OnReset += () => generation++;

        public static Sequence Sequence() => new Sequence();

        // Runs a tween each frame until it ends, its target is gone, a sequence takes it, or the engine resets.
        internal static void Play(Tween t)
        {
            int gen = generation;
            Engine.AddTicker(() => gen == generation && !t.inSequence && t.Run(Time.deltaTime) < 0);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        // The game never replays a finished tween, so keeping one alive changes nothing here.
        public static T SetAutoKill<T>(this T t, bool autoKill) where T : Tween => t;

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Tweener From(this Tweener t)
        {
            t.MakeFrom();
            return t;
        }
    }
}
