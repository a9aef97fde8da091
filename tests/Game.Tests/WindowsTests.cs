/*
 * Tests for the window stack. Each window test builds a Windows host with a tweener and prefab
 * paths, registers window prefabs under those paths, and drives them by sending OnClick or calling
 * Windows directly. It then advances frames and checks panel alpha, camera depth, z position,
 * destruction and analytics events. Scene must run before Prefab, because Prefab hands each window
 * the tweener that Scene created. One test covers the Tweener on its own, and one covers pausing a
 * race.
 */
using System;
using System.Linq;
using System.Reflection;
using ObreDor;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Windows as a scene holds them: the Windows object with its tweener and prefab paths, window
    /// prefabs with a panel that the alpha animation fades over half a second.
    /// </summary>
    public class WindowsTests : GameTest
    {
        /// <summary>
        /// Used as both show and hide speed. The tests sample alpha a few frames into a fade,
        /// expecting it below 1, and again after more frames, expecting exactly 1.
        /// </summary>
        private const float Speed = 0.5f;
        private GameObject host;
        /// <summary>
        /// Set by Scene and read by Prefab; it is still null if Prefab runs first.
        /// </summary>
        private Tweener tweener;
        private WindowAnimationAlpha alpha;

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own alpha animation.
        /// Every prefab given no other animation shares it.
        /// </summary>
        public WindowsTests()
        {
            alpha = EngineHost.NewPrefab("Animations").AddComponent<WindowAnimationAlpha>();
        }

        /// <summary>The Windows object, its effects made from animations.</summary>
        private void Scene(params WindowAnimation[] animations)
        {
            host = new GameObject("Windows");
            host.SetActive(false);
            Windows windows = host.AddComponent<Windows>();
            windows.tweener = tweener = host.AddComponent<Tweener>();
            windows.windowAnimations = animations;
            windows.typesStrings = Enum.GetNames(typeof(WindowType)).Select(n => "Windows/" + n).ToArray();
            host.SetActive(true);
        }

        /// <summary>A window prefab where typesStrings points; hideAfter > 0 makes it a timed window.</summary>
        private Window Prefab(WindowType type, float hideAfter = 0, WindowAnimation animation = null)
        {
            GameObject prefab = EngineHost.NewPrefab(type.ToString());
            prefab.AddComponent<Camera>();
            Window window = prefab.AddComponent<Window>();
            // The only panel is the UIPanel on the prefab root, which is the one Alpha reads.
            window.panels = new[] { prefab.AddComponent<UIPanel>() };
            window.panelsInner = new UIPanel[0];
            // A hideAfter of 0 gives a Manual window with time 0. Prefab(WaitWindow, 1) gives a
            // Timed window with time 1.
            window.settings = new Window.Settings
            {
                type = hideAfter > 0 ? Window.Settings.Type.Timed : Window.Settings.Type.Manual,
                time = hideAfter,
                showSpeed = Speed,
                hideSpeed = Speed,
                windowAnimations = new WindowAnimation[] { animation ?? alpha },
                animationTweener = tweener
            };
            EngineHost.RegisterResource("Windows/" + type, prefab);
            return window;
        }

        private static float Alpha(Window window)
        {
            return window.GetComponent<UIPanel>().alpha;
        }

        [Fact]
        public void AClickShowsTheWindowFromItsPrefabFadingInOnTopAndReportsIt()
        {
            Scene();
            Prefab(WindowType.OkWindow);
            ShowWindowOnClick button = Add<ShowWindowOnClick>();
            button.windowType = WindowType.OkWindow;

            // SendMessage calls the button's OnClick method by name.
            button.gameObject.SendMessage("OnClick");
            Window window = Windows.GetLastWindow();
            Frames(1);
            float fading = Alpha(window);
            Frames(10);

            // The first window shown is expected at depth 20.5 and z 1100. The later tests measure
            // other windows relative to these values.
            Assert.Equal("OkWindow(Clone)", window.gameObject.name);
            Assert.Equal(20.5f, window.camera.depth);
            Assert.Equal(1100f, window.transform.position.z);
            Assert.True(fading < 1);
            Assert.Equal(1f, Alpha(window));
            Assert.Equal("OkWindow", UnityAnalytics.Events.Single(e => e.Key == "opened window").Value["window"]);
        }

        [Fact]
        public void ASecondWindowWaitsAndComesUpShownWhenTheFirstIsHidden()
        {
            Scene();
            Prefab(WindowType.OkWindow);
            Prefab(WindowType.WaitWindow);
            Window first = Windows.Show(WindowType.OkWindow);
            Window second = Windows.Show(WindowType.WaitWindow);
            Frames(10);
            // While the first window is up, the second exists but stays inactive and is not
            // counted as created.
            Assert.False(second.gameObject.activeSelf);
            Assert.Equal(1, Windows.GetCountCreated());

            Add<HideLastWindow>().gameObject.SendMessage("OnClick");
            Frames(5);
            float fading = Alpha(second);
            Frames(10);

            // Unity's overloaded == is true for a destroyed object even though the C# reference
            // remains, so Assert.Null would not detect destruction here.
            Assert.True(first == null);
            Assert.Same(second, Windows.GetLastWindow());
            Assert.True(fading < 1);
            Assert.Equal(1f, Alpha(second));
            Assert.Equal(2, UnityAnalytics.Events.Count(e => e.Key == "opened window"));
        }

        [Fact]
        public void AForcedWindowComesUpAtOnceAboveTheShownOne()
        {
            Scene();
            Prefab(WindowType.OkWindow);
            Prefab(WindowType.WaitWindow);
            Window first = Windows.Show(WindowType.OkWindow);

            Window second = Windows.Show(WindowType.WaitWindow, true);

            Assert.Equal(2, Windows.GetCountCreated());
            Assert.Same(second, Windows.GetLastWindow());
            // With the first window at 20.5 and 1100, as in the click test, the forced one is
            // expected at depth 21 and z 1200.
            Assert.Equal(first.camera.depth + 0.5f, second.camera.depth);
            Assert.Equal(first.transform.position.z + 100, second.transform.position.z);
        }

        [Fact]
        public void AHideWithADelayWaitsInRealTimeThenFadesAndDestroysTheWindow()
        {
            Scene();
            Prefab(WindowType.OkWindow);
            ButtonHideWindow button = Add<ButtonHideWindow>();
            button.window = Windows.Show(WindowType.OkWindow);
            button.delay = 1;
            Frames(10);

            button.gameObject.SendMessage("OnClick");
            Frames(8);
            // Eight frames after the click the delay has not yet run out, so alpha is expected to
            // still be 1.
            float waiting = Alpha(button.window);
            // The delay runs on while the game is paused.
            Time.timeScale = 0;
            Frames(3);
            float fading = Alpha(button.window);
            // Time.timeScale is global, so it is put back before the remaining frames and before
            // other tests run.
            Time.timeScale = 1;
            Frames(6);

            Assert.Null(Windows.GetLastWindow());
            Assert.Equal(1f, waiting);
            Assert.True(fading < 1);
            Assert.True(button.window == null);
        }

        [Fact]
        public void ATimedWindowHidesItselfAfterItsTime()
        {
            Scene();
            Prefab(WindowType.WaitWindow, 1);
            Window window = Windows.Show(WindowType.WaitWindow);

            Frames(14);
            float beforeHiding = window != null ? Alpha(window) : 0;
            Frames(8);

            Assert.Equal(1f, beforeHiding);
            Assert.True(window == null);
            Assert.Equal(0, Windows.GetCountCreated());
        }

        [Fact]
        public void TheBlurUnderTheWindowBelowFadesOutWhileOneShowsAboveAndBackWhenItHides()
        {
            WindowAnimationBlur blur = EngineHost.NewPrefab("Blur").AddComponent<WindowAnimationBlur>();
            blur.sourceFirst = EffectPrefab();
            blur.sourceSecond = EffectPrefab();
            Scene(blur);
            // Read after Scene, so these are the effects Windows created from sourceFirst and
            // sourceSecond. The asserts treat effects[0] as the upper blur and effects[1] as the
            // lower one.
            Blur[] effects = host.GetComponentsInChildren<Blur>();
            Prefab(WindowType.OkWindow, 0, blur);
            Prefab(WindowType.WaitWindow, 0, blur);
            Window below = Windows.Show(WindowType.OkWindow);
            Frames(10);

            Window above = Windows.Show(WindowType.WaitWindow, true);
            // Each effect camera is expected a quarter step under its window. For example, with
            // the lower window at 20.5 and the upper at 21, effects[0] sits at 20.75 and
            // effects[1] at 20.25.
            float[] expected = { above.camera.depth - 0.25f, blur.strength, below.camera.depth - 0.25f };
            Frames(10);
            float[] shown = { effects[0].camera.depth, effects[0].blurSize, effects[1].camera.depth };
            // Captured while the upper window is shown; the lower blur is expected to be off at
            // that point.
            bool belowBlurred = effects[1].enabled;
            above.Hide();
            Frames(10);

            Assert.Equal(expected, shown);
            Assert.False(belowBlurred);
            Assert.True(effects[1].enabled);
            Assert.Equal(blur.strength, effects[1].blurSize);
            Assert.False(effects[0].enabled);
        }

        private static GameObject EffectPrefab()
        {
            GameObject effect = EngineHost.NewPrefab("Effect");
            effect.AddComponent<Camera>();
            effect.AddComponent<Blur>();
            return effect;
        }

        [Fact]
        public void TheWaiterKeepsOneLoadingWindowAndADialogReplacesItAndAnyEarlierDialog()
        {
            WindowsScene(WindowType.WaitWindow, WindowType.OkWindow);
            Add<GUIWaiter>();
            GUIWaiter.Instance.ShowLoading();
            Window loading = Windows.GetLastWindow();
            GUIWaiter.Instance.ShowLoading();
            int loadings = Windows.GetCountCreated();
            GUIWaiter.Instance.ShowDialog();
            Window dialog = Windows.GetLastWindow();
            GUIWaiter.Instance.ShowDialog();
            Frames(5);

            Assert.Equal(1, loadings);
            Assert.True(loading == null && dialog == null);
            Assert.Equal(1, Windows.GetCountCreated());
            Assert.Equal(WindowType.OkWindow, Shown());
        }

        [Fact]
        public void RemovingTweensByTagCancelsThemWhileOthersRunToTheirEnd()
        {
            Tweener tweens = Add<Tweener>();
            object tagA = new object(), tagB = new object();
            string log = "";
            float a = 0, b = 0, bHalfway = 0;
            // Both tweens run from 0 to 10. Tween a uses the default easing and logs both cancel
            // and complete; tween b uses OutExpo and logs only complete.
            tweens.addTween("a", 1, 0, 10).onUpdate((t, v) => a = v).onCancel(t => log += "cancel " + t).onComplete(t => log += "complete " + t).tag(tagA);
            tweens.addTween("b", 1, 0, 10).ease(Ease.OutExpo).onUpdate((t, v) => b = v).onComplete(t => log += "complete " + t).tag(tagB);

            Frames(5);
            float aHalfway = a;
            bHalfway = b;
            // Removing tagA stops only tween a. It logs "cancel a" and never reaches onComplete,
            // while b keeps running to 10.
            tweens.removeTweens(tagA);
            Frames(6);

            // Five frames is half the duration, so linear a reads 5. OutExpo at t = 0.5 gives 10 ×
            // (1 − 2^(−10 × 0.5)) = 10 × (1 − 2^−5) = 9.6875.
            Assert.Equal(5f, aHalfway, 3);
            Assert.Equal(10 * (1 - Math.Pow(2, -5)), bHalfway, 3);
            Assert.Equal(aHalfway, a);
            Assert.Equal(10f, b);
            // The log entries are joined without a separator, so the cancel of a followed by the
            // completion of b reads "cancel acomplete b".
            Assert.Equal("cancel acomplete b", log);
        }

        [Fact]
        public void PausingShowsThePauseWindowAndResumingHidesIt()
        {
            Scene();
            Prefab(WindowType.GamePause);
            // Starting a race gives RaceManager a CurrentRace whose status pausing can change.
            DataModel.RaceManager.StartRace();

            Unpause.PauseGame(true);
            Frames(10);
            Window pause = Windows.GetLastWindow();
            // The status and time scale are read before clicking Unpause, which destroys the pause
            // window and restores the time scale.
            RaceState paused = DataModel.RaceManager.CurrentRace.Status;
            float pausedScale = Time.timeScale;
            Add<Unpause>().gameObject.SendMessage("OnClick");
            Frames(10);

            Assert.Equal(WindowType.GamePause, pause.GetWindowType());
            Assert.Equal(RaceState.Paused, paused);
            Assert.Equal(0f, pausedScale);
            Assert.True(pause == null);
            Assert.Equal(1f, Time.timeScale);
            Assert.NotEqual(RaceState.Paused, DataModel.RaceManager.CurrentRace.Status);
        }
    }
}
