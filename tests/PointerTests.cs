/*
 * Tests the pointer and gaze UI: enter/exit controllers and states, tweened and fading alpha,
 * gaze-driven scrolling, a line following rect transforms, touchpad events and on-screen loggers.
 * Track turns event raises into strings in log, so a test can compare the exact order of raises.
 * Pointer handlers all get the one shared PointerEventData; Add and Rect build the GameObjects and
 * RectTransforms, and Run advances frames before each check.
 */
using System.Collections.Generic;
using System.Linq;
using AdvancedUI;
using Ru.Mirefen.AirhockeyVR;
using Ru.Mirefen.AirhockeyVR.UI;
using Ru.Mirefen.AirhockeyVR.UI.LookScroll;
using Ru.Mirefen.SocketMessaging.Tools;
using Ru.Mirefen.Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;
using Touch = OVRTouchpad.TouchEvent;

namespace Tests
{
    public class PointerTests : EngineTest
    {
        /// <summary>
        /// Built without an EventSystem and shared by every pointer call in a test.
        /// </summary>
        private readonly PointerEventData data = new PointerEventData(null);
        private readonly List<string> log = new List<string>();

        /// <summary>
        /// inName and outName let one helper record any pair of events, not only enter and exit.
        /// </summary>
        private void Track(UnityEvent enter, UnityEvent exit, string inName = "in", string outName = "out")
        {
            enter.AddListener(() => log.Add(inName));
            exit.AddListener(() => log.Add(outName));
        }

        private static T Add<T>(string name, GameObject parent = null) where T : Component
        {
            return Create(name, parent).AddComponent<T>();
        }

        private static RectTransform Rect(string name, float width, float height, GameObject parent)
        {
            // Constructing with typeof(RectTransform) makes transform a RectTransform, so the cast
            // holds; SetParent with false keeps the local size and position.
            var rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            rect.sizeDelta = new Vector2(width, height);
            rect.SetParent(parent.transform, false);
            return rect;
        }

        /// Raised once per change of the entered state, relatives' included (each other's too); disabling exits.
        [Fact]
        public void ControllerFollowsOwnAndRelativeStates()
        {
            var group = Add<PointnerEnterExitController>("Group");
            var part = Add<PointnerEnterExitController>("Part");
            group.RelativeControllers = new[] { part };
            part.RelativeControllers = new[] { group };
            Track(group.OnEnter, group.OnExit);
            Run(0.02f);
            // Part's enter enters the group through its relative (in); the group's own enter
            // changes nothing; part's exit leaves the group entered; the group's exit leaves both
            // out (out).
            part.OnPointerEnter(data);
            group.OnPointerEnter(data);
            part.OnPointerExit(data);
            group.OnPointerExit(data);
            part.OnPointerEnter(data);
            // Disabling part while it is entered exits (out); the group's enter gives in, and
            // disabling the group gives the last out.
            part.gameObject.SetActive(false);
            group.OnPointerEnter(data);
            group.gameObject.SetActive(false);
            Assert.Equal(new[] { "in", "out", "in", "out", "in", "out" }, log);
        }

        /// UIZone drives IEnterStateImpl: events only on a change; exit on disable.
        [Fact]
        public void ZoneDrivesEnterStateOnChangesOnly()
        {
            var zone = Add<UIZone>("Zone");
            var state = zone.gameObject.AddComponent<IEnterStateImpl>();
            zone.OnEnter.AddListener(state.OnListButtonEnter);
            zone.OnExit.AddListener(state.OnListButtonExit);
            Track(state.OnEnterEvent, state.OnExitEvent);
            zone.OnPointerEnter(data);
            // A second enter or exit in a row raises nothing.
            zone.OnPointerEnter(data);
            zone.OnPointerExit(data);
            zone.OnPointerExit(data);
            // Setting IsEntered raises the enter, and disabling the shared GameObject then raises
            // the exit, giving the final in and out.
            state.IsEntered = true;
            zone.gameObject.SetActive(false);
            Assert.Equal(new[] { "in", "out", "in", "out" }, log);
        }

        /// Disable clears the entered flag, so an enter after enable raises OnEnter again.
        [Fact]
        public void EnterAfterReEnableRaisesEnter()
        {
            var state = Add<IEnterStateImpl>("Item");
            Track(state.OnEnterEvent, state.OnExitEvent);
            state.OnListButtonEnter();
            // Disabling raises out and clears the flag, so the second enter raises in again.
            state.gameObject.SetActive(false);
            state.gameObject.SetActive(true);
            state.OnListButtonEnter();
            Assert.Equal(new[] { "in", "out", "in" }, log);
        }

