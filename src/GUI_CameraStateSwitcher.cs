/*
 * Switches the garage camera between an overview and a close-up. Spreading pinch, the F key or
 * Toggle zooms in; narrowing pinch, the G key or Toggle zooms out. Each switch tweens orbit
 * distance, field of view and near clip plane over timeToSwitch seconds with HOTween. Zooming in
 * records which GUI elements were showing and hides them all; zooming out reshows just those. The
 * screenshot button and logo flip on each switch, and zoomedIn makes a repeat in the same
 * direction do nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;

[Serializable]
public class GUI_CameraStateSwitcher : MonoBehaviour
{
    [HideInInspector]
	public enum camState { OUT = 0, IN = 1 };
	
    [HideInInspector] public camState state;

    [HideInInspector]
    public Tweener pinchTweener;
    [HideInInspector]
    public Tweener zoomTweener;
    [HideInInspector]
    public Tweener znearTweener;
	
	public float timeToSwitch = 1.3f;
	public float pinchGestureDistance = 20f;

    public float zoomInFov = 25f;
    public float zoomInDistance = 15f;

	public float zoomOutFov = 24f;
    public float zoomOutDistance = 23f;


    public Showable[] GuiElements;

    /// <summary>
    /// Parallel to GuiElements by index; filled in Start and overwritten on each zoom in.
    /// </summary>
    private List<bool> showableStates;

    [HideInInspector] public Tweener[] topElementsTweener;
    [HideInInspector] public Tweener[] bottomElementsTweener;
    [HideInInspector] public Tweener[] leftElementsTweener;
    [HideInInspector] public Tweener[] rightElementsTweener;    
    [HideInInspector] public Camera cam;

    public Showable screenShotButton;
    public Showable LogoTexture;
    
    /// <summary>
    /// Guards PinchUp and PinchDown; state is set alongside it and is what Toggle reads.
    /// </summary>
    private bool zoomedIn = false;

    void Update()
    {
        // Keyboard shortcuts: F zooms in, G zooms out, each through the same guarded methods.
        if (UnityEngine.Input.GetKeyDown(KeyCode.F))
        {
            PinchUp();
        }
        if (UnityEngine.Input.GetKeyDown(KeyCode.G))
        {
            PinchDown();
        }
    }
	
	void Start ()
	{
		state = camState.OUT;
		showableStates = new List<bool>();
		foreach (Showable shw in GuiElements)
		{
			showableStates.Add(shw.showed);
		}
        cam = Camera.main;


        // The close-up field of view narrows by aspect. From 1.3 to 1.45 it stays unchanged, from
        // 1.45 to 1.7 it loses 2, and any other aspect, portrait included, loses 6. For example,
        // 1136x640 gives 1.775, so 25 becomes 19.
        float aspect = (float)Screen.width / (float)Screen.height;
        // iPad
        if (aspect > 1.3f && aspect < 1.45f)
        {
            // nothing
        }
        else if (aspect >= 1.45f && aspect < 1.7f)
        {
            // iPhone 5
            zoomInFov -= 2f;
        }
        else
        {
            zoomInFov -= 6f;
        }
	}

	void OnEnable()
	{		
        // Pinch handlers are bound while enabled and unbound in OnDisable.
        FingerGestures.OnPinchBegin += FingerGestures_OnPinchBegin;
		
        FingerGestures.OnPinchEnd += FingerGestures_OnPinchEnd;
	}

    /// <summary>
    /// Finger positions at pinch start, compared against the end positions in
    /// FingerGestures_OnPinchEnd.
    /// </summary>
    Vector2 pinchBegin_1;
    Vector2 pinchBegin_2;

    void FingerGestures_OnPinchBegin(Vector2 fingerPos1, Vector2 fingerPos2)
    {
        pinchBegin_1 = fingerPos1;
        pinchBegin_2 = fingerPos2;
    }

    void FingerGestures_OnPinchEnd(Vector2 fingerPos1, Vector2 fingerPos2)
    {
        // A growing distance zooms in; equal or shrinking zooms out. For example, 100 to 150
        // pixels zooms in.
        float distanceOne = Vector2.Distance(pinchBegin_1, pinchBegin_2);
        float distanceTwo = Vector2.Distance(fingerPos1, fingerPos2);

        if (distanceOne < distanceTwo)
        {
            PinchUp();
        }
        else
	    {
            PinchDown();
	    }
	}
	
	void OnDisable()
	{
		FingerGestures.OnPinchBegin -= FingerGestures_OnPinchBegin;
		
		FingerGestures.OnPinchEnd -= FingerGestures_OnPinchEnd;
	}
	
	public void Toggle()
	{
		// state picks the direction; the called method still checks zoomedIn.
		if (state == camState.IN) PinchDown();
		else PinchUp ();
	}

    /// <summary>
    /// Flips both the screenshot button and the logo, keyed on the button's current visibility.
    /// </summary>
    void careTakeScreenshotButton()
    {
        if (screenShotButton != null)
        {
            if (screenShotButton.showed)
            {
                screenShotButton.Hide();
                LogoTexture.Hide();
            }
            else
            {
                screenShotButton.Show();
                LogoTexture.Show();
            }
        }
    }
	
	void PinchUp()
    {
        if (zoomedIn) return;

		state = camState.IN;
        cameraOrbitGarage theCamera = cam.GetComponent<cameraOrbitGarage>();
        pinchTweener = HOTween.To(theCamera, timeToSwitch, new TweenParms().Prop("distance", zoomInDistance));
        zoomTweener = HOTween.To(cam.camera, timeToSwitch, new TweenParms().Prop("fieldOfView", zoomInFov) );
        // The near clip plane goes to 1 close up and 8 zoomed out, so nearby geometry is not
        // clipped in the close-up.
        znearTweener = HOTween.To(cam.camera, timeToSwitch, new TweenParms().Prop("nearClipPlane", 1));

		int i = 0;
		foreach (Showable shw in GuiElements)
		{
			// Visibility is recorded before hiding so that PinchDown restores only elements that
			// were showing.
			showableStates[i++] = shw.showed;
			shw.Hide();
		}

        zoomedIn = true;

        careTakeScreenshotButton();
    }
	
	void PinchDown()
    {
        if (!zoomedIn) return;

		state = camState.OUT;
        cameraOrbitGarage theCamera = cam.GetComponent<cameraOrbitGarage>();
        pinchTweener = HOTween.To(theCamera, timeToSwitch, new TweenParms().Prop("distance", zoomOutDistance));
        zoomTweener = HOTween.To(cam.camera, timeToSwitch, new TweenParms().Prop("fieldOfView", zoomOutFov));
        znearTweener = HOTween.To(cam.camera, timeToSwitch, new TweenParms().Prop("nearClipPlane", 8));

		int i = 0;
		foreach (Showable shw in GuiElements)
		{
			if (showableStates[i++]) shw.Show();
		}

        zoomedIn = false;
        careTakeScreenshotButton();
	}
}
