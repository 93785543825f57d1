/*
 * Drives PopupManager with views whose roots start inactive, so each root's activeSelf shows
 * whether the manager is displaying that view. Sequences are pushed to the manager and shown on
 * the next step. After that they are driven through their PopupSequence: PushView swaps the
 * current popup, PopView hides it, and StopSequence lets a waiting sequence show. Every popup here
 * uses background 1.
 */
using System.Collections.Generic;
using Jalratix;
using Tests.Framework;
using UnityEngine;
using Xunit;

namespace Tests.Jalratix
{
    /// <summary>
    /// Counts Skip calls, so the test can see which popup the manager forwarded a skip to, and
    /// exposes the inherited root for setting and checking.
    /// </summary>
    public class TestPopup : AbstractPopupView
    {
        public int skips;

        public GameObject root
        {
            get { return _root; }
            set { _root = value; }
        }

        public override void Initialize()
        {
        }

        public override void Skip()
        {
            skips++;
        }
    }

    public class TestBackground : PopupBackgroundView
    {
        public GameObject root
        {
            get { return _root; }
            set { _root = value; }
        }
    }

    public class TestOverlay : PopupOverlayView
    {
        public GameObject root
        {
            get { return _root; }
            set { _root = value; }
        }
    }

    public class PopupTests : ContextTest
    {
        /// <summary>
        /// The child starts inactive, so a true activeSelf later means the view was shown.
        /// </summary>
        private static GameObject Root(Component owner)
        {
            var root = new GameObject(owner.name + "Root");
            root.transform.SetParent(owner.transform);
            root.SetActive(false);
            return root;
        }

        private static TestPopup Popup(int id)
        {
            var popup = new GameObject("Popup" + id).AddComponent<TestPopup>();
            popup.popupId = id;
            popup.backgroundId = 1;
            popup.root = Root(popup);
            return popup;
        }

        private static TestOverlay Overlay(int id)
        {
            var overlay = new GameObject("Overlay" + id).AddComponent<TestOverlay>();
            overlay.overlayId = id;
            overlay.root = Root(overlay);
            return overlay;
        }

        [Fact]
        public void SequencesRunByPriorityWithTheirOverlayAndPopups()
        {
            var background = new GameObject("Background").AddComponent<TestBackground>();
            background.backgroundId = 1;
            background.root = Root(background);
            TestOverlay overlay1 = Overlay(1), overlay2 = Overlay(2);
            TestPopup low = Popup(10), high = Popup(20), next = Popup(21);
            EngineLoop.Step();

            var changed = new List<int>();
            var started = new List<int>();
            PopupManager.instance.currentPopupChanged.Bind(popup => changed.Add(popup.popupId));
            // Nothing shows on push. On the next step, the sequence with 5 as its second argument
            // wins over the one with 1 and shows popup 20 with overlay 2 and background 1, and
            // only its start callback runs.
            PopupManager.instance.PushSequence(1, 1, 1, 10);
            PopupManager.instance.PushSequence(2, 5, 2, 20, popup => started.Add(popup.popupId));
            Assert.False(high.root.activeSelf);

            EngineLoop.Step();
            Assert.True(high.root.activeSelf && overlay2.root.activeSelf && background.root.activeSelf);
            Assert.False(low.root.activeSelf || overlay1.root.activeSelf);
            Assert.Equal(new[] { 20 }, started);

            var hidden = new List<int>();
            high.hideEnded.Bind(popup => hidden.Add(popup.popupId));
            // PushView hides popup 20 at once, since hideEnded has fired by the next line, and
            // shows 21 in the same sequence; the manager's Skip then reaches 21.
            high.currentSequence.PushView(21, null);
            Assert.Equal(new[] { 20 }, hidden);
            Assert.True(next.root.activeSelf && !high.root.activeSelf);
            PopupManager.instance.Skip();
            Assert.Equal(1, next.skips);

            PopupSequence sequence = next.currentSequence;
            // PopView returns the popup it hides and takes the background down with it. Stopping
            // the emptied sequence lets the waiting one show popup 10 with overlay 1.
            Assert.Same(next, sequence.PopView());
            Assert.False(next.root.activeSelf || background.root.activeSelf);
            sequence.StopSequence();
            Assert.True(low.root.activeSelf && overlay1.root.activeSelf);
            Assert.False(overlay2.root.activeSelf);

            low.currentSequence.PopView();
            low.currentSequence.StopSequence();
            Assert.Null(low.currentSequence.PopView());
            Assert.False(overlay1.root.activeSelf);
            // currentPopupChanged fired for each popup that became current (20, 21 and then 10)
            // and not for the pops.
            Assert.Equal(new[] { 20, 21, 10 }, changed);
        }

        [Fact]
        public void ASequencePushedWhileAnotherShowsWaitsForItsEnd()
        {
            var background = new GameObject("Background").AddComponent<TestBackground>();
            background.backgroundId = 1;
            background.root = Root(background);
            TestOverlay overlay1 = Overlay(1), overlay2 = Overlay(2);
            TestPopup first = Popup(10), second = Popup(20);
            EngineLoop.Step();

            PopupManager.instance.PushSequence(1, 1, 1, 10);
            EngineLoop.Step();
            // Though this sequence has the larger second argument, it waits while the first one
            // shows and appears as soon as that one is stopped.
            PopupManager.instance.PushSequence(2, 5, 2, 20);
            EngineLoop.Step();
            Assert.True(first.root.activeSelf && overlay1.root.activeSelf);
            Assert.False(second.root.activeSelf);

            first.currentSequence.StopSequence();
            Assert.True(second.root.activeSelf && overlay2.root.activeSelf);
        }
    }
}
