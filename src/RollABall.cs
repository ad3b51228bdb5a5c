/*
 * Pushes the rigidbody with a force from device tilt, then turns the ball to match the distance it
 * travelled each frame.
 */
using System;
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
		// The X half-extent serves as the radius of this circumference.
		circ = (float)Math.PI * 2f * collider.bounds.extents.x;
		previousPosition = transform.position;
	}

	public virtual void Update()
	{
		tilt.x = -Input.acceleration.y;
		tilt.z = Input.acceleration.x;
		rigidbody.AddForce(tilt * speed * Time.deltaTime);
	}

	public virtual void LateUpdate()
	{
		Vector3 roll = transform.position - previousPosition;
		// Horizontal movement rotated 90 degrees around Y gives the roll axis. Moving one
		// circumference yields 360 degrees.
		roll = new Vector3(roll.z, 0f, -roll.x);
		transform.Rotate(roll / circ * 360f, Space.World);
		previousPosition = transform.position;
	}
}
