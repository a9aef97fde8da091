using UnityEngine;

/// <summary>
/// Attached to UIRoot Tweener
/// used when you need to start and stop coroutines
/// during one frame transition (2 Windows at time e.g.)
/// </summary>
public class UIWindowCoroutines : MonoBehaviour {
	
}
