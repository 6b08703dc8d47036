// Stand-in for DOTween (DG.Tweening): a plain replacement with the scale tween, easing and loops the
// scripts use, advanced each frame by a hidden object's Update. Not the library.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InOutQuad
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public class Tween
    {
        internal Transform _target;
        internal Vector3 _from;
        internal Vector3 _to;
        internal float _duration;
        internal float _elapsed;
        /// <summary>
        /// The default ease here is Linear, unlike DOTween, whose default ease is OutQuad.
        /// </summary>
        internal Ease _ease = Ease.Linear;
        internal int _loops = 1;
        internal LoopType _loopType;
        internal bool _done;

        public bool IsPlaying()
        {
            return !_done;
        }

        public void Kill()
        {
            _done = true;
        }

        // Advances by dt; false once the tween has ended.
        internal bool Advance(float dt)
        {
            if (_done || !_target)
            {
                _done = true;
                return false;
            }
            _elapsed += dt;
            int loop = _duration > 0 ? (int)(_elapsed / _duration) : _loops;
            if (_loops >= 0 && loop >= _loops)
            {
                _done = true;
                bool backwards = _loopType == LoopType.Yoyo && _loops % 2 == 0;
                _target.localScale = backwards ? _from : _to;
                return false;
            }
            float t = (_elapsed - loop * _duration) / _duration;
            if (_loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = 1 - t;
            }
            if (_ease == Ease.InOutQuad)
            {
                t = t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
            }
            _target.localScale = _from + (_to - _from) * t;
            return true;
        }
    }

    public class Tweener : Tween
    {
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var tween = new Tweener { _target = target, _from = target.localScale, _to = endValue, _duration = duration };
            TweenRunner.Add(tween);
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween._ease = ease;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween._loops = loops;
            tween._loopType = loopType;
            return tween;
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner _instance;
        private readonly List<Tween> _tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (!_instance)
            {
                var runner = new GameObject("[DOTween]");
                DontDestroyOnLoad(runner);
                _instance = runner.AddComponent<TweenRunner>();
            }
            _instance._tweens.Add(tween);
        }

        private void Update()
        {
            foreach (var tween in _tweens.ToArray())
            {
                if (!tween.Advance(Time.deltaTime))
                {
                    _tweens.Remove(tween);
                }
            }
        }
    }
}
