/*
 * Drives a UIAnimator on a panel through a show, a hide and a skipped show, stepping the engine
 * loop and checking alpha, position, scale and the end signals. The expected values fit frames of
 * 1/60 s. At 15 frames (0.25 s) the quadratic fade is at 0.5² = 0.25. The move, delayed by 0.1 s,
 * has run 0.15 of its 0.25 s and sits at -90 + 60 = -30. The scale is at 0.25/0.3 ≈ 0.83.
 */
using Jalratix;
using Jalratix.Enum;
using Tests.Framework;
using UnityEngine;
using Xunit;

namespace Tests.Jalratix
{
    public class AnimationTests : ContextTest
    {
        [Fact]
        public void UIAnimatorTweensInAndOutAndSkipsToTheEnd()
        {
            var go = new GameObject("Panel");
            CanvasGroup group = go.AddComponent<CanvasGroup>();
            go.transform.localPosition = new Vector3(10f, 20f, 0f);
            UIAnimator animator = go.AddComponent<UIAnimator>();
            animator.fadeInAnimations.Add(new FadeAnimation { startingAlpha = 0f, endingAlpha = 1f, duration = 0.5f, easeType = EaseType.EASEINQUAD });
            animator.moveInAnimations.Add(new MoveAnimation { moveFrom = DirectionType.LEFT, value = 100f, duration = 0.25f, delay = 0.1f });
            animator.scaleInAnimations.Add(new ScaleAnimation { startingScale = Vector2.zero, duration = 0.3f });
            animator.fadeOutAnimations.Add(new FadeAnimation { startingAlpha = 1f, endingAlpha = 0f, duration = 0.2f });
            int shown = 0, hidden = 0;
            animator.showEnded.Bind(() => shown++);
            animator.hideEnded.Bind(() => hidden++);

            // The first step puts each animation at its start: alpha 0, and the panel 100 units
            // left of its resting x of 10, at -90.
            EngineLoop.Step();
            Assert.Equal(0f, group.alpha);
            Assert.Equal(new Vector3(-90f, 20f, 0f), go.transform.localPosition);
            EngineLoop.RunFrames(15);
            Assert.Equal(0.25f, group.alpha, 2);
            Assert.Equal(-30f, go.transform.localPosition.x, 0);
            Assert.Equal(0.83f, go.transform.localScale.x, 2);
            EngineLoop.RunFrames(15);
            Assert.Equal(1, shown);
            Assert.Equal(new Vector3(10f, 20f, 0f), go.transform.localPosition);
            Assert.Equal(Vector3.one, go.transform.localScale);

            animator.Hide();
            // The 0.2 s fade-out runs linearly here: 6 frames (0.1 s) leave alpha at 0.5, and 7
            // more pass its end, where hideEnded fires and the panel is deactivated.
            EngineLoop.RunFrames(6);
            Assert.Equal(0.5f, group.alpha, 2);
            EngineLoop.RunFrames(7);
            Assert.Equal(1, hidden);
            Assert.False(go.activeSelf);

            go.SetActive(true);
            animator.Show();
            EngineLoop.RunFrames(5);
            // Skipping 5 frames into the show jumps to the end values, and the 40 frames after it
            // change nothing; shown stays at 1, so the skipped show does not raise showEnded
            // again.
            animator.Skip();
            Assert.Equal(1f, group.alpha);
            Assert.Equal(new Vector3(10f, 20f, 0f), go.transform.localPosition);
            EngineLoop.RunFrames(40);
            Assert.Equal(1f, group.alpha);
            Assert.Equal(1, shown);
            // a skip once shown keeps the panel shown
            animator.Skip();
            Assert.True(go.activeSelf);
        }
    }
}