        /// Steps per 30 Hz tick from MinAlpha up on enter, back down from there on exit; a destroyed
        /// tweener root is made again.
        [Fact]
        public void ButtonTweenerFadesImageAlphaOnTicks()
        {
            // Destroyed first, so the final check on AlphaTweener's parent shows the root was made
            // again.
            Object.Destroy(TweenerTools.RootTweenerObject);
            var image = Add<Image>("Button");
            var tweener = image.gameObject.AddComponent<ControlButtonTweener>();
            tweener.TargetImage = image;
            tweener.MinAlpha = 0.4f;
            tweener.Speed = 2;
            // The first tick sets MinAlpha 0.4; each tick then moves Speed/30 = 0.0667, so three
            // ticks in 0.1 s give 0.6.
            Run(1 / 30f, 1 / 30f);
            tweener.OnEnter();
            Run(0.1f, 1 / 30f);
            Assert.Equal(0.6f, image.color.a, 3);
            tweener.OnExit();
            // One tick down from 0.6 gives 0.5333, and a second later it rests at MinAlpha 0.4
            // without going below.
            Run(1 / 30f, 1 / 30f);
            Assert.Equal(0.5333f, image.color.a, 3);
            Run(1);
            Assert.Equal(0.4f, image.color.a, 4);
            Assert.True(Object.FindObjectOfType<AlphaTweener>().transform.parent.gameObject);
        }

        /// Disabled: fades out, deactivates at 0; enabled again: fades in.
        [Fact]
        public void FadingAppearanceFadesOutOnDisableAndInOnEnable()
        {
            var panel = Create("Panel");
            var own = panel.AddComponent<CanvasRenderer>();
            var label = Add<Text>("Label", panel).GetComponent<CanvasRenderer>();
            panel.AddComponent<FadingAppearance>().Speed = 2;
            // Deactivating reactivates the panel to fade it; after 0.2 s the child's alpha is
            // mid-fade and equal to the panel's own.
            panel.SetActive(false);
            Run(0.2f);
            Assert.True(panel.activeSelf);
            Assert.InRange(label.GetAlpha(), 0.1f, 0.9f);
            Assert.Equal(own.GetAlpha(), label.GetAlpha());
            // By 0.7 s the alpha reaches 0 and only then does the panel become inactive.
            Run(0.5f);
            Assert.False(panel.activeSelf);
            Assert.Equal(0f, own.GetAlpha());
            panel.SetActive(true);
            Run(0.2f);
            Assert.InRange(label.GetAlpha(), 0.1f, 0.9f);
            Run(0.5f);
            Assert.True(panel.activeSelf);
            Assert.Equal(1f, label.GetAlpha());
        }

        private LookScrollView LookScroll(Vector3 eye, Quaternion look)
        {
            var eyeAnchor = Create("CenterEyeAnchor").transform;
            eyeAnchor.position = eye;
            eyeAnchor.rotation = look;
            var canvas = Create("Canvas");
            // The viewport is 100 by 200 and raised by 20, so gaze heights are measured from y 20.
            var viewport = Rect("Viewport", 100, 200, canvas);
            viewport.anchoredPosition = new Vector2(0, 20);
            var view = Add<LookScrollView>("List", canvas);
            view.LookScrollViewport = viewport.gameObject.AddComponent<LookScrollViewport>();
            view.TargetScrollRect = view.gameObject.AddComponent<ScrollRect>();
            view.Indicator = Rect("Indicator", 10, 10, canvas);
            return view;
        }

        /// Gaze 50 below the centre reads -0.5 while inside: the list scrolls, the indicator follows.
        /// The gaze meets the plane at any length of its direction.
        [Fact]
        public void GazeScrollsListWhilePointerInside()
        {
            Vector3 point;
            // The direction (0, 2, 0) is not of unit length and still meets the plane y 5 at (0,
            // 5, 0).
            Assert.True(MathTools.LinePlaneIntersection(out point, Vector3.zero, new Vector3(0, 2, 0), Vector3.up, new Vector3(0, 5, 0)));
            Assert.Equal(new Vector3(0, 5, 0), point);
            var view = LookScroll(new Vector3(0, 20, -150), Quaternion.Euler(45, 0, 0));
            var viewport = view.LookScrollViewport;
            viewport.OnPointerEnter(data);
            Run(0.5f);
            Assert.Equal(0.75f, view.TargetScrollRect.verticalNormalizedPosition, 3);
            // The indicator sits at Lerp(-88.75, 88.75, 0.75) - 10 = 44.375 - 10 = 34.375.
            Assert.Equal(34.375f, view.Indicator.anchoredPosition.y, 2);
            viewport.OnPointerExit(data);
            Run(0.5f);
            // After exit the gaze no longer scrolls, so the position keeps 0.75.
            Assert.Equal(0.75f, view.TargetScrollRect.verticalNormalizedPosition, 3);
        }

