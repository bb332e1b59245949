// Stand-in for DOTween's DG.Tweening.Core: the tweener of one value, read and written through a getter and setter.
using System;

namespace DG.Tweening.Core
{
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly UnityEngine.Object target;
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;
        internal Func<T, T> endFromStart;
        T start;
        T end;
        bool from;

        internal TweenerCore(UnityEngine.Object target, Func<T> get, Action<T> set, Func<T, T, float, T> lerp, T end, float duration) : base(duration)
        {
            (this.target, this.get, this.set, this.lerp, this.end) = (target, get, set, lerp, end);
            DOTween.Play(this);
        }

        internal override bool Alive() => target != null;

        internal override void Begin()
        {
            if (!from)
            {
                start = get();
                end = endFromStart == null ? end : endFromStart(start);
            }
        }

        internal override void Apply(float p) => set(lerp(start, end, p));

        // From(): starts at the given value now and goes to the current one.
        internal override void MakeFrom()
        {
            (from, start, end) = (true, end, get());
            set(start);
        }
    }
}
