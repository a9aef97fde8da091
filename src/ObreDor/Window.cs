/*
 * Manages stacked UI windows. Windows.Show loads a window prefab by type, gives it a camera depth
 * and a z position, and queues it. A queued window is shown only when no other window is shown, or
 * at once when forced. Window.Show runs its Settings' show animations, waits showTime and, for
 * Timed windows, schedules Hide. Hide drops the window from the shown list before animating, then
 * waits hideTime and destroys the object. The destroy handler then shows the next queued window,
 * or turns UI events back on for the top one. The static list and queue are shared by every window
 * and use the single Windows instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ObreDor;
using UnityEngine;
using Camera = UnityEngine.Camera;
using Screen = UnityEngine.Screen;

[ExecuteInEditMode]
public class Window : MonoBehaviourExt
{
	/// <summary>
	/// TurnOffUIEvents and TurnOnUIEvents toggle this camera; when it is null, both do nothing.
	/// </summary>
	public UICamera uiCamera;
	public event Action<Window> OnShowStart;
	public event Action<Window> OnHideStart;
	public event Action<Window> OnShowEnd;
	public event Action<Window> OnHideEnd;
	/// <summary>
	/// Raised only by SendEvent, which passes its argument through unchanged.
	/// </summary>
	public event Action<Window, object> OnManualEvent;

	public string title = string.Empty;
	
	/// <summary>
	/// Seconds that ShowInternal and HideInternal wait between the start and end of the animations;
	/// set by InitOther, and zero when settings.animate is off.
	/// </summary>
	private float showTime, hideTime;

	private ObreDor.WindowType windowType;
	/// <summary>
	/// The context object given to Init; NonSerialized, so Unity does not save it with the prefab.
	/// </summary>
	[NonSerialized] public object fromObjectSystem;
	/// <summary>
	/// Lets Init run once, so later calls, including the one from Show, keep the first type and
	/// context.
	/// </summary>
	private bool inited;

	public Settings settings;
	public UIPanel[] panels;
	public UIPanel[] panelsInner;
	public Transform root;

	[Serializable]
	public class Settings
	{
		public enum Type
		{
			Manual,
			/// <summary>
			/// A Timed window hides itself settings.time seconds after its show animation ends.
			/// </summary>
			Timed
		}

		public bool registerCameraEvents = true;
		public Type type;
		public float time;
		/// <summary>
		/// depthIsStatic keeps the prefab's camera depth instead of taking the next stacked depth
		/// in OnWindowCreate.
		/// </summary>
		public bool depthIsStatic, hideOnNullEvent;

		public bool animate = true;
		/// <summary>
		/// The same value is the duration handed to each animation and, through InitOther, the wait
		/// before the end callbacks.
		/// </summary>
		public float showSpeed = 1;
		public float hideSpeed = 1;
		public WindowAnimation[] windowAnimations;
		public ObreDor.Tweener animationTweener;

		public void ApplyOnShowStart(Window window)
		{
			StartAnimation(window, true);
		}

		public void ApplyOnShowEnd(Window window)
		{
			EndAnimation(window, true);
		}

		public void ApplyOnHideStart(Window window)
		{
			StartAnimation(window, false);
		}

		public void ApplyOnHideEnd(Window window)
		{
			EndAnimation(window, false);
			// Hiding ends by destroying the window, and that destroy is what lets Windows show the
			// next queued window.
			Destroy(window.gameObject);
		}

		/// <summary>
		/// Runs the animations in three passes, so every OnStart, which clears tweens, finishes
		/// before any OnShow or OnHide adds new ones. Does nothing without a tweener or when
		/// animate is off; unsupported animations are skipped.
		/// </summary>
		private void StartAnimation(Window window, bool forward)
		{
			if (!animationTweener)
				return;

			if (animate && forward)
			{
				foreach (WindowAnimation anim in windowAnimations)
				{
					if (anim.IsSupported())
						anim.OnStart(window, animationTweener);
				}

				foreach (WindowAnimation anim in windowAnimations)
				{
					if (anim.IsSupported())
						anim.OnShow(window, showSpeed, animationTweener);
				}

				foreach (WindowAnimation anim in windowAnimations)
				{
					if (anim.IsSupported())
						anim.OnEnd(window, animationTweener);
				}
			}

			if (animate && forward == false)
			{
				foreach (WindowAnimation anim in windowAnimations)
				{
					if (anim.IsSupported())
						anim.OnStart(window, animationTweener);
				}

				foreach (WindowAnimation anim in windowAnimations)
				{
					if (anim.IsSupported())
						anim.OnHide(window, hideSpeed, animationTweener);
				}

				foreach (WindowAnimation anim in windowAnimations)
				{
					if (anim.IsSupported())
						anim.OnEnd(window, animationTweener);
				}
			}
		}

		/// <summary>
		/// Calls OnReset on each supported animation with the direction that just finished.
		/// </summary>
		private void EndAnimation(Window window, bool forward)
		{
			if (!animationTweener)
				return;

			if (animate && forward)
			{
				foreach (WindowAnimation anim in windowAnimations)
				{
					if (anim.IsSupported())
						anim.OnReset(window, animationTweener, forward);
				}
			}

			if (animate && forward == false)
			{
				foreach (WindowAnimation anim in windowAnimations)
				{
					if (anim.IsSupported())
						anim.OnReset(window, animationTweener, forward);
				}
			}
		}
	}

	public string GetTitle()
	{
		return title;
	}

	public ObreDor.WindowType GetWindowType()
	{
		return windowType;
	}

	public void TurnOffUIEvents()
	{
		if (uiCamera != null)
			uiCamera.enabled = false;
	}

	public void TurnOnUIEvents()
	{
		if (uiCamera != null)
			uiCamera.enabled = true;
	}

	/// <summary>
	/// Any two-finger pinch hides the window; the finger positions are ignored.
	/// </summary>
	private void OnPitchHide(Vector2 fingerPos1, Vector2 fingerPos2)
	{
		Hide();
	}

	/// <summary>
	/// Sets one alpha on every outer and inner panel; WindowAnimationAlpha drives this from 0 to 1
	/// and back.
	/// </summary>
	public void SetAlpha(float value)
	{
		foreach (UIPanel panel in panels)
		{
			panel.alpha = value;
		}

		foreach (UIPanel panel in panelsInner)
		{
			panel.alpha = value;
		}
	}

	public void Init(ObreDor.WindowType windowType, object fromObject)
	{
		if (inited)
			return;

		this.windowType = windowType;
		this.fromObjectSystem = fromObject;

		InitOther();

		inited = true;
	}

	private void InitOther()
	{
		showTime = settings.animate ? settings.showSpeed : 0;
		hideTime = settings.animate ? settings.hideSpeed : 0;
	}

	/// <summary>
	/// For windows made by Windows.CreateInstance, Init has already run, so this call changes
	/// nothing.
	/// </summary>
	public void Show()
	{
		Init(windowType, fromObjectSystem);
		StartCoroutine(ShowInternal());
	}

	private IEnumerator ShowInternal()
	{
		if (OnShowStart != null)
			OnShowStart(this);
		settings.ApplyOnShowStart(this);
		yield return new WaitForSeconds(showTime);
		settings.ApplyOnShowEnd(this);
		if (OnShowEnd != null)
			OnShowEnd(this);

		// Only after OnShowEnd listeners have run does a timed window start its own hide
		// countdown.
		if (settings.type == Settings.Type.Timed) Hide(settings.time);
	}

	public void Hide(float delay)
	{
		StartCoroutine(HideInternal(delay));
	}

	public void Hide()
	{
		StartCoroutine(HideInternal());
	}

	/// <summary>
	/// Removes the window from the shown list before waiting, so GetLastWindow and the post-effect
	/// lookups used during the hide animation already treat the window below as the top one. A
	/// negative delay counts as zero.
	/// </summary>
	private IEnumerator HideInternal(float delay = 0.0f)
	{
		Windows.OnWindowHideStart(this);

		if (delay < 0.0f)
			delay = 0.0f;

		if (delay > 0.0f)
			yield return StartCoroutine(WaitForSecondsFixed(delay));

		settings.ApplyOnHideStart(this);
		if (OnHideStart != null)
			OnHideStart(this);
		// The object is destroyed in ApplyOnHideEnd, only after OnHideEnd listeners have run.
		yield return new WaitForSeconds(hideTime);
		if (OnHideEnd != null)
			OnHideEnd(this);
		settings.ApplyOnHideEnd(this);
	}

	public void SendEvent(object obj)
	{
		if (OnManualEvent != null)
			OnManualEvent(this, obj);
	}

	/// <summary>
	/// Binds a window to a callback so it can be raised later without either being passed; a null
	/// action makes Raise do nothing.
	/// </summary>
	public class ManualEvent
	{
		private readonly Window window;
		private readonly Action<Window> action;

		public ManualEvent(Window window, Action<Window> action)
		{
			this.window = window;
			this.action = action;
		}

		public void Raise()
		{
			if (action != null)
				action(window);
		}
	}
}

namespace ObreDor
{
	/// <summary>
	/// Static registry of windows: windowsToWait is the FIFO queue of created but unshown windows,
	/// and windows holds the shown ones with the top last. currentDepth and zPosition grow by their
	/// steps for each created window, so later windows draw over earlier ones.
	/// </summary>
	[ExecuteInEditMode]
	public class Windows : MonoBehaviourExt
	{
		private static LinkedList<Window> windowsToWait = new LinkedList<Window>();
		private static readonly List<Window> windows = new List<Window>();
		/// <summary>
		/// Example: the first window gets depth 20.5 and the second 21; each destroyed window steps
		/// currentDepth back by 0.5.
		/// </summary>
		private float currentDepth = 20, depthStep = 0.5f;
		/// <summary>
		/// Windows are placed at z 1100, 1200 and so on; this value never decreases.
		/// </summary>
		private float zPosition = 1000, zPositionStep = 100;
		public WindowAnimation[] windowAnimations;
		/// <summary>
		/// Resources paths, indexed by the WindowType's integer value.
		/// </summary>
		public string[] typesStrings;
		public Tweener tweener;

		public static Windows instance;

		/// <summary>
		/// Only the first Windows becomes instance. In play mode it lets each supported animation
		/// create its effect objects under this transform.
		/// </summary>
		public void Awake()
		{
			if (instance != null)
				return;

			instance = this;

			if( Application.isPlaying )
			{
				foreach( WindowAnimation animation in windowAnimations )
				{
					if( animation.IsSupported() )
					{
						animation.OnInit( transform ) ;
					}
				}
			}
		}

		private static float GetNextDepth()
		{
			instance.currentDepth += instance.depthStep;
			return instance.currentDepth;
		}
		
		private static Vector3 GetNextPosition()
		{
			instance.zPosition += instance.zPositionStep;
			return new Vector3(0, 0,  instance.zPosition);
		}

		/// <summary>
		/// Counts only shown windows, not queued ones.
		/// </summary>
		public static int GetCountCreatedWithPostEffect()
		{
			return ShownWithPostEffect(null).Count;
		}

		public static int GetCountCreated()
		{
			return windows.Count;
		}

		public static Window GetWindow(int index)
		{
			if (index < 0 || windows.Count <= index)
				return null;

			return windows[index];
		}

		public static Window GetWindowWithPostEffect(int index, Window exclude = null)
		{
			List<Window> found = ShownWithPostEffect(exclude);
			return index >= 0 && index < found.Count ? found[index] : null;
		}

		// The shown windows, bottom first, other than exclude, with a supported post effect among their animations.
		private static List<Window> ShownWithPostEffect(Window exclude)
		{
			return windows.FindAll(w => w != exclude && Array.Exists(w.settings.windowAnimations, a => a.IsSupported() && a.IsPostEffect()));
		}

		public static Window GetLastWindow()
		{
			int length = GetCountCreated();
			return length == 0 ? null : windows[length - 1];
		}

		public static float GetDepthStep()
		{
			return instance.depthStep;
		}

		public static void OnWindowHideStart(Window window)
		{
			windows.Remove(window);
		}

		/// <summary>
		/// Objects that are not Windows are ignored.
		/// </summary>
		public static void OnWindowDestroy(MonoBehaviourExt obj)
		{
			Window window = obj as Window;
			if (window == null)
				return;

			// Undoes the step GetNextDepth took when this window was created.
			instance.currentDepth -= instance.depthStep;

			window.OnDestroyEvent -= OnWindowDestroy;
			int count = windows.Count;

			if (count == 0)
			{
				OnAllWindowsClosed();
			}
			else
			{
				Window lastWindow = windows[count - 1];
				lastWindow.TurnOnUIEvents();
			}
		}

		/// <summary>
		/// With at least two windows shown, turns off UI events for the second from the top.
		/// </summary>
		public static void OnWindowCreate(Window window, object fromObject)
		{
			if (!window.settings.depthIsStatic)
				window.camera.depth = GetNextDepth();
			window.transform.position = GetNextPosition();
			int count = windows.Count;
			
			Window prevWindow = null;
			if (count > 1)
				prevWindow = windows[count - 2];

			if (prevWindow != null)
				prevWindow.TurnOffUIEvents();
		}

		public static void OnAllWindowsClosed()
		{
			ShowNext();
		}

		/// <summary>
		/// The new window is queued last. If a window is already shown and force is false, it is
		/// deactivated and waits. Otherwise ShowNext shows the oldest queued window, which is this
		/// one only when the queue held nothing else.
		/// </summary>
		public static Window Show(WindowType windowType, bool force = false)
		{
			Window windowInstance = CreateInstance(windowType);

			if (GetCountCreated() > 0 && !force)
			{
				windowInstance.gameObject.SetActive(false);
			}
			else
			{
				ShowNext();
			}

			return windowInstance;
		}

		private static void ShowNext()
		{
			if ( windowsToWait.Count <= 0 )
				return;

			Window windowInstance = windowsToWait.First.Value;
			windowsToWait.RemoveFirst();

			// Reactivates windows that Show deactivated while they waited.
			if (!windowInstance.gameObject.activeSelf)
				windowInstance.gameObject.SetActive(true);

			// Shown before it joins the list, so its post effects find the windows below it.
			windowInstance.Show();
			windows.Add(windowInstance);

            GameAnalyticsEvents.ReportWindowOpen(windowInstance.GetWindowType());
		}

		/// <summary>
		/// Loads the prefab at the Resources path stored in typesStrings under the type's integer
		/// value, and clones it.
		/// </summary>
		private static Window Instantiate_INTERNAL(WindowType windowType)
		{
			return Instantiate(Resources.Load<Window>(instance.typesStrings[(int) windowType]));
		}

		private static Window CreateInstance(WindowType windowType)
		{
			Window windowInstance = Instantiate_INTERNAL(windowType);
			windowInstance.OnDestroyEvent += OnWindowDestroy;
			OnWindowCreate(windowInstance, null);
			windowInstance.Init(windowType, null);
			// Keeps the window alive across scene loads until its hide destroys it.
			DontDestroyOnLoad(windowInstance);
			windowsToWait.AddLast(windowInstance) ;
			return windowInstance;
		}
	}
}
