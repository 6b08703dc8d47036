/*
 * Tests small reusable parts on their own: tap detection timing, progress fill clamping, the click
 * sound, the object pool's hand-out and take-back cycle, and result event status.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Components;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PartsTests
    {
        [Theory]
        [InlineData("wait 0.04", 1)]
        [InlineData("wait 0.2", 0)]
        public void ADoubleTapIsTwoTapsWithinTheInterval(string pause, int taps)
        {
            Game.Start();
            var detector = new GameObject("Detector").AddComponent<DoubleTapDetector>();
            int detected = 0;
            detector.DoubleTapDetected += (sender, args) => detected++;
            // The first one-second wait comes before any touch. Taps 0.04 s apart count as one
            // double tap, and taps 0.2 s apart count as none, so the interval lies between these
            // two.
            Game.Run("wait 1", "touch 10 10", "release", pause, "touch 10 10", "release");

            Assert.Equal(taps, detected);
        }

        [Fact]
        public void TheProgressBarClampsItsFill()
        {
            Game.Start();
            var bar = new GameObject("Bar").AddComponent<ProgressBar>();
            bar.foreground = new GameObject("Fill").AddComponent<Image>();
            // A progress of 1.5 is clamped, so the fill amount is 1.
            bar.ProgressNormalized = 1.5f;

            Assert.Equal(1, bar.foreground.fillAmount);
        }

        [Fact]
        public void TheClickPlaysItsClip()
        {
            Game.Start();
            // Game.Output captures the log produced while Click.Play runs.
            Assert.Contains("PlayClipAtPoint Click", Game.Output(Click.Play));
        }

        [Fact]
        public void ThePoolHandsOutStoredObjectsAndReleaseTakesThemBack()
        {
            // The pool is cleared first so objects stored by other tests cannot leak in. An empty
            // pool returns null.
            ObjectPool.Clear();
            Assert.Null(ObjectPool.GetObject<Text>());
            var stored = new Text();
            ObjectPool.Store(stored);

            Assert.Same(stored, ObjectPool.GetObject<Text>());
            // Handing out an object removes it from the pool. Release makes handed-out objects
            // available again.
            Assert.Null(ObjectPool.GetObject<Text>());
            ObjectPool.Release();
            Assert.Same(stored, ObjectPool.GetObject<Text>());
        }

        [Fact]
        public void ResultEventArgsTellSuccessFromFailure()
        {
            // A true result with a value reads as Success. A false result with no value reads as
            // Failed.
            Assert.Equal(ResultStatus.Success, new ResultEventArgs(true, 1).Status);
            Assert.Equal(ResultStatus.Failed, new ResultEventArgs(false).Status);
        }
    }
}
