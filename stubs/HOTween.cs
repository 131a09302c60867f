// Small working replacement for HOTween (Holoville.HOTween): tweens float, int, Vector3 and Color
// properties or fields by name, with delay, ease and callbacks, and sequences of them. The engine
// stand-in advances them every frame; one whose target was destroyed stops without calling back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallback();

        public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
    }
}

namespace Holoville.HOTween
{
    /// <summary>
    /// Only these two eases exist here; HOTween has many more.
    /// </summary>
    public enum EaseType
    {
        Linear,
        EaseOutQuad
    }

    public enum UpdateType
    {
        Update,
        TimeScaleIndependentUpdate
    }

    /// <summary>
    /// Empty here, while HOTween's TweenEvent gives the callback its tween and parameters.
    /// </summary>
    public class TweenEvent
    {
    }

    public class TweenParms
    {
        internal readonly List<(string name, object value, bool relative)> props = new List<(string, object, bool)>();
        internal EaseType ease = EaseType.EaseOutQuad;
        internal float delay;
        internal TweenDelegate.TweenCallback onStart, onComplete;
        internal TweenDelegate.TweenCallbackWParms onCompleteWParms;

        public TweenParms Prop(string p_propName, object p_endVal, bool p_isRelative = false)
        {
            props.Add((p_propName, p_endVal, p_isRelative));
            return this;
        }

        public TweenParms Ease(EaseType p_easeType)
        {
            ease = p_easeType;
            return this;
        }

        public TweenParms Delay(float p_delay)
        {
            delay = p_delay;
            return this;
        }

        public TweenParms OnStart(TweenDelegate.TweenCallback p_function)
        {
            onStart = p_function;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
        {
            onComplete = p_function;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function)
        {
            onCompleteWParms = p_function;
            return this;
        }
    }

    public class Tweener
    {
        readonly object target;
        readonly float duration;
        readonly TweenParms parms;
        readonly List<(Action<object> set, object from, object to)> values = new List<(Action<object>, object, object)>();
        float elapsed;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            this.duration = duration;
            this.parms = parms;
        }

        internal bool TargetGone => target is UnityEngine.Object o && !o;

        internal void Restart()
        {
            elapsed = 0;
            values.Clear();
        }

        /// <summary>Moves time on; returns the time left over once the tween has completed, else -1.</summary>
        internal float Advance(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < parms.delay) return -1;
            if (values.Count == 0)
            {
                foreach (var (name, value, relative) in parms.props)
                {
                    var type = target.GetType();
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                    var property = type.GetProperty(name, flags);
                    var field = type.GetField(name, flags);
                    var from = property != null ? property.GetValue(target) : field.GetValue(target);
                    Action<object> set = v => { if (property != null) property.SetValue(target, v); else field.SetValue(target, v); };
                    values.Add((set, from, relative ? Lerp(from, value, 1, true) : value));
                }
                parms.onStart?.Invoke();
            }
            float t = duration <= 0 ? 1 : Math.Min(1, (elapsed - parms.delay) / duration);
            float eased = parms.ease == EaseType.Linear ? t : 1 - (1 - t) * (1 - t);
            foreach (var (set, from, to) in values) set(Lerp(from, to, eased, false));
            if (t < 1) return -1;
            parms.onComplete?.Invoke();
            parms.onCompleteWParms?.Invoke(new TweenEvent());
            return elapsed - parms.delay - duration;
        }

        /// <summary>from + (to - from) * t, or from + to * t when to is relative.</summary>
        static object Lerp(object from, object to, float t, bool relative)
        {
            switch (from)
            {
                case float f:
                    return f + (relative ? Convert.ToSingle(to) : Convert.ToSingle(to) - f) * t;
                case int i:
                    return (int)Math.Round(i + (relative ? (int)to : (int)to - i) * t);
                case Vector3 v:
                    return v + (relative ? (Vector3)to : (Vector3)to - v) * t;
                // Any value that is not a float, int or Vector3 is cast to Color, so a Vector2 or
                // Quaternion member fails here, while HOTween tweens both.
                default:
                    var c = (Color)from;
                    return c + (relative ? (Color)to : (Color)to - c) * t;
            }
        }
    }

    public class SequenceParms
    {
        internal int loops = 1;
        internal UpdateType updateType;

        public SequenceParms Loops(int p_loops)
        {
            loops = p_loops;
            return this;
        }

        public SequenceParms UpdateType(UpdateType p_updateType)
        {
            updateType = p_updateType;
            return this;
        }
    }

    /// <summary>Plays its tweens and intervals in turn, as many loops as told (-1: forever).</summary>
    public class Sequence
    {
        readonly SequenceParms parms;
        readonly List<object> items = new List<object>();
        int index, loopsDone;
        float intervalTime;

        public Sequence(SequenceParms p_parms) => parms = p_parms;

        public void Append(Tweener p_tween)
        {
            HOTween.tweens.Remove(p_tween);
            items.Add(p_tween);
        }

        public void AppendInterval(float p_duration) => items.Add(p_duration);

        public void Play()
        {
            if (!HOTween.sequences.Contains(this)) HOTween.sequences.Add(this);
        }

        public void Pause() => HOTween.sequences.Remove(this);

        internal bool Advance(float scaled, float unscaled)
        {
            float left = parms.updateType == UpdateType.TimeScaleIndependentUpdate ? unscaled : scaled;
            while (left > 0)
            {
                if (items[index] is Tweener tween)
                {
                    if (tween.TargetGone) return false;
                    left = tween.Advance(left);
                }
                else
                {
                    intervalTime += left;
                    left = intervalTime >= (float)items[index] ? intervalTime - (float)items[index] : -1;
                }
                if (left < 0) break;
                intervalTime = 0;
                if (++index < items.Count) (items[index] as Tweener)?.Restart();
                else if (parms.loops >= 0 && ++loopsDone >= parms.loops) return false;
                else
                {
                    index = 0;
                    (items[0] as Tweener)?.Restart();
                }
            }
            return true;
        }
    }

    public static class HOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();
        internal static readonly List<Sequence> sequences = new List<Sequence>();

        public static void Init(bool p_permanentInstance)
        {
        }

        public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
        {
            var tween = new Tweener(p_target, p_duration, p_parms);
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float scaled, float unscaled)
        {
            foreach (var tween in tweens.ToList())
                if (tween.TargetGone || tween.Advance(scaled) >= 0)
                    tweens.Remove(tween);
            foreach (var sequence in sequences.ToList())
                if (!sequence.Advance(scaled, unscaled))
                    sequences.Remove(sequence);
        }
    }
}
