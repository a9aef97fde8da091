/*
 * Fades a window in or out by tweening every panel's alpha between 0 and 1 with an OutExpo ease,
 * after clearing the window's running tweens.
 */
using System;
using ObreDor;
using UnityEngine;

public class WindowAnimationAlpha : WindowAnimation
{

	public override void OnStart(Window window, Tweener tweener)
	{
		tweener.removeTweens(window);
	}
	
	public override void OnEnd(Window window, Tweener tweener)
	{
		
	}
	
	public override void OnShow(Window window, float time, Tweener tweener)
	{
		tweener.addTween(window, time, 0, 1)
            .ease(Ease.OutExpo)
            .onUpdate(UPDATE_ALPHA_LINEAR)
            .tag(window);
	}
	
	public override void OnHide(Window window, float time, Tweener tweener)
	{
		tweener.addTween(window, time, 1, 0)
            .ease(Ease.OutExpo)
            .onUpdate(UPDATE_ALPHA_LINEAR)
            .tag(window);
	}

	/// <summary>
	/// Skips windows that are already destroyed, which Unity treats as null.
	/// </summary>
	private Action<Window, float> UPDATE_ALPHA_LINEAR = (Window _window, float value) =>
	{
	    if (_window != null)
	        _window.SetAlpha(value);
	};

}
