// Stand-in for the HOTween tweening library: tweens a Vector3 property frame by frame, then calls OnComplete.
using System;
using System.Collections;
using UnityEngine;

namespace Holoville.HOTween
{
    public enum EaseType { Linear, EaseInCubic }

    public class TweenParms
    {
        internal string prop;
        internal object end;
        internal EaseType ease;
        internal Action done;

        public TweenParms Prop(string name, object endValue)
        {
            prop = name;
            end = endValue;
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            ease = easeType;
            return this;
        }

        public TweenParms OnComplete(Action callback)
        {
            done = callback;
            return this;
        }
    }

    public static class HOTween
    {
        /// <summary>
        /// Returns nothing here, unlike HOTween, whose To returns a Tweener; only Vector3
        /// properties can be tweened, where HOTween handles many types.
        /// </summary>
        public static void To(object target, float duration, TweenParms p)
        {
            if (target != null) Host.Run(Run(target, duration, p));
        }

        static IEnumerator Run(object target, float duration, TweenParms p)
        {
            var prop = target.GetType().GetProperty(p.prop);
            var from = (Vector3)prop.GetValue(target);
            for (float t = 0; t < duration;)
            {
                yield return null;
                if (target is UnityEngine.Object o && !o) yield break;
                t += Time.deltaTime;
                float k = Mathf.Clamp01(t / duration);
                if (p.ease == EaseType.EaseInCubic) k = k * k * k;
                prop.SetValue(target, Vector3.Lerp(from, (Vector3)p.end, k));
            }
            p.done?.Invoke();
        }
    }
}
