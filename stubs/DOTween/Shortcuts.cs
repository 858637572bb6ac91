// Small replacement for DOTween (not the real library): the DO... shortcuts the game calls, and its path curve.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Plugins;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static float[] F(Vector3 v) => new[] { v.x, v.y, v.z };
        static Vector3 V(float[] f) => new Vector3(f[0], f[1], f[2]);
        static float[] F(Color c) => new[] { c.r, c.g, c.b, c.a };
        static Color C(float[] f) => new Color(f[0], f[1], f[2], f[3]);

        static Tweener Make(UnityEngine.Object target, Func<Tweener, float[]> get, Action<float[]> set, float[] end, float d)
        {
            var t = DOTween.Add(new Tweener { target = target, get = get, set = set, b = end, dur = d });
            if (d <= 0) t.Step(0);
            return t;
        }

        public static Tweener DOMove(this Transform tr, Vector3 end, float d) =>
            Make(tr, _ => F(tr.position), v => tr.position = V(v), F(end), d);
        public static Tweener DOMoveY(this Transform tr, float end, float d) =>
            Make(tr, _ => new[] { tr.position.y }, v => { var p = tr.position; p.y = v[0]; tr.position = p; }, new[] { end }, d);
        /// <summary>
        /// RotateMode is ignored in this stub: the euler angles are tweened as plain numbers, so
        /// going from 350 to 10 turns the long way, whereas DOTween's Fast mode takes the shortest
        /// turn.
        /// </summary>
        public static Tweener DORotate(this Transform tr, Vector3 end, float d, RotateMode mode = RotateMode.Fast) =>
            Make(tr, _ => F(tr.eulerAngles), v => tr.eulerAngles = V(v), F(end), d);
        public static Tweener DOScale(this Transform tr, float end, float d) =>
            Make(tr, _ => F(tr.localScale), v => tr.localScale = V(v), new[] { end, end, end }, d);
        public static Tweener DOColor(this Material m, Color end, float d) =>
            Make(null, _ => F(m.color), v => m.color = C(v), F(end), d);
        public static Tweener DOColor(this Material m, Color end, string property, float d) =>
            Make(null, _ => F(m.GetColor(property)), v => m.SetColor(property, C(v)), F(end), d);
        public static Tweener DOFade(this Text text, float end, float d) =>
            Make(text, _ => new[] { text.color.a }, v => text.color.a = v[0], new[] { end }, d);

        // tweens the path position 0..1 along a curve made when the tween starts
        public static Tweener DOPath(this Transform tr, Vector3[] path, float d, PathType type = PathType.Linear,
            PathMode mode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // PathMode and gizmoColor are ignored in this stub, whereas DOTween uses the mode for
            // look-at orientation and the color for editor gizmos.
            PathCurve c = null;
            return Make(tr, t => { c = new PathCurve(tr.position, path, t.closed, type == PathType.Linear ? 1 : resolution); return new[] { 0f }; },
                v => tr.position = c.At(v[0]), new[] { 1f }, d);
        }

        /// <summary>
        /// randomness is ignored in this stub: each offset is uniform in x and y within the
        /// strength, whereas DOTween uses randomness to limit how much the shake direction changes.
        /// </summary>
        public static Tweener DOShakePosition(this Transform tr, float d, float strength = 1, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true) => Shake(tr, tr, d, strength, vibrato, snapping, fadeOut);
        public static Tweener DOShakePosition(this Camera cam, float d, float strength = 3, int vibrato = 10,
            float randomness = 90, bool fadeOut = true) => Shake(cam, cam.transform, d, strength, vibrato, false, fadeOut);

        // a new random offset vibrato times a second, shrinking if fadeOut; back at the start at the end
        static Tweener Shake(UnityEngine.Object target, Transform tr, float d, float strength, int vibrato, bool snap, bool fade)
        {
            Vector3 o = default, off = default;
            int step = -1;
            return Make(target, _ => { o = tr.position; return new[] { 0f }; }, v =>
            {
                float p = v[0], k = strength * (fade ? 1 - p : 1);
                if (step != (step = (int)(p * d * vibrato)))
                {
                    off = new Vector3(UnityEngine.Random.Range(-k, k), UnityEngine.Random.Range(-k, k), 0);
                    if (snap) off = new Vector3(MathF.Round(off.x), MathF.Round(off.y), 0);
                }
                tr.position = p > 0 && p < 1 ? o + off : o;
            }, new[] { 1f }, d);
        }
    }
}

namespace DG.Tweening.Plugins
{
    // Catmull-Rom curve through the start and the waypoints, sampled so it is walked at constant speed
    public class PathCurve
    {
        readonly List<Vector3> s = new List<Vector3>();
        readonly List<float> len = new List<float> { 0 };

        public PathCurve(Vector3 start, Vector3[] way, bool closed, int res)
        {
            var p = new List<Vector3> { start };
            p.AddRange(way);
            int n = p.Count;
            Vector3 P(int i) => closed ? p[(i + n) % n] : p[Math.Clamp(i, 0, n - 1)];
            s.Add(start);
            for (int j = 0; j < (closed ? n : n - 1); j++)
            {
                Vector3 a = P(j - 1), b = P(j), c = P(j + 1), e = P(j + 2);
                for (int r = 1; r <= res; r++)
                {
                    float t = (float)r / res;
                    s.Add(0.5f * (2 * b + (c - a) * t + (2 * a - 5 * b + 4 * c - e) * t * t + (3 * b - a - 3 * c + e) * t * t * t));
                    len.Add(len[^1] + Vector3.Distance(s[^2], s[^1]));
                }
            }
        }

        public Vector3 At(float f)
        {
            if (s.Count < 2) return s[0];
            float l = f * len[^1];
            int i = 1;
            while (i < s.Count - 1 && len[i] < l) i++;
            float seg = len[i] - len[i - 1];
            return Vector3.LerpUnclamped(s[i - 1], s[i], seg > 0 ? (l - len[i - 1]) / seg : 1);
        }
    }
}
