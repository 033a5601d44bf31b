/*
 * Resets local position, rotation and scale at Awake, then removes this component.
 */
using UnityEngine;

public class ResetTransformOnAwake : MonoBehaviour 
{
	void Awake () 
	{
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		Destroy(this);
	}
}
