// Small replacement for DOTween (not the real library): tweens, sequences, their settings and the per-frame runner.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, OutSine, OutQuad, InBack, OutBack, InOutCubic, InExpo, InOutQuint }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D }

    public class Tween
    {
        internal float dur, time;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, autoKill = true, paused, started, done;
        internal Action onStart, onComplete;
        internal UnityEngine.Object target;

        // true once finished: completed, or killed because its target was destroyed
        internal virtual bool Step(float dt)
        {
            if (done || (object)target != null && target == null) return done = true;
            if (paused) return false;
            if (!started) { started = true; Begin(); onStart?.Invoke(); }
            return Advance(dt);
        }

        internal virtual void Begin() { }
        internal virtual void Apply(int loop, float f) { }

        internal virtual bool Advance(float dt)
        {
            time += dt;
            int n = Math.Max(loops, 1);
            bool end = dur <= 0 || loops >= 0 && time >= dur * n - 1e-4f;
            int k = end ? n - 1 : (int)(time / dur);
            Apply(k, end ? 1 : time / dur - k);
            if (end) { done = true; onComplete?.Invoke(); }
            return end;
        }
    }

    // a value tween: the target's value as floats, from its start (read when it starts) to the end
    public class Tweener : Tween
    {
        internal Func<Tweener, float[]> get;
        internal Action<float[]> set;
        internal float[] a, b;
        internal bool closed;

        internal override void Begin() => a = get(this);

        internal override void Apply(int k, float f)
        {
            if (loopType == LoopType.Yoyo && k % 2 == 1) f = 1 - f;
            float e = DOTween.Eval(ease, f) + (loopType == LoopType.Incremental ? k : 0);
            var v = new float[a.Length];
            for (int i = 0; i < v.Length; i++) v[i] = a[i] + (relative ? b[i] : b[i] - a[i]) * e;
            set(v);
        }

        /// <summary>
        /// Only a Vector3 or a single number is taken, with no option to re-read the start value,
        /// unlike DOTween's snapStartValue.
        /// </summary>
        public Tweener ChangeEndValue(object newEnd, float newDuration = -1)
        {
            b = newEnd is Vector3 p ? new[] { p.x, p.y, p.z } : new[] { Convert.ToSingle(newEnd) };
            if (newDuration >= 0) dur = newDuration;
            return this;
        }
    }

    public class Sequence : Tween
    {
        readonly List<(Tween t, float at)> items = new List<(Tween, float)>();

        public Sequence Append(Tween t)
        {
            float end = 0;
            foreach (var (x, at) in items) end = Math.Max(end, at + x.dur * Math.Max(x.loops, 1));
            return Insert(end, t);
        }

        // once started, an added tween plays on its own
        public Sequence Insert(float atTime, Tween t)
        {
            if (!started)
            {
                DOTween.all.Remove(t);
                items.Add((t, atTime));
                target = target ?? t.target;
            }
            return this;
        }

        internal override bool Step(float dt) => items.Count > 0 && base.Step(dt);

        /// <summary>
        /// Only the children are stepped, so an ease or loops set on the Sequence itself is ignored
        /// in this stub, whereas DOTween applies both to the whole sequence.
        /// </summary>
        internal override bool Advance(float dt)
        {
            time += dt;
            foreach (var (t, at) in items)
            {
                if (t.done || time < at) continue;
                t.Step(Math.Min(dt, time - at));
            }
            done = items.TrueForAll(i => i.t.done);
            if (done) onComplete?.Invoke();
            return done;
        }
    }

    public static class DOTween
    {
        internal static List<Tween> all = new List<Tween>();
        static GameObject host;

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T t) where T : Tween
        {
            if (host == null)
            {
                all.Clear();
                host = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(host);
                host.AddComponent<Runner>();
            }
            all.Add(t);
            return t;
        }

        internal static void Update()
        {
            foreach (var t in all.ToArray()) if (t.Step(Time.deltaTime)) all.Remove(t);
        }

        static float P(float x, float y) => (float)Math.Pow(x, y);

        internal static float Eval(Ease e, float t) => e switch
        {
            Ease.InSine => 1 - Mathf.Cos(t * Mathf.PI / 2),
            Ease.OutSine => Mathf.Sin(t * Mathf.PI / 2),
            Ease.OutQuad => t * (2 - t),
            Ease.InBack => t * t * (2.70158f * t - 1.70158f),
            Ease.OutBack => 1 + (t - 1) * (t - 1) * (2.70158f * (t - 1) + 1.70158f),
            Ease.InOutCubic => t < .5f ? 4 * t * t * t : 1 - P(2 - 2 * t, 3) / 2,
            Ease.InExpo => t <= 0 ? 0 : P(2, 10 * t - 10),
            Ease.InOutQuint => t < .5f ? 16 * P(t, 5) : 1 - P(2 - 2 * t, 5) / 2,
            _ => t
        };
    }

    class Runner : MonoBehaviour
    {
        void Update() => DOTween.Update();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease e) where T : Tween { t.ease = e; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType type = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = type; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill = true) where T : Tween { t.autoKill = autoKill; return t; }
        public static T OnStart<T>(this T t, Action a) where T : Tween { t.onStart = a; return t; }
        public static T OnComplete<T>(this T t, Action a) where T : Tween { t.onComplete = a; return t; }
        public static Tweener SetOptions(this Tweener t, bool closed) { t.closed = closed; return t; }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.paused = true; return t; }
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.paused = false; return t; }

        /// <summary>
        /// On a Sequence this resets only the sequence clock, because Sequence has no Apply, so its
        /// children stay where they are; DOTween's Rewind puts every nested tween back at its
        /// start.
        /// </summary>
        public static void Rewind(this Tween t)
        {
            if (t == null || t.done && t.autoKill) return;
            t.time = 0;
            t.paused = true;
            if (t.started) t.Apply(0, 0);
        }
    }
}
