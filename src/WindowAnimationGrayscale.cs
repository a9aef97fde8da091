/*
 * Greys out what lies beneath a window by placing a grayscale camera just below the window's
 * depth, and fades out the grayscale beneath the previous post-effect window while the new one
 * shows. Hiding reverses both. OnInit creates the two effect objects once, and SetEffect tweens
 * their strength. Unlike the blur, it clears its own components' tweens in OnStart and uses the
 * tweener passed in.
 */
using ObreDor;
using UnityEngine;

public class WindowAnimationGrayscale : WindowAnimation
{
	public GameObject sourceFirst;
	public GameObject sourceSecond;
	private GrayscaleEffect grayscaleComponentFirst;
	private GrayscaleEffect grayscaleComponentSecond;
	
	public float strength = 1;
	
	public override bool IsPostEffect()
	{
		return true;
	}

	/// <summary>
	/// Clones both sources under the given transform at zero scale and keeps their GrayscaleEffect
	/// components; it must run before any show or hide.
	/// </summary>
	public override void OnInit(Transform componentsStorage)
	{
		GameObject go = Instantiate(sourceFirst) as GameObject;
		go.transform.parent = componentsStorage;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.zero;
		grayscaleComponentFirst = go.GetComponent<GrayscaleEffect>();

		go = Instantiate(sourceSecond) as GameObject;
		go.transform.parent = componentsStorage;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.zero;
		grayscaleComponentSecond = go.GetComponent<GrayscaleEffect>();
	}
	
	/// <summary>
	/// Clears tweens on both effect components rather than on the window, so an unfinished fade
	/// from an earlier show or hide stops here.
	/// </summary>
	public override void OnStart(Window window, Tweener tweener)
	{
		tweener.removeTweens(grayscaleComponentFirst);
		tweener.removeTweens(grayscaleComponentSecond);
	}
	
	public override void OnEnd(Window window, Tweener tweener)
	{
	}
	
	public override void OnReset(Window window, Tweener tweener, bool forward)
	{
		Reset(window, tweener, forward);
	}
	
	public override void OnShow(Window window, float time, ObreDor.Tweener tweener)
	{
		SetGrayscale(window, time, tweener);
	}
	
	public override void OnHide(Window window, float time, ObreDor.Tweener tweener)
	{
		UnsetGrayscale(window, time, tweener);
	}
	
	/// <summary>
	/// Puts the effect camera at the given depth, cancels its running tweens, and tweens strength
	/// from strength*from to strength*to; with the default strength of 1, value 0.3 gives 0.3. A
	/// tween toward 0 disables the component when it completes or is cancelled.
	/// </summary>
	private void SetEffect(GrayscaleEffect comp, float depth, float time, ObreDor.Tweener tweener, float from, float to)
	{
		comp.camera.depth = depth;
		comp.enabled = true;
		
		tweener.removeTweens(comp);
		tweener.addTween(comp, time, from, to)
            .onUpdate((eff, value) =>
            {
                comp.enabled = true;
                comp.strength = Mathf.Lerp(0, strength, value);
            })
            .onComplete((eff) =>
            {
                if(to <= 0.0f)
                    comp.enabled = false;
            })
            .onCancel((eff) =>
            {
                if(to <= 0.0f)
                    comp.enabled = false;
            })
            .tag(comp);
	}
	
	public void Reset(Window window, Tweener tweener, bool forward)
	{
	}
	
	/// <summary>
	/// Example with windows at depths 20.5 and 21 and a step of 0.5: the first effect moves to
	/// 20.75 and rises to full, while the second moves to 20.25 and fades out. The showing window
	/// is not yet in the shown list, so the last post-effect window is the one below; with none,
	/// the second effect is set to zero and switched off.
	/// </summary>
	public void SetGrayscale(Window window, float time, ObreDor.Tweener tweener)
	{
		SetEffect(grayscaleComponentFirst, window.camera.depth - Windows.GetDepthStep() / 2, time, tweener, 0, 1);

		int countWithEffect = Windows.GetCountCreatedWithPostEffect();
		if (countWithEffect > 0)
		{
			Window previousWindow = Windows.GetWindowWithPostEffect(countWithEffect - 1, window);
			
			if (previousWindow != null)
			{
				SetEffect(grayscaleComponentSecond, previousWindow.camera.depth - Windows.GetDepthStep() / 2, time,
					tweener, 1, 0);
			}
			else
			{
				grayscaleComponentSecond.strength = 0;
				grayscaleComponentSecond.enabled = false;
			}
		}
		else
		{
			grayscaleComponentSecond.strength = 0;
			grayscaleComponentSecond.enabled = false;
		}
	}
	
	/// <summary>
	/// Reverse of SetGrayscale. The hiding window has already left the shown list, so the effect
	/// under the window below fades back in while this window's own effect fades out.
	/// </summary>
	public void UnsetGrayscale(Window window, float time, ObreDor.Tweener tweener)
	{
		SetEffect(grayscaleComponentFirst, window.camera.depth - Windows.GetDepthStep() / 2, time, tweener, 1, 0);
		
		int countWithEffect = Windows.GetCountCreatedWithPostEffect();
		if (countWithEffect > 0)
		{
			Window previousWindow = Windows.GetWindowWithPostEffect(countWithEffect - 1, window);
			
			if (previousWindow != null)
			{
				SetEffect(grayscaleComponentSecond, previousWindow.camera.depth - Windows.GetDepthStep() / 2, time,
					tweener,0, 1);
			}
			else
			{
				grayscaleComponentSecond.strength = 0;
				grayscaleComponentSecond.enabled = false;
			}
		}
		else
		{
			grayscaleComponentSecond.strength = 0;
			grayscaleComponentSecond.enabled = false;
		}
	}
}
