/*
 * Holds the visual parts of a garage car. At Start it finds the body renderer's matching material
 * instance so later colour changes affect this car's body. UpdateDisks destroys the previous rims
 * and places a new rim prefab on each of the four wheel locators, scaled per axle. The static
 * instance points to the most recently awakened car.
 */
using System;
using UnityEngine;
using ObreDor.Constants;
using System.Linq;
using System.Collections.Generic;

public class CarResources : MonoBehaviour {
	public Material bodyMaterial;
	
	public CarVisuals carVisuals;
	
	private DisksSizeParams disksParams;
	
	public Renderer bodyRenderer;
	
	public static CarResources instance;
	
	void Awake() {
		instance = this;
		this.oldrims = new List<Transform>();
		disksParams = gameObject.GetComponent<DisksSizeParams>();
	}
	
	protected virtual void OnDestroy()
	{
		instance = null;
	}
	
	void Start () {
		int index = 0;
		// Get right material from renderer
		if( bodyRenderer == null ) {
			var childs = GetComponentsInChildren<Transform>();
			// With no renderer assigned, the child named exactly "body" is used; First throws if
			// there is no such child.
			bodyRenderer = childs.First(child => child.name.Equals("body")).renderer;
		}
		// The last material whose name starts with the assigned material's name wins; index 0 is
		// used if none matches.
		for (int i = 0; i < bodyRenderer.materials.Length; i++) {
			if (bodyRenderer.materials [i].name.StartsWith (bodyMaterial.name)) {
				index = i;
			}
		}
		foreach (var mat in bodyRenderer.materials) {
			// Each material's shader is looked up again by its own name through Shader.Find.
			mat.shader = Shader.Find(mat.shader.name);
		}
		// From here on, bodyMaterial refers to the renderer's own material instance and no longer
		// to the assigned asset.
		bodyMaterial = bodyRenderer.materials [index];
	}

	List<Transform> oldrims;
	public void UpdateDisks(Transform prefab) {
		if (oldrims.Count > 0) {
			foreach( var rim in oldrims.ToArray() ){
				Destroy( rim.gameObject );	
			}
			oldrims.Clear();
		}
		
		// Both axles use a scale of 0.85 unless a DisksSizeParams component supplies front and
		// rear sizes.
		float szf = 0.85f,
			szr = 0.85f;
		if( disksParams != null ){
			szf = disksParams.frontSize;
			szr = disksParams.rearSize;
		}
		
		oldrims.Add( SwapDisk(carVisuals.MeshFL, prefab, szf) );
		oldrims.Add( SwapDisk(carVisuals.MeshFR, prefab, szf) );
		oldrims.Add( SwapDisk(carVisuals.MeshRL, prefab, szr) );
		oldrims.Add( SwapDisk(carVisuals.MeshRR, prefab, szr) );
	}
	
	Transform SwapDisk( Transform locator, Transform prefab, float size ) {
		locator.RemoveChildren();
		var disk = NGUITools.AddChild(locator.gameObject, prefab.gameObject).transform;
		// The scale is set on the locator, the disk's parent, so it applies to the whole wheel
		// mount.
		disk.parent.localScale = new Vector3(size, size, size);
		return disk;
	}
}
