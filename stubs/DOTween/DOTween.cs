// Stand-in for DOTween (DG.Tweening), not its code: a small tween engine run by a hidden
// MonoBehaviour of the engine stand-in, with the tweens, eases and shortcuts that the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum Ease
    {
        Linear,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InQuint,
        InCirc,
        OutCirc,
        InBounce,
        OutBounce,
        InOutBounce
    }

    public enum UpdateType
    {
        Normal,
        Fixed
    }

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1, loop;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, fixedStep;
        internal TweenCallback onComplete;
        /// <summary>Reads the start values when the tween starts and gives the setter for an eased progress.</summary>
        internal Func<Action<float>> startup;
        Action<float> setter;

        internal virtual void Apply(float progress)
        {
            if (setter == null)
                setter = startup();
            setter(progress >= 1 ? 1 : Eases.Evaluate(ease, progress));
        }

        /// <summary>Moves the tween on by dt seconds; true once it has completed its loops.</summary>
        internal bool Advance(float dt)
        {
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0)
                    return false;
                dt = -delay;
                delay = 0;
            }
            elapsed += dt;
            while (elapsed >= duration && loop < loops - 1)
            {
                Apply(1);
                elapsed -= duration;
                loop++;
            }
            if (elapsed >= duration)
            {
                Apply(1);
                return true;
            }
            Apply(elapsed / duration);
            return false;
        }
    }

    public class Tweener : Tween
    {
    }

    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();

        public Sequence Append(Tween tween)
        {
            DOTween.tweens.Remove(tween);
            items.Add(tween);
            duration += tween.duration;
            return this;
        }

        /// <summary>Each item starts when the sequence reaches it; on a new loop the first items play again from their start values.</summary>
        internal override void Apply(float progress)
        {
            // SetEase on a sequence has no effect here, since this override never passes its
            // progress through Eases; DOTween eases the whole timeline of a sequence.
            float time = progress * duration, start = 0;
            foreach (Tween item in items)
            {
                if (time < start)
                    break;
                item.Apply(item.duration <= 0 ? 1 : Math.Min(1, (time - start) / item.duration));
                start += item.duration;
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static Runner runner;

        /// <summary>The engine's Update and FixedUpdate drive the tweens through this hidden object.</summary>
        class Runner : MonoBehaviour
        {
            void Update() { Step(false); }
            void FixedUpdate() { Step(true); }
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            if (runner == null)
            {
                // A new world (the old runner went with it) starts with no tweens.
                tweens.Clear();
                runner = new GameObject("[DOTween]").AddComponent<Runner>();
            }
            tweens.Add(tween);
            return tween;
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        /// <summary>
        /// The complete flag is ignored, so every tween is dropped where it stands. DOTween, when
        /// complete is true, first sends each tween to its end and runs its callbacks.
        /// </summary>
        public static int KillAll(bool complete = false)
        {
            int count = tweens.Count;
            tweens.Clear();
            return count;
        }

        internal static int Kill(object target)
        {
            return tweens.RemoveAll(tween => ReferenceEquals(tween.target, target));
        }

        static void Step(bool fixedStep)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.fixedStep != fixedStep || !tweens.Contains(tween))
                    continue;
                // A tween whose target was destroyed is dropped, as DOTween's safe mode does.
                if (tween.target is UnityEngine.Object obj && obj == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                float dt = fixedStep ? Time.fixedDeltaTime : tween.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                if (tween.Advance(dt))
                {
                    tweens.Remove(tween);
                    if (tween.onComplete != null)
                        tween.onComplete();
                }
            }
        }
    }

    static class Eases
    {
        internal static float Evaluate(Ease ease, float k)
        {
            switch (ease)
            {
                case Ease.OutSine: return (float)Math.Sin(k * Math.PI / 2);
                case Ease.InOutSine: return (float)(1 - Math.Cos(Math.PI * k)) / 2;
                case Ease.InQuad: return k * k;
                case Ease.OutQuad: return k * (2 - k);
                case Ease.InQuint: return k * k * k * k * k;
                case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - k * k);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (k - 1) * (k - 1));
                case Ease.InBounce: return 1 - Bounce(1 - k);
                case Ease.OutBounce: return Bounce(k);
                case Ease.InOutBounce: return k < 0.5f ? (1 - Bounce(1 - 2 * k)) / 2 : (1 + Bounce(2 * k - 1)) / 2;
                default: return k;
            }
        }

        static float Bounce(float k)
        {
            if (k < 1 / 2.75f)
                return 7.5625f * k * k;
            if (k < 2 / 2.75f)
                return 7.5625f * (k -= 1.5f / 2.75f) * k + 0.75f;
            if (k < 2.5f / 2.75f)
                return 7.5625f * (k -= 2.25f / 2.75f) * k + 0.9375f;
            return 7.5625f * (k -= 2.625f / 2.75f) * k + 0.984375f;
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return DOTween.Add(new Tween { duration = delay, unscaled = ignoreTimeScale, onComplete = callback, startup = () => k => { } });
        }

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return DOTween.Add(new Tweener { duration = duration, startup = () => k => onVirtualUpdate(from + (to - from) * k) });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            // A count of -1 is not taken as endless here. Advance's loop test fails from the start
            // (0 < -2), so the tween plays once and completes, whereas DOTween repeats it forever.
            t.loops = loops;
            return t;
        }

        /// <summary>An independent update runs on unscaled time, so it plays on while the game is paused.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            t.fixedStep = updateType == UpdateType.Fixed;
            t.unscaled = isIndependentUpdate;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(object target, float duration, Func<Action<float>> startup)
        {
            return DOTween.Add(new Tweener { target = target, duration = duration, startup = startup });
        }

        /// <summary>Reads the start value when the tween starts; the last step sets the end value itself.</summary>
        static Tweener Lerp<T>(object target, float duration, Func<T> getter, Action<T> setter, T end, Func<T, T, float, T> lerp)
        {
            return To(target, duration, () =>
            {
                T start = getter();
                return k => setter(k >= 1 ? end : lerp(start, end, k));
            });
        }

        static Tweener Float(object target, float duration, Func<float> getter, Action<float> setter, float end)
        {
            return Lerp(target, duration, getter, setter, end, (a, b, k) => a + (b - a) * k);
        }

        static Tweener Vector(object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 end)
        {
            return Lerp(target, duration, getter, setter, end, Vector3.Lerp);
        }

        static Tweener Tint(object target, float duration, Func<Color> getter, Action<Color> setter, Color end)
        {
            return Lerp(target, duration, getter, setter, end, Color.Lerp);
        }

        /// <summary>Swings out towards start + punch and back, dying away, to end where it started.</summary>
        static Tweener Punch(object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 punch, int vibrato)
        {
            return To(target, duration, () =>
            {
                Vector3 start = getter();
                return k => setter(start + punch * (float)(Math.Sin(k * Math.PI * (vibrato + 1)) * (1 - k)));
            }).SetEase(Ease.Linear);
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return Vector(t, duration, () => t.position, v => t.position = v, endValue);
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        {
            return Float(t, duration, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), endValue);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            return Float(t, duration, () => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), endValue);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return Float(t, duration, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), endValue);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return Vector(t, duration, () => t.localScale, v => t.localScale = v, endValue);
        }

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            // elasticity is ignored, so every punch swings as it would with 1, going past the
            // start on the backward swings. In DOTween, 0 keeps it between the start and the
            // punch.
            return Punch(t, duration, () => t.localScale, v => t.localScale = v, punch, vibrato);
        }

        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            // elasticity is ignored here, just as in DOPunchScale, so the backward swings always
            // pass the start.
            return Punch(t, duration, () => t.rotation.eulerAngles, v => t.rotation = Quaternion.Euler(v), punch, vibrato);
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
        {
            // snapping is ignored, so values are never rounded to whole numbers, as DOTween rounds
            // them when it is true.
            return Vector(t, duration, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue);
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return Float(g, duration, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), endValue);
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            return Float(r, duration, () => r.color.a, a => r.color = new Color(r.color.r, r.color.g, r.color.b, a), endValue);
        }

        public static Tweener DOFade(this Outline o, float endValue, float duration)
        {
            return Float(o, duration, () => o.effectColor.a, a => o.effectColor = new Color(o.effectColor.r, o.effectColor.g, o.effectColor.b, a), endValue);
        }

        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        {
            return Tint(g, duration, () => g.color, c => g.color = c, endValue);
        }

        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration)
        {
            return Tint(r, duration, () => r.color, c => r.color = c, endValue);
        }

        public static Tweener DOFillAmount(this Image image, float endValue, float duration)
        {
            return Float(image, duration, () => image.fillAmount, f => image.fillAmount = f, endValue);
        }

        public static Tweener DOIntensity(this Light light, float endValue, float duration)
        {
            return Float(light, duration, () => light.intensity, i => light.intensity = i, endValue);
        }

        /// <summary>Kills the tweens on this target without completing them.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target);
        }
    }
}
