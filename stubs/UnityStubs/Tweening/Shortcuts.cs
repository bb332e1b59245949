// Stand-in for DOTween's shortcuts (DG.Tweening): the DO... methods on transforms and UI graphics.
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static readonly System.Random random = new System.Random();

        static TweenerCore<Vector3> V(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 end, float d) =>
            new TweenerCore<Vector3>(t, get, set, Vector3.LerpUnclamped, end, d);

        static Tweener F(UnityEngine.Object o, Func<float> get, Action<float> set, float end, float d) =>
            new TweenerCore<float>(o, get, set, (a, b, p) => a + (b - a) * p, end, d);

        public static Tweener DOScale(this Transform t, Vector3 end, float d) => V(t, () => t.localScale, v => t.localScale = v, end, d);

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float d) => V(t, () => t.localPosition, v => t.localPosition = v, end, d);

        public static Tweener DOLocalMoveX(this Transform t, float end, float d) =>
            F(t, () => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), end, d);

        public static Tweener DOLocalMoveY(this Transform t, float end, float d) =>
            F(t, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), end, d);

        public static Tweener DOMove(this Transform t, Vector3 end, float d) => V(t, () => t.position, v => t.position = v, end, d);

        // Fast takes the short way round on each axis; FastBeyond360 turns the whole way.
        public static Tweener DORotate(this Transform t, Vector3 end, float d, RotateMode mode = RotateMode.Fast)
        {
            // Reads and writes localRotation, where DOTween's DORotate works on the world
            // rotation.
            TweenerCore<Vector3> tw = V(t, () => t.localRotation.eulerAngles, v => t.localRotation = Quaternion.Euler(v), end, d);
            if (mode == RotateMode.Fast)
            {
                tw.endFromStart = s => s + new Vector3(Wrap(end.x - s.x), Wrap(end.y - s.y), Wrap(end.z - s.z));
            }
            return tw;
        }

        static float Wrap(float a) => ((a + 180) % 360 + 360) % 360 - 180;

        // Random offsets that fade out around the start, then back at the start.
        public static Tweener DOShakePosition(this Transform t, float d, float strength, int vibrato, float randomness, bool snapping) =>
            new TweenerCore<Vector3>(t, () => t.localPosition, v => t.localPosition = v,
                (s, e, p) => p >= 1 ? s : s + Offset(strength * (1 - p), snapping), Vector3.zero, d).SetEase(Ease.Linear);

        /// <summary>
        /// DOShakePosition's vibrato and randomness are ignored here, where DOTween uses them to
        /// shape the shake; each frame draws a fresh offset on x and y, scaled by the strength
        /// still left.
        /// </summary>
        static Vector3 Offset(float amount, bool snapping)
        {
            Vector3 v = new Vector3((float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1) * amount;
            return snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y)) : v;
        }

        public static Tweener DOColor(this Graphic g, Color end, float d) =>
            new TweenerCore<Color>(g, () => g.color, c => g.color = c, Color.LerpUnclamped, end, d);

        public static Tweener DOFade(this Graphic g, float end, float d) =>
            F(g, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), end, d);

        public static Tweener DOFillAmount(this Image i, float end, float d) => F(i, () => i.fillAmount, v => i.fillAmount = v, end, d);
    }
}