        /// Dead zone; look height clamped to -1..1, position to 0..1.
        [Theory]
        [InlineData(-80, 0.5f, 1f, 0.5f)]
        [InlineData(-400, 0.9f, 0.2f, 0.7f)]
        [InlineData(-400, 0.5f, 1f, 0f)]
        [InlineData(60, 0.5f, 1f, 1f)]
        public void GazeDeadZoneAndClamps(float localY, float start, float seconds, float expected)
        {
            // The eye looks straight ahead at localY + 20, so localY is the gaze height against
            // the viewport centre.
            var view = LookScroll(new Vector3(0, localY + 20, -10), Quaternion.identity);
            view.TargetScrollRect.verticalNormalizedPosition = start;
            view.LookScrollViewport.OnPointerEnter(data);
            // At -400 the look value is clamped, so 0.9 loses 0.2 in 0.2 s, and from 0.5 a full
            // second stops at 0; at -80 the position stays at its start; at 60 it stops at 1.
            Run(seconds);
            Assert.Equal(expected, view.TargetScrollRect.verticalNormalizedPosition, 3);
            // No movement leaves the indicator at 0; otherwise, for example, 0.7 gives Lerp 35.5 -
            // 10 = 25.5.
            var indicator = expected == start ? 0 : Mathf.Lerp(-88.75f, 88.75f, expected) - 10;
            Assert.Equal(indicator, view.Indicator.anchoredPosition.y, 2);
        }

        /// Points follow the rect transforms in the target's parent space, shifted by half its size.
        [Fact]
        public void LineFollowsRectTransforms()
        {
            var canvas = Create("Canvas");
            canvas.transform.position = new Vector3(10, 5, 0);
            canvas.transform.localScale = new Vector3(2, 2, 1);
            var target = Rect("Line", 200, 100, canvas);
            var end = Rect("End", 0, 0, canvas);
            end.localPosition = new Vector3(30, -20, 0);
            var line = target.gameObject.AddComponent<UILineRendererByRectTransforms>();
            line.Target = target;
            line.LineRenderer = target.gameObject.AddComponent<UILineRenderer>();
            // Start at local (0, 0) maps to (100, 50), half of the 200 by 100 target, and End at
            // (30, -20) to (130, 30); the canvas's offset and scale do not change them.
            line.Points = new[] { Rect("Start", 0, 0, canvas), end };
            Run(0.02f);
            Assert.Equal(new[] { new Vector2(100, 50), new Vector2(130, 30) }, line.LineRenderer.Points);
            end.localPosition = new Vector3(-40, 10, 0);
            // The next frame picks up End's new local position: (-40, 10) plus (100, 50) gives
            // (60, 60).
            Run(0.02f);
            Assert.Equal(new Vector2(60, 60), line.LineRenderer.Points[1]);
        }

        /// Gestures reach their events, Escape OnBackButton; single taps count into the text.
        [Fact]
        public void TouchpadEventsReachHelperEvents()
        {
            var helper = Add<OVRTouchpadSimpleHelper>("Touchpad");
            var counter = helper.gameObject.AddComponent<OVRTouchpadTest>();
            counter.DebugText = helper.gameObject.AddComponent<Text>();
            helper.OnSingleTap.AddListener(counter.OnSingleTap);
            Track(helper.OnUp, helper.OnDown, "up", "down");
            Track(helper.OnLeft, helper.OnRight, "left", "right");
            helper.OnBackButton.AddListener(back => log.Add("back"));
            // Down, Up, Right and Left each raise their event in order; the two single taps log
            // nothing but bring the counter's text to 2.
            System.Array.ForEach(new[] { Touch.Down, Touch.SingleTap, Touch.Up, Touch.Right, Touch.SingleTap, Touch.Left }, OVRTouchpad.SimulateTouch);
            EngineHost.PressKeyUp(KeyCode.Escape);
            Run(0.02f);
            Assert.Equal(new[] { "down", "up", "right", "left", "back" }, log);
            Assert.Equal("2", counter.DebugText.text);
        }

        /// Only non-Ok errors are logged, by name; from the 62nd line on each cuts the oldest.
        [Fact]
        public void LoggersLogErrorsByNameAndDropOldestPastSixty()
        {
            var logger = Add<NetworkLogger>("Log");
            logger.DebugText = logger.gameObject.AddComponent<Text>();
            // Ok is not logged; Timeout is logged by name with a leading newline.
            logger.LogNetworkError((byte)NetworkError.Ok, "fine");
            logger.LogNetworkError((byte)NetworkError.Timeout, "lost");
            Assert.Equal("\nError: Timeout - message : lost", logger.DebugText.text);
            // 99 more lines after the error line; only the last 62, 39 through 100, remain, and
            // the error line with its leading newline is gone.
            for (int i = 2; i <= 100; i++)
            {
                logger.Log(i.ToString());
            }
            Assert.Equal(string.Join("\n", Enumerable.Range(39, 62)), logger.DebugText.text);
        }
    }
}
