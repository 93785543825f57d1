/*
 * Exercises StandardButton by calling its pointer handlers directly, first to see when a click
 * counts and then for press tints and drag forwarding. Each accepted click reaches both the
 * button's onClick and the shared ButtonManager's buttonClicked signal, and the test expects both
 * to see the same three clicks.
 */
using System;
using System.Collections.Generic;
using Jalratix;
using Tests.Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Jalratix
{
    public class ButtonTests : ContextTest
    {
        private static readonly PointerEventData tap = new PointerEventData { pressPosition = new Vector2(100f, 100f), position = new Vector2(110f, 100f) };

        private static StandardButton Button(Transform parent)
        {
            var go = new GameObject("Button");
            go.transform.SetParent(parent);
            go.AddComponent<Image>();
            new GameObject("Label").AddComponent<Text>().transform.SetParent(go.transform);
            return go.AddComponent<StandardButton>();
        }

        [Fact]
        public void ClicksNeedAnActiveInteractableButtonATapAndHalfASecondSinceTheLastOne()
        {
            var panel = new GameObject("Panel").AddComponent<CanvasGroup>();
            StandardButton button = Button(panel.transform);
            var clicks = new List<int>();
            var managed = new List<AbstractButton>();
            Action<AbstractButton> listener = managed.Add;
            button.onClick.AddListener(clicks.Add);
            ButtonManager.instance.buttonClicked.Bind(listener);

            // Of two clicks in the same frame only the first counts. Then 31 frames (about 0.52 s)
            // clear the half-second wait, a release 50 units from its press is refused, and the
            // 10-unit tap counts, which gives 2.
            button.OnPointerClick(tap);
            button.OnPointerClick(tap);
            EngineLoop.RunFrames(31);
            button.OnPointerClick(new PointerEventData { pressPosition = tap.pressPosition, position = new Vector2(150f, 100f) });
            button.OnPointerClick(tap);
            Assert.Equal(2, clicks.Count);

            var rules = new List<(Action block, Action unblock)>
            {
                (() => ButtonManager.instance.ActivateButtons(false), () => ButtonManager.instance.ActivateButtons(true)),
                (() => panel.interactable = false, () => panel.interactable = true),
                (() => button.ChangeState((int)StandardButton.ButtonStateEnum.DISABLED), () => button.ChangeState((int)StandardButton.ButtonStateEnum.NORMAL)),
                (() => button.gameObject.SetActive(false), () => button.gameObject.SetActive(true))
            };
            // Each rule first waits out the half second, so only its blocking condition can refuse
            // the click, and it is undone before the next rule. The manager switch, the
            // CanvasGroup, the DISABLED state and an inactive object each stop the click.
            foreach ((Action block, Action unblock) in rules)
            {
                EngineLoop.RunFrames(31);
                block();
                button.OnPointerClick(tap);
                unblock();
            }
            EngineLoop.RunFrames(31);
            button.OnPointerClick(tap);
            // The listener is unbound from the singleton so it holds no reference to this test's
            // list afterwards.
            ButtonManager.instance.buttonClicked.Unbind(listener);

            // Three clicks in all: the two from the first phase and the tap after the rules.
            // onClick passed 0 each time, and the manager received the button itself.
            Assert.Equal(new[] { 0, 0, 0 }, clicks);
            Assert.Equal(new[] { button, button, button }, managed);
        }

        [Fact]
        public void PressChangesTheStateAndDragsMoveTheScrollContent()
        {
            var scroll = new GameObject("Scroll").AddComponent<ScrollRect>();
            scroll.content = new GameObject("Content").AddComponent<RectTransform>();
            scroll.content.SetParent(scroll.transform);
            StandardButton button = Button(scroll.content);
            Image image = button.GetComponent<Image>();
            var presses = new List<bool>();
            button.onPress.AddListener(presses.Add);

            // Pressing tints the image's red channel to 200/255 and leaving restores 1.
            // Re-entering while held reports a press again, the first release reports false, and
            // the second release adds nothing.
            button.OnPointerEnter(tap);
            button.OnPointerDown(tap);
            Assert.Equal(200f / 255f, image.color.r, 3);
            button.OnPointerExit(tap);
            Assert.Equal(1f, image.color.r, 3);
            button.OnPointerEnter(tap);
            button.OnPointerUp(tap);
            button.OnPointerUp(tap);
            Assert.Equal(new[] { true, false, true, false }, presses);
            Assert.Equal(1f, image.color.r, 3);

            // The drag is passed to the parent ScrollRect: a 60-unit upward move from the press
            // leaves the content at y 60.
            button.OnBeginDrag(tap);
            button.OnDrag(new PointerEventData { pressPosition = tap.position, position = new Vector2(110f, 160f) });
            button.OnEndDrag(tap);
            Assert.Equal(new Vector3(0f, 60f, 0f), scroll.content.localPosition);
        }
    }
}
