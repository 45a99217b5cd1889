// Stand-in for DOTween (DG.Tweening): tweens over Engine.Tick's frame time, and DOTweenAnimation (no DOTween here).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This covers the standard curves only; DOTween's Ease also has the Flash family and its
    /// internal values, which are missing here.
    /// </summary>
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    /// <summary>
    /// DOTween's LoopType also has Incremental, which is missing here.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    /// <summary>
    /// DOTween's PathMode also has TopDown2D and Sidescroller2D, which are missing here.
    /// </summary>
    public enum PathMode
    {
        Ignore,
        Full3D
    }

    /// <summary>
    /// Plays on its own from creation: after the delay it takes its start value from the getter, then
    /// runs its loops; a Unity object as target that gets destroyed kills it silently.
    /// </summary>
    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal TweenCallback onUpdate;
        internal object target;
        internal float duration;
        internal float delay;
        internal float delayLeft;
        internal float position;
        internal int loops = 1;
        internal int completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true;
        internal bool speedBased;
        internal bool active = true;
        internal bool playing = true;
        internal bool started;
        internal bool complete;
        /// <summary>Frame times add up with float error; this much short of the end counts as the end.</summary>
        private const float Epsilon = 1e-4f;

        /// <summary>Takes the start value (and, speed based, turns the duration into distance / speed).</summary>
        internal abstract void Startup();

        /// <summary>Sets the value for a 0..1 eased position of the current loop.</summary>
        internal abstract void Apply(float t);

        internal void Advance(float dt)
        {
            if (delayLeft > 0f)
            {
                delayLeft -= dt;
                if (delayLeft > Epsilon) return;
                dt = -delayLeft;
                delayLeft = 0f;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            position += dt;
            while (position >= duration - Epsilon)
            {
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    Finish();
                    return;
                }
                if (duration <= 0f)
                {
                    position = 0f;
                    break;
                }
                position -= duration;
            }
            ApplyAt(duration > 0f ? position / duration : 1f);
            Call(onUpdate);
        }

        private void ApplyAt(float p)
        {
            bool backwards = loopType == LoopType.Yoyo && completedLoops % 2 == 1;
            Apply(Easing.Evaluate(ease, backwards ? 1f - p : p));
        }

        /// <summary>The end of the last loop, then OnComplete, then the kill when autoKill.</summary>
        private void Finish()
        {
            bool backwards = loopType == LoopType.Yoyo && loops > 0 && (loops - 1) % 2 == 1;
            Apply(backwards ? 0f : 1f);
            position = duration;
            complete = true;
            playing = false;
            Call(onUpdate);
            Call(onComplete);
            if (autoKill) Kill();
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>Stops it where it is; no OnComplete.</summary>
        public void Kill()
        {
            // This takes no argument; DOTween's Kill has an optional complete flag that jumps to
            // the end value first, which this stub cannot do.
            if (!active) return;
            active = false;
            playing = false;
            DOTween.Remove(this);
        }

        /// <summary>Back to the start value, delay included, and playing.</summary>
        internal void Restart()
        {
            if (!active) return;
            position = 0f;
            completedLoops = 0;
            complete = false;
            playing = true;
            delayLeft = delay;
            if (started) Apply(Easing.Evaluate(ease, 0f));
        }
    }

    public abstract class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease == Ease.Unset ? Ease.OutQuad : ease;
            return t;
        }

        /// <summary>-1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            if (!t.started) t.delayLeft = delay;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        /// <summary>The duration given becomes a speed (units per second).</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            t.speedBased = isSpeedBased;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t.active && !t.complete) t.playing = true;
            return t;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return To(Plugs.Float, getter, setter, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return To(Plugs.Vector, getter, setter, endValue, duration);
        }

        public static TweenerCore<T1, T2, TPlugOptions> To<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration) where TPlugOptions : struct
        {
            var t = new TweenerCore<T1, T2, TPlugOptions>(plugin, getter, setter, endValue, duration);
            tweens.Add(t);
            return t;
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        /// <summary>One frame for every tween made before it.</summary>
        internal static void UpdateAll()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.target is UnityEngine.Object o && !o)
                {
                    t.active = false;
                    tweens.Remove(t);
                    continue;
                }
                if (!t.playing) continue;
                t.Advance(Time.deltaTime);
            }
        }

        internal static void Clear()
        {
            foreach (Tween t in tweens) t.active = false;
            tweens.Clear();
        }
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.position, x => target.position = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Euler angles, each axis the short way round.</summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(Plugs.Rotation, () => target.localRotation, x => target.localRotation = x, endValue, duration).SetTarget(target);
        }

        /// <summary>From the current position through the waypoints; the mode (orientation) is not used here.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            return DOTween.To(PathPlugin.Get(), () => target.position, x => target.position = x, new Path(pathType, path, resolution), duration).SetTarget(target);
        }

        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.To(() => target.fillAmount, x => target.fillAmount = x, endValue, duration).SetTarget(target);
        }

        /// <summary>Writes the new text character by character over the old one.</summary>
        public static TweenerCore<string, string, StringOptions> DOText(this Text target, string endValue, float duration)
        {
            // The rich-text, scramble-mode and scramble-characters parameters of DOTween's DOText
            // are missing, so markup tags in the text are typed out character by character like
            // plain text instead of being kept whole.
            return DOTween.To(Plugs.Text, () => target.text, x => target.text = x, endValue, duration).SetTarget(target);
        }
    }

    /// <summary>
    /// The inspector-made tween component: here it tweens no property, but plays, pauses and restarts
    /// a tween of its duration, delay and loops (target: this component).
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1f;
        public float delay;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public Ease easeType = Ease.OutQuad;
        public bool autoKill = true;
        [NonSerialized] private Tween tween;
        [NonSerialized] private float progress;

        private Tween Tween
        {
            get
            {
                // The tween is made only by the first DOPlay or DORestart, not at start-up as the
                // real DOTweenAnimation does when autoPlay is set, so DOPause before either of
                // them does nothing.
                if (tween == null || !tween.active)
                {
                    tween = DOTween.To(() => progress, x => progress = x, 1f, duration)
                        .SetDelay(delay).SetLoops(loops, loopType).SetEase(easeType).SetAutoKill(autoKill).SetTarget(this);
                }
                return tween;
            }
        }

        public void DOPlay() { Tween.Play(); }

        public void DOPause()
        {
            if (tween != null) tween.Pause();
        }

        public void DORestart() { Tween.Restart(); }
    }

    internal static class Easing
    {
        internal static float Evaluate(Ease ease, float t)
        {
            if (ease == Ease.Linear) return t;
            int i = (int)ease - (int)Ease.InSine;
            if (i < 0) return Evaluate(Ease.OutQuad, t);
            int family = i / 3;
            switch (i % 3)
            {
                case 0: return In(family, t);
                case 1: return 1f - In(family, 1f - t);
                default: return t < 0.5f ? In(family, 2f * t) / 2f : 1f - In(family, 2f - 2f * t) / 2f;
            }
        }

        /// <summary>The "In" curve of a family: Sine, Quad, Cubic, Quart, Quint, Expo, Circ, Elastic, Back, Bounce.</summary>
        private static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case 1: return t * t;
                case 2: return t * t * t;
                case 3: return t * t * t * t;
                case 4: return t * t * t * t * t;
                case 5: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case 6: return 1f - Mathf.Sqrt(Math.Max(0f, 1f - t * t));
                // The Elastic and Back curves use a fixed amplitude, period and overshoot;
                // DOTween's SetEase overloads that take these values are missing here.
                case 7: return t <= 0f || t >= 1f ? t : -(float)Math.Pow(2, 10 * (t - 1)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
                case 8: return t * t * (2.70158f * t - 1.70158f);
                default: return 1f - OutBounce(1f - t);
            }
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
            if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
            return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
        }
    }

    /// <summary>The plugins DOTween.To and the shortcuts use.</summary>
    internal static class Plugs
    {
        internal static readonly FloatPlugin Float = new FloatPlugin();
        internal static readonly VectorPlugin Vector = new VectorPlugin();
        internal static readonly RotationPlugin Rotation = new RotationPlugin();
        internal static readonly TextPlugin Text = new TextPlugin();

        internal sealed class FloatPlugin : ABSTweenPlugin<float, float, FloatOptions>
        {
            internal override float StartValue(float current, float end) { return current; }
            internal override float Evaluate(float start, float end, float t) { return start + (end - start) * t; }
            internal override float Distance(float start, float end) { return Math.Abs(end - start); }
        }

        internal sealed class VectorPlugin : ABSTweenPlugin<Vector3, Vector3, VectorOptions>
        {
            internal override Vector3 StartValue(Vector3 current, Vector3 end) { return current; }
            internal override Vector3 Evaluate(Vector3 start, Vector3 end, float t) { return Vector3.LerpUnclamped(start, end, t); }
            internal override float Distance(Vector3 start, Vector3 end) { return Vector3.Distance(start, end); }
        }

        internal sealed class RotationPlugin : ABSTweenPlugin<Quaternion, Vector3, QuaternionOptions>
        {
            internal override Vector3 StartValue(Quaternion current, Vector3 end)
            {
                Vector3 s = current.eulerAngles;
                return new Vector3(Near(s.x, end.x), Near(s.y, end.y), Near(s.z, end.z));
            }

            private static float Near(float start, float end)
            {
                while (start - end > 180f) start -= 360f;
                while (end - start > 180f) start += 360f;
                return start;
            }

            internal override Quaternion Evaluate(Vector3 start, Vector3 end, float t) { return Quaternion.Euler(Vector3.LerpUnclamped(start, end, t)); }
            internal override float Distance(Vector3 start, Vector3 end) { return Vector3.Distance(start, end); }
        }

        internal sealed class TextPlugin : ABSTweenPlugin<string, string, StringOptions>
        {
            internal override string StartValue(string current, string end) { return current ?? ""; }

            internal override string Evaluate(string start, string end, float t)
            {
                int n = (int)Math.Round(end.Length * Mathf.Clamp01(t));
                return end.Substring(0, n) + (start.Length > n ? start.Substring(n) : "");
            }

            internal override float Distance(string start, string end) { return end.Length; }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        private readonly ABSTweenPlugin<T1, T2, TPlugOptions> plugin;
        private readonly DOGetter<T1> getter;
        private readonly DOSetter<T1> setter;
        private readonly float durationOrSpeed;
        private T2 startValue;
        private T2 endValue;

        internal TweenerCore(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
        {
            this.plugin = plugin;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            durationOrSpeed = duration;
            this.duration = duration;
        }

        internal override void Startup()
        {
            startValue = plugin.StartValue(getter(), endValue);
            if (speedBased) duration = durationOrSpeed > 0f ? plugin.Distance(startValue, endValue) / durationOrSpeed : 0f;
        }

        internal override void Apply(float t)
        {
            setter(plugin.Evaluate(startValue, endValue, t));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// These structs are empty here; DOTween's option structs carry settings such as snapping.
    /// </summary>
    public struct FloatOptions
    {
    }

    public struct VectorOptions
    {
    }

    public struct QuaternionOptions
    {
    }

    public struct StringOptions
    {
    }

    public struct PathOptions
    {
    }
}

namespace DG.Tweening.Plugins.Core
{
    /// <summary>How a tween of T1 values reaches a T2 end value.</summary>
    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        internal abstract T2 StartValue(T1 current, T2 end);
        internal abstract T1 Evaluate(T2 start, T2 end, float t);
        internal abstract float Distance(T2 start, T2 end);
    }
}

namespace DG.Tweening.Plugins
{
    /// <summary>Moves along a path that starts at the current value.</summary>
    public class PathPlugin : ABSTweenPlugin<Vector3, Path, PathOptions>
    {
        private static readonly PathPlugin instance = new PathPlugin();

        public static ABSTweenPlugin<Vector3, Path, PathOptions> Get() { return instance; }

        internal override Path StartValue(Vector3 current, Path end) { return end.From(current); }
        internal override Vector3 Evaluate(Path start, Path end, float t) { return start.Evaluate(t); }
        internal override float Distance(Path start, Path end) { return start.length; }
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>Waypoints joined by lines or a Catmull-Rom curve, walked at constant speed.</summary>
    public class Path
    {
        private readonly PathType type;
        private readonly Vector3[] wps;
        private readonly int subdivisionsXSegment;
        private List<Vector3> points;
        private List<float> lengths;

        public Path(PathType type, Vector3[] waypoints, int subdivisionsXSegment)
        {
            this.type = type;
            wps = (Vector3[])waypoints.Clone();
            this.subdivisionsXSegment = Math.Max(1, subdivisionsXSegment);
        }

        internal Path From(Vector3 start)
        {
            var all = new Vector3[wps.Length + 1];
            all[0] = start;
            Array.Copy(wps, 0, all, 1, wps.Length);
            return new Path(type, all, subdivisionsXSegment);
        }

        internal float length
        {
            get
            {
                Build();
                return lengths[lengths.Count - 1];
            }
        }

        private void Build()
        {
            if (points != null) return;
            points = new List<Vector3>();
            if (type == PathType.Linear || wps.Length < 3)
            {
                points.AddRange(wps);
            }
            else
            {
                for (int i = 0; i < wps.Length - 1; i++)
                {
                    Vector3 p0 = wps[Math.Max(0, i - 1)], p1 = wps[i], p2 = wps[i + 1], p3 = wps[Math.Min(wps.Length - 1, i + 2)];
                    for (int k = 0; k < subdivisionsXSegment; k++)
                    {
                        float u = (float)k / subdivisionsXSegment;
                        points.Add(0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u)));
                    }
                }
                points.Add(wps[wps.Length - 1]);
            }
            lengths = new List<float> { 0f };
            for (int i = 1; i < points.Count; i++)
            {
                lengths.Add(lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]));
            }
        }

        internal Vector3 Evaluate(float t)
        {
            Build();
            if (points.Count == 0) return Vector3.zero;
            float total = lengths[lengths.Count - 1];
            if (points.Count == 1 || total <= 0f) return points[points.Count - 1];
            float d = Mathf.Clamp01(t) * total;
            int i = 1;
            while (i < lengths.Count - 1 && lengths[i] < d) i++;
            float seg = lengths[i] - lengths[i - 1];
            return Vector3.LerpUnclamped(points[i - 1], points[i], seg > 0f ? (d - lengths[i - 1]) / seg : 1f);
        }
    }
}
