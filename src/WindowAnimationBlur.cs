/*
 * Blurs what lies beneath a window by placing a blur camera just below the window's depth. While
 * the new window shows, it fades out the blur beneath the previous post-effect window, and
 * reverses both on hide. OnInit creates the two blur objects once. SetEffect tweens their blurSize
 * through the Windows tweener.
 */
using ObreDor;
using UnityEngine;

public class WindowAnimationBlur : WindowAnimation
{
	public GameObject sourceFirst;
	public GameObject sourceSecond;
	private Blur blurComponentFirst;
	private Blur blurComponentSecond;
	
	public float strength = 3;
	
	public override bool IsSupported()
	{
		return true;
	}
	
	public override bool IsPostEffect()
	{
		return true;
	}

	/// <summary>
	/// Clones both sources under the given transform at zero scale and keeps their Blur components;
	/// it must run before any show or hide.
	/// </summary>
	public override void OnInit(Transform componentsStorage)
	{
		GameObject go = Instantiate(sourceFirst) as GameObject;
		go.transform.parent = componentsStorage;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.zero;
		blurComponentFirst = go.GetComponent<Blur>();

		go = Instantiate(sourceSecond) as GameObject;
		go.transform.parent = componentsStorage;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.zero;
		blurComponentSecond = go.GetComponent<Blur>();
	}
	
	public override void OnStart(Window window, Tweener tweener)
	{
		tweener.removeTweens(window);
	}
	
	public override void OnEnd(Window window, Tweener tweener)
	{
	}
	
	public override void OnReset(Window window, Tweener tweener, bool forward)
	{
		Reset(window, tweener, forward);
	}
	
	/// <summary>
	/// Uses the Windows tweener, not the one passed in; OnHide does the same.
	/// </summary>
	public override void OnShow(Window window, float time, Tweener _tweener)
	{
		SetBlur(window, time, Windows.instance.tweener);
	}
	
	public override void OnHide(Window window, float time, Tweener _tweener)
	{
		UnsetBlur(window, time, Windows.instance.tweener);
	}
	
	public void Reset(Window window, Tweener tweener, bool forward)
	{
	}
	
	/// <summary>
	/// Puts the effect camera at the given depth, cancels its running tweens, and tweens blurSize
	/// from strength*from to strength*to. For example, strength 3 at value 0.5 gives 1.5. A tween
	/// toward 0 disables the component when it completes or is cancelled.
	/// </summary>
	private void SetEffect(Blur comp, float depth, float time, ObreDor.Tweener tweener, float from, float to)
	{
		comp.camera.depth = depth;
		comp.enabled = true;
		
		tweener.removeTweens(comp);
        tweener.addTween(comp, time, from, to)
            .onUpdate((blur, value) =>
            {
                blur.enabled = true;
                blur.blurSize = Mathf.Lerp(0, strength, value);
            })
            .onComplete((blur) =>
            {
                if(to <= 0.0f)
                    comp.enabled = false;
            })
            .onCancel((blur) =>
            {
                if(to<=0.0f)
                    comp.enabled = false;
            })
            .tag(comp);
	}
	
	/// <summary>
	/// Example with windows at depths 20.5 and 21 and a step of 0.5: the first blur moves to 20.75
	/// and rises to full, while the second moves to 20.25, under the lower window, and fades out.
	/// The new window is not yet in the shown list, so the last post-effect window is the one
	/// below; if there is none, the second blur is switched off.
	/// </summary>
	public void SetBlur(Window window, float time, ObreDor.Tweener tweener)
	{
		SetEffect(blurComponentFirst, window.camera.depth - Windows.GetDepthStep() / 2, time, tweener, 0, 1);

		int countWithEffect = Windows.GetCountCreatedWithPostEffect();
		if(countWithEffect > 0)
		{
			Window previousWindow = Windows.GetWindowWithPostEffect(countWithEffect - 1, window);
			
			if (previousWindow != null)
			{
				SetEffect(blurComponentSecond, previousWindow.camera.depth - Windows.GetDepthStep()/ 2, time,
					tweener, 1, 0);
			}
			else
			{
				blurComponentSecond.blurSize = 0;
				blurComponentSecond.enabled = false;
			}
		}
		else
		{
			blurComponentSecond.blurSize = 0;
			blurComponentSecond.enabled = false;
		}
	}
	
	/// <summary>
	/// Reverse of SetBlur. HideInternal has already removed this window from the shown list, so the
	/// last post-effect window is again the one below, and its blur fades back in.
	/// </summary>
	public void UnsetBlur(Window window, float time, ObreDor.Tweener tweener)
	{
		SetEffect(blurComponentFirst, window.camera.depth - Windows.GetDepthStep() / 2, time, tweener, 1, 0);
		
		int countWithEffect = Windows.GetCountCreatedWithPostEffect();
		if (countWithEffect > 0)
		{
			Window previousWindow = Windows.GetWindowWithPostEffect(countWithEffect - 1, window);
			
			if (previousWindow != null)
			{
				SetEffect(blurComponentSecond, previousWindow.camera.depth - Windows.GetDepthStep() / 2, time,
					tweener,0, 1);
			}
			else
			{
				blurComponentSecond.blurSize = 0;
				blurComponentSecond.enabled = false;
			}
		}
		else
		{
			blurComponentSecond.blurSize = 0;
			blurComponentSecond.enabled = false;
		}
	}
}
