/*
 * Each frame it pins the object to a fixed world height and turns it face-down. Its up direction
 * follows the parent's forward direction, or the reverse of it when forward is off, so a shadow
 * stays on the ground while the parent moves.
 */
using UnityEngine;

public class ShadowBob : MonoBehaviourExt {
		
	public float yCoord = 0f;
    public float offset = 0.1f;
	public bool forward = true;
	
	Vector3 earth;
	
	private Vector3 initialPos;

	// Use this for initialization
	void Start () {
		initialPos = this.transform.localPosition;
	}

	// Update is called once per frame
	void Update () {
		// The local position is reset before the world position is read, so the height change does
		// not build up from frame to frame.
		transform.localPosition = initialPos;
		earth = this.transform.position;
		earth.y = yCoord + offset;

		this.transform.position = earth;
		if ( forward ) {
			this.transform.rotation = Quaternion.LookRotation (-Vector3.up, this.transform.parent.forward );
		} else {
			this.transform.rotation = Quaternion.LookRotation (-Vector3.up, -this.transform.parent.forward );
		}
	}
}
