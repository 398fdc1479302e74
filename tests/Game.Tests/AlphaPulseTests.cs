/*
 * Tests the alpha pulse that AddPulseToObj puts on a CanvasGroup. Adding it twice leaves one
 * AlphaPulse, and the alpha follows the absolute sine of time times the given speed. Removing the
 * pulse, or deactivating its object, puts back the alpha from before the pulse.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AlphaPulseTests
    {
        [Fact]
        public void PulseFollowsTimeAndRemovingItRestoresTheAlpha()
        {
            Scene.Reset();
            CanvasGroup group = Scene.Make<CanvasGroup>("UpgradeButton");
            group.alpha = 0.8f;

            group.gameObject.AddPulseToObj(2f);
            group.gameObject.AddPulseToObj(2f);
            Assert.Single(group.GetComponents<AlphaPulse>());

            EngineHost.Step(30);
            // With speed 2 the expected alpha is |sin(2t)| at the current time, compared to four
            // decimal places after 30 frames.
            Assert.Equal(Mathf.Abs(Mathf.Sin(Time.time * 2f)), group.alpha, 4);

            group.gameObject.RemovePulseOfObj();
            EngineHost.Step();
            Assert.Empty(group.GetComponents<AlphaPulse>());
            Assert.Equal(0.8f, group.alpha);
        }

        [Fact]
        public void HidingThePulsingObjectRestoresTheAlpha()
        {
            Scene.Reset();
            CanvasGroup group = Scene.Make<CanvasGroup>("UpgradeButton");
            group.gameObject.AddPulseToObj(1f);
            EngineHost.Step(10);
            Assert.NotEqual(1f, group.alpha);

            // No step follows, so the alpha must be back as soon as the object is deactivated; it
            // started at the default of 1.
            group.gameObject.SetActive(false);

            Assert.Equal(1f, group.alpha);
        }
    }
}
