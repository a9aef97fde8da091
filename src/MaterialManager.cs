/*
 * Changes a car's body paint either at once or animated with HOTween. The animated path copies the
 * body material's current shader values into the public fields, tweens each field toward the
 * target material, and on every update of the colour tween writes all fields back to the body, so
 * the fields hold the in-between state. Static entry points forward to the single instance set in
 * Awake, and each colour change kills the running tweens first, so a new paint replaces an
 * unfinished one. Vinyl textures and wheel disks are set directly without animation.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class MaterialManager : MonoBehaviour
{
	/// <summary>
	/// Ease and length in seconds shared by every tween this class creates.
	/// </summary>
	public static EaseType easeType;
	public static float duration = 0.5f;
	/// <summary>
	/// Car whose body material Change writes to; each colour change sets it before any write.
	/// </summary>
	private CarResources carResources;

	/// <summary>
	/// These fields are the tween targets: HOTween finds each one by the name string passed to
	/// AddTweener, so renaming a field breaks its tween.
	/// </summary>
	[System.NonSerialized]
	public Color color;
	[System.NonSerialized]
	public Color candyColor;
	[System.NonSerialized]
	public float specPower;
	[System.NonSerialized]
	public Color specColor;
	[System.NonSerialized]
	public float fresnelPower;
	[System.NonSerialized]
	public float fresnelScale;
	[System.NonSerialized]
	public float colorFresnelPower;
	[System.NonSerialized]
	public float colorFresnelScale;
	[System.NonSerialized]
	public float reflectionPower;
	[System.NonSerialized]
	public float metallPower;

	public static MaterialManager Instance { get; set; }

	/// <summary>
	/// With force the target values are written at once; otherwise they are animated over duration.
	/// </summary>
	public static void ChangeColorAnimating(CarResources car, Material mat, bool force)
	{
		if (force)
			Instance.ChangeColorImmediateInstance(car, mat);
		else
			Instance.ChangeColorAnimatingInstance(car, mat);
	}

	public static void ChangeVynil(CarResources car, Texture2D texture)
	{
		Instance.ChangeVynilInstance(car, texture);
	}

	/// <summary>
	/// Needs no instance; the car resources replace their own disks.
	/// </summary>
	public static void ChangeDisk(CarResources car, Transform prefab)
	{
        car.UpdateDisks(prefab);
    }

	/// <summary>
	/// A property missing from mat leaves its field at the earlier value.
	/// </summary>
	private void UpdateValues(Material mat)
	{
		if (mat.HasProperty("_Color"))
			color = mat.GetColor("_Color");
		if (mat.HasProperty("_CandyColor"))
			candyColor = mat.GetColor("_CandyColor");
		if (mat.HasProperty("_SpecPower"))
			specPower = mat.GetFloat("_SpecPower");
		if (mat.HasProperty("_SpecColor"))
			specColor = mat.GetColor("_SpecColor");
		if (mat.HasProperty("_Fresnel_pow"))
			fresnelPower = mat.GetFloat("_Fresnel_pow");
		if (mat.HasProperty("_Fresnel_scale"))
			fresnelScale = mat.GetFloat("_Fresnel_scale");
		if (mat.HasProperty("_CFresnel_pow"))
			colorFresnelPower = mat.GetFloat("_CFresnel_pow");
		if (mat.HasProperty("_CFresnel_scale"))
			colorFresnelScale = mat.GetFloat("_CFresnel_scale");
		if (mat.HasProperty("_Reflection_pow"))
			reflectionPower = mat.GetFloat("_Reflection_pow");
		if (mat.HasProperty("_Metall_pow"))
			metallPower = mat.GetFloat("_Metall_pow");
	}

	/// <summary>
	/// Writes every field to the body material, skipping properties its shader lacks; runs on each
	/// update of the colour tween and once in the immediate change.
	/// </summary>
	private void Change()
	{
		Material car = carResources.bodyMaterial;
		{
			UpdateMaterial(car, "_Color", ref color);
			UpdateMaterial(car, "_CandyColor", ref candyColor);
			UpdateMaterial(car, "_SpecPower", ref specPower);
			UpdateMaterial(car, "_SpecColor", ref specColor);
			UpdateMaterial(car, "_Fresnel_pow", ref fresnelPower);
			UpdateMaterial(car, "_Fresnel_scale", ref fresnelScale);
			UpdateMaterial(car, "_CFresnel_pow", ref colorFresnelPower);
			UpdateMaterial(car, "_CFresnel_scale", ref colorFresnelScale);
			UpdateMaterial(car, "_Reflection_pow", ref reflectionPower);
			UpdateMaterial(car, "_Metall_pow", ref metallPower);
		}
	}

	private void UpdateMaterial(Material mat, string propName, ref Color prop)
	{
		if (mat.HasProperty(propName))
			mat.SetColor(propName, prop);
	}

	private void UpdateMaterial(Material mat, string propName, ref float prop)
	{
		if (mat.HasProperty(propName))
			mat.SetFloat(propName, prop);
	}

	/// <summary>
	/// Tweens from the last animated change, kept so the next change can stop them.
	/// </summary>
	private readonly List<Tweener> tweeners = new List<Tweener>();

	private void KillTweeners()
	{
		foreach (Tweener tweener in tweeners)
		{
			tweener.Kill();
		}
		tweeners.Clear();
	}

	/// <summary>
	/// The fields start from the body's current values, so each tween runs from what is shown now
	/// to the target; for example, body _SpecPower 10 and target 30 tween specPower from 10 to 30
	/// over duration.
	/// </summary>
	private void ChangeColorAnimatingInstance(CarResources car, Material mat)
	{
		KillTweeners();
		carResources = car;
		Material matFrom = carResources.bodyMaterial;
		UpdateValues(matFrom);

		AddTweener(mat, "candyColor", "_CandyColor", ref candyColor);
		AddTweener(mat, "specPower", "_SpecPower", ref specPower);
		AddTweener(mat, "specColor", "_SpecColor", ref specColor);
		AddTweener(mat, "fresnelPower", "_Fresnel_pow", ref fresnelPower);
		AddTweener(mat, "fresnelScale", "_Fresnel_scale", ref fresnelScale);
		AddTweener(mat, "colorFresnelPower", "_CFresnel_pow", ref colorFresnelPower);
		AddTweener(mat, "colorFresnelScale", "_CFresnel_scale", ref colorFresnelScale);
		AddTweener(mat, "reflectionPower", "_Reflection_pow", ref reflectionPower);
		AddTweener(mat, "metallPower", "_Metall_pow", ref metallPower);
		// Only this tween calls Change on update, so it runs even when the colour stays; it is added
		// last, after the others are created.
		AddTweener(mat, "color", "_Color", ref color, true);
	}

	/// <summary>
	/// complete marks the tween that also calls Change on each update.
	/// </summary>
	private void AddTweener(Material mat, string varName, string matName, ref Color prop, bool complete = false)
	{
		if (mat.HasProperty(matName))
		{
			Color value = mat.GetColor(matName);
			// Equal start and target values create no tween, except the one that calls Change.
			if (prop != value || complete)
			{
				// varName must equal a field name, because HOTween sets the field by that name.
				var tweenParms = new TweenParms().Prop(varName, value).Ease(easeType);
				if (complete)
					tweenParms = tweenParms.OnUpdate(Change);
				tweeners.Add(HOTween.To(this, duration, tweenParms));
			}
		}
	}

	private void AddTweener(Material mat, string varName, string matName, ref float prop)
	{
		if (mat.HasProperty(matName))
		{
			var value = mat.GetFloat(matName);
			// Exact float comparison: any difference, however small, starts a tween.
			if (value != prop)
			{
				tweeners.Add(HOTween.To(this, duration, new TweenParms().Prop(varName, value).Ease(easeType)));
			}
		}
	}

	private void ChangeVynilInstance(CarResources car, Texture2D texture)
	{
		Material matTo = car.bodyMaterial;
		// Sets the vinyl texture on the body material directly, with no tween.
		matTo.SetTexture("_VinylTex", texture);
	}

	/// <summary>
	/// Stops running tweens, copies the target values into the fields and writes them to the car in
	/// one step.
	/// </summary>
	private void ChangeColorImmediateInstance(CarResources car, Material mat)
	{
		KillTweeners();
		carResources = car;
		// Fields whose property mat lacks keep their earlier values and are written back as they
		// are.
		UpdateValues(mat);
		Change();
	}

	/// <summary>
	/// Copies mat's values into the fields and writes them into car; unlike the static path it
	/// neither kills running tweens nor changes the car that Change writes to.
	/// </summary>
	public void ChangeColorImmediate(Material car, Material mat)
	{
		if (mat.HasProperty("_Color"))
			color = mat.GetColor("_Color");
		if (mat.HasProperty("_CandyColor"))
			candyColor = mat.GetColor("_CandyColor");
		if (mat.HasProperty("_SpecPower"))
			specPower = mat.GetFloat("_SpecPower");
		if (mat.HasProperty("_SpecColor"))
			specColor = mat.GetColor("_SpecColor");
		if (mat.HasProperty("_Fresnel_pow"))
			fresnelPower = mat.GetFloat("_Fresnel_pow");
		if (mat.HasProperty("_Fresnel_scale"))
			fresnelScale = mat.GetFloat("_Fresnel_scale");
		if (mat.HasProperty("_CFresnel_pow"))
			colorFresnelPower = mat.GetFloat("_CFresnel_pow");
		if (mat.HasProperty("_CFresnel_scale"))
			colorFresnelScale = mat.GetFloat("_CFresnel_scale");
		if (mat.HasProperty("_Reflection_pow"))
			reflectionPower = mat.GetFloat("_Reflection_pow");
		if (mat.HasProperty("_Metall_pow"))
			metallPower = mat.GetFloat("_Metall_pow");

		UpdateMaterial(car, "_Color", ref color);
		UpdateMaterial(car, "_CandyColor", ref candyColor);
		UpdateMaterial(car, "_SpecPower", ref specPower);
		UpdateMaterial(car, "_SpecColor", ref specColor);
		UpdateMaterial(car, "_Fresnel_pow", ref fresnelPower);
		UpdateMaterial(car, "_Fresnel_scale", ref fresnelScale);
		UpdateMaterial(car, "_CFresnel_pow", ref colorFresnelPower);
		UpdateMaterial(car, "_CFresnel_scale", ref colorFresnelScale);
		UpdateMaterial(car, "_Reflection_pow", ref reflectionPower);
		UpdateMaterial(car, "_Metall_pow", ref metallPower);
	}

	#region Monobehaviour
	private void Awake()
	{
		Instance = this;
	}

	protected virtual void OnDestroy()
	{
		Instance = null;
	}
	#endregion
}
