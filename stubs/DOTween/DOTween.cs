// Replacement for DOTween: tweens of positions, rotations, scales and alphas that advance with the frames, reach their end values exactly and call OnComplete once; kill and complete by target.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public abstract class ABSSequentiable { internal ABSSequentiable() { } }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum RotateMode { Fast = 0, FastBeyond360 = 1 }

    public abstract class Tween : Core.ABSSequentiable
    {
        internal object target;
        internal float duration, elapsed;
        internal Func<Action<float>> setup;
        internal TweenCallback onComplete;
        Action<float> apply;

        internal Tween() { }

        /// <summary>The start value is read when the tween first moves, as DOTween does, so a tween made right after another on the same target starts where that one left off.</summary>
        internal void Apply(float progress)
        {
            if (apply == null) apply = setup();
            apply(progress);
        }
    }

    public abstract class Tweener : Tween { internal Tweener() { } }

    sealed class PropertyTweener : Tweener { }

    public sealed class Sequence : Tween { internal Sequence() { } }

    public class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();
        /// <summary>
        /// Shakes draw from this generator, which always starts from the same seed, so every run
        /// shakes the same way. DOTween draws from Unity's random numbers, which differ from run to
        /// run.
        /// </summary>
        static readonly System.Random shakeRandom = new System.Random(0);

        static DOTween() { Host.Engine.Tick += Update; }

        /// <summary>Kills the target's tweens (complete: jumping them to their end first, with their callbacks); returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            // Only the target is matched here, while DOTween also matches ids given with SetId,
            // which this stub lacks.
            var hit = running.FindAll(t => ReferenceEquals(t.target, targetOrId));
            foreach (var t in hit)
            {
                if (!running.Contains(t)) continue;
                if (complete) Finish(t);
                else running.Remove(t);
            }
            return hit.Count;
        }

        internal static T Run<T>(T tween, object target, float duration, Func<Action<float>> setup) where T : Tween
        {
            tween.target = target;
            tween.duration = duration;
            tween.setup = setup;
            running.Add(tween);
            return tween;
        }

        internal static Tweener Run(object target, float duration, Func<Action<float>> setup)
        {
            return Run(new PropertyTweener(), target, duration, setup);
        }

        static void Update()
        {
            foreach (var t in running.ToArray())
            {
                if (!running.Contains(t)) continue;
                if (t.target is UnityEngine.Object o && o == null)
                {
                    running.Remove(t);
                    continue;
                }
                t.elapsed += Host.Engine.DeltaTime;
                // Progress runs linearly here. DOTween eases tweens by default (OutQuad), so the
                // in-between values differ from it, while the end values match.
                if (t.elapsed >= t.duration - 1e-4f) Finish(t);
                else t.Apply(t.elapsed / t.duration);
            }
        }

        static void Finish(Tween t)
        {
            running.Remove(t);
            if (t.target is UnityEngine.Object o && o == null) return;
            t.Apply(1f);
            try { t.onComplete?.Invoke(); }
            catch (Exception e) { Host.Log.Exception(e); }
        }

        internal static float Next() { return (float)shakeRandom.NextDouble(); }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Jumps the target's tweens to their end values and runs their OnComplete callbacks.</summary>
        public static int DOComplete(this Component target, bool withCallbacks = false) { return DOTween.Kill(target, true); }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }

        /// <summary>
        /// snapping is ignored here and in every other shortcut that takes it. DOTween rounds the
        /// values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Run(target, duration, () =>
            {
                var from = target.position;
                return p => target.position = Lerp(from, endValue, p);
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Run(target, duration, () =>
            {
                float from = target.localPosition.y;
                return p =>
                {
                    var v = target.localPosition;
                    v.y = Lerp(from, endValue, p);
                    target.localPosition = v;
                };
            });
        }

        /// <summary>Fast turns each axis the short way; FastBeyond360 turns by the whole difference (0 to 360 is a full spin). Start angles are read as 0..360, as the engine reports them.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Run(target, duration, () =>
            {
                var e = target.localEulerAngles;
                var from = new Vector3(Wrap(e.x, 0), Wrap(e.y, 0), Wrap(e.z, 0));
                var to = mode == RotateMode.FastBeyond360 ? endValue
                    : from + new Vector3(Wrap(endValue.x - from.x, -180), Wrap(endValue.y - from.y, -180), Wrap(endValue.z - from.z, -180));
                return p => target.localEulerAngles = p >= 1 ? endValue : Lerp(from, to, p);
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOTween.Run(target, duration, () =>
            {
                var from = target.localScale;
                return p => target.localScale = Lerp(from, new Vector3(endValue, endValue, endValue), p);
            });
        }

        /// <summary>Swings the local position out by punch and back, vibrato times, each swing back scaled by elasticity and fading; ends at the start.</summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            int swings = Math.Max(1, vibrato);
            return DOTween.Run(target, duration, () =>
            {
                var from = target.localPosition;
                return p =>
                {
                    int swing = Math.Min((int)(p * swings), swings - 1);
                    float amp = swing == 0 ? 1f : elasticity * (swings - swing) / swings;
                    target.localPosition = p >= 1 ? from : from + punch * (float)Math.Sin(p * Math.PI * swings) * amp;
                };
            });
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return DOTween.Run(target, duration, () =>
            {
                var from = target.localPosition;
                var path = Shake(duration, strength, vibrato, randomness, fadeOut);
                return p => target.localPosition = from + path(p);
            });
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return DOTween.Run(target, duration, () =>
            {
                var from = target.localScale;
                var path = Shake(duration, strength, vibrato, randomness, fadeOut);
                return p => target.localScale = from + path(p);
            });
        }

        /// <summary>Moves the local position to endValue while hopping numJumps times jumpPower high.</summary>
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return DOTween.Run(new Sequence(), target, duration, () =>
            {
                var from = target.localPosition;
                return p => target.localPosition = p >= 1 ? endValue
                    : Lerp(from, endValue, p) + Vector3.up * (jumpPower * (float)Math.Abs(Math.Sin(p * Math.PI * Math.Max(1, numJumps))));
            });
        }

        /// <summary>Offsets for a shake: vibrato moves a second in directions that turn by 180 degrees give or take randomness, fading if asked, back to zero at the end.</summary>
        static Func<float, Vector3> Shake(float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            int n = Math.Max(1, (int)Math.Round(vibrato * duration));
            var points = new Vector3[n + 2];
            double angle = DOTween.Next() * 360;
            for (int i = 1; i <= n; i++)
            {
                float amp = fadeOut ? strength * (n - i + 1) / n : strength;
                points[i] = new Vector3((float)Math.Cos(angle * Math.PI / 180) * amp, (float)Math.Sin(angle * Math.PI / 180) * amp, 0);
                angle += 180 + (DOTween.Next() * 2 - 1) * randomness;
            }
            return p =>
            {
                if (p >= 1) return Vector3.zero;
                float s = p * (n + 1);
                int i = (int)s;
                return Vector3.LerpUnclamped(points[i], points[i + 1], s - i);
            };
        }

        static float Wrap(float angle, float min) { return ((angle - min) % 360 + 360) % 360 + min; }

        internal static float Lerp(float a, float b, float p) { return p >= 1 ? b : a + (b - a) * p; }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float p) { return p >= 1 ? b : Vector3.LerpUnclamped(a, b, p); }

        /// <summary>Fades the alpha of a colour property, leaving red, green and blue as they are.</summary>
        internal static Tweener Fade(object target, float endValue, float duration, Func<Color> get, Action<Color> set)
        {
            return DOTween.Run(target, duration, () =>
            {
                float from = get().a;
                return p =>
                {
                    var c = get();
                    c.a = Lerp(from, endValue, p);
                    set(c);
                };
            });
        }
    }

    public static class ShortcutExtensions43
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return ShortcutExtensions.Fade(target, endValue, duration, () => target.color, c => target.color = c);
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this UnityEngine.UI.Image target, float endValue, float duration)
        {
            return ShortcutExtensions.Fade(target, endValue, duration, () => target.color, c => target.color = c);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Run(target, duration, () =>
            {
                Vector2 from = target.anchoredPosition;
                return p => target.anchoredPosition = ShortcutExtensions.Lerp(from, endValue, p);
            });
        }
    }

    public static class ShortcutExtensionsTextMeshPro
    {
        public static Tweener DOFade(this TMPro.TextMeshPro target, float endValue, float duration)
        {
            return ShortcutExtensions.Fade(target, endValue, duration, () => target.color, c => target.color = c);
        }
    }

    public static class ShortcutExtensionsTextMeshProUGUI
    {
        public static Tweener DOFade(this TMPro.TextMeshProUGUI target, float endValue, float duration)
        {
            return ShortcutExtensions.Fade(target, endValue, duration, () => target.color, c => target.color = c);
        }
    }
}
