// Replacement for DOTween (DG.Tweening), which no registry serves: written from the game's calls, it
// moves a transform's local position over time, eased, with a delay, yoyo loops and a callback.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Yoyo }

    // OutQuad is DOTween's default ease.
    public enum Ease { OutQuad, InOutSine }

    public class Tween
    {
        internal Transform target;
        internal Vector3 from, to;
        internal float duration, delay, elapsed;
        private int loops = 1;
        private Ease ease;
        private TweenCallback onComplete;
        private bool started;

        // Loops -1 repeats forever; Yoyo plays every other loop backwards.
        public Tween SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            return this;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tween SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        // Advances the tween by dt; false once it has ended.
        internal bool Update(float dt)
        {
            elapsed += dt;
            if (elapsed < delay) return true;
            if (!started)
            {
                started = true;
                from = target.localPosition;
            }
            float time = elapsed - delay;
            int loop = (int)(time / duration);
            bool ended = loops >= 0 && loop >= loops;
            float t = ended ? 1f : time % duration / duration;
            bool backwards = (ended ? loops - 1 : loop) % 2 == 1;
            float eased = ease == Ease.InOutSine ? (1f - MathF.Cos(MathF.PI * t)) / 2f : 1f - (1f - t) * (1f - t);
            target.localPosition = Vector3.Lerp(from, to, backwards ? 1f - eased : eased);
            if (ended) onComplete?.Invoke();
            return !ended;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        // The engine stand-in calls this once a frame with the game time.
        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.target != null && !tween.Update(deltaTime)) tween.target = null;
            }
            tweens.RemoveAll(tween => tween.target == null);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Tween tween = new Tween { target = target, to = endValue, duration = duration };
            DOTween.tweens.Add(tween);
            return tween;
        }

        public static int DOKill(this Component target)
        {
            List<Tween> killed = DOTween.tweens.FindAll(tween => tween.target == target);
            killed.ForEach(tween => tween.target = null);
            return killed.Count;
        }
    }
}
