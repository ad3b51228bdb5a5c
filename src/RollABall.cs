using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(Rigidbody))]
public class RollABall : MonoBehaviour
{
	public Vector3 tilt = Vector3.zero;

	public float speed;

	private float circ;

	private Vector3 previousPosition;

	public virtual void Start()
	{
		// Circumference from the collider's x extent, taken as the radius.
		circ = (float)Math.PI * 2f * ((Component)this).collider.bounds.extents.x;
		previousPosition = ((Component)this).transform.position;
	}

	public virtual void Update()
	{
		// The device tilt maps to world x and z. The force scales with frame time.
		tilt.x = 0f - Input.acceleration.y;
		tilt.z = Input.acceleration.x;
		((Component)this).rigidbody.AddForce(tilt * speed * Time.deltaTime);
	}

	public virtual void LateUpdate()
	{
		Vector3 val = ((Component)this).transform.position - previousPosition;
		// The axis lies perpendicular to the motion. For example, 1 unit along z with radius 0.5
		// gives about 115 degrees about x.
		val = new Vector3(val.z, 0f, 0f - val.x);
		((Component)this).transform.Rotate(val / circ * 360f, Space.World);
		previousPosition = ((Component)this).transform.position;
	}
}
