// Working replacement of DOTween's called members: the tween, its settings and the runner (see README).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum RotateMode { Fast, FastBeyond360 }
    public enum PathType { CatmullRom }
    public enum PathMode { Full3D }

    /// <summary>
    /// One running tween: after its delay it reads its start value (begin), then sets the eased
    /// value every frame (apply, 0 = start, 1 = end) until its duration has passed.
    /// </summary>
    public class Tween
    {
        internal Object target;
        internal float duration;
        internal System.Action begin;
        internal System.Action<float> apply;
        internal bool active = true;
        internal float lookAhead = -1f;

        float delay, elapsed;
        bool started, isIndependentUpdate;
        Ease ease = Ease.OutQuad;
        float amplitude = float.NaN, period = float.NaN;
        TweenCallback onComplete;

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>The amplitude is the overshoot of Back eases and the amplitude of Elastic ones.</summary>
        public Tween SetEase(Ease ease, float amplitude, float period)
        {
            this.ease = ease;
            this.amplitude = amplitude;
            this.period = period;
            return this;
        }

        public Tween SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        /// <summary>True: the tween runs on unscaled time, so it plays while timeScale is 0.</summary>
        public Tween SetUpdate(bool isIndependentUpdate)
        {
            this.isIndependentUpdate = isIndependentUpdate;
            return this;
        }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>For a path tween: the transform looks toward the path this far ahead (a share of the path).</summary>
        public Tween SetLookAt(float lookAhead)
        {
            this.lookAhead = Mathf.Max(lookAhead, 0.001f);
            return this;
        }

        /// <summary>Stops the tween; with complete, it first jumps to its end and calls OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (!active)
            {
                return;
            }
            active = false;
            if (complete)
            {
                Finish();
            }
        }

        internal void Advance()
        {
            elapsed += isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
            if (elapsed < delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                begin();
            }
            float t = duration > 0 ? (elapsed - delay) / duration : 1f;
            if (t < 1f)
            {
                apply(EaseCurves.Evaluate(ease, t, amplitude, period));
                return;
            }
            active = false;
            Finish();
        }

        void Finish()
        {
            if (!started)
            {
                started = true;
                begin();
            }
            apply(1f);
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    /// <summary>
    /// The hidden object "[DOTween]" (kept across scene loads) that advances every tween each frame.
    /// It is made on the first tween, and again if it was destroyed.
    /// </summary>
    internal class TweenRunner : MonoBehaviour
    {
        static TweenRunner runner;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tween Launch(Object target, float duration, System.Action begin, System.Action<float> apply)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            Tween tween = new Tween { target = target, duration = duration, begin = begin, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        internal static int Kill(Object target, bool complete)
        {
            int killed = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active && ReferenceEquals(tween.target, target))
                {
                    tween.Kill(complete);
                    killed++;
                }
            }
            return killed;
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active)
                {
                    continue;
                }
                // A tween whose target was destroyed dies with it.
                if (tween.target == null)
                {
                    tween.active = false;
                    continue;
                }
                try
                {
                    tween.Advance();
                }
                catch (System.Exception e)
                {
                    tween.active = false;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }
}
