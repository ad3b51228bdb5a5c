/*
 * Pulls bodies inside this trigger toward its center and sets inLunka on BallScript for objects
 * tagged ball.
 */
using UnityEngine;

[System.Serializable]
public class OtherBallsScr : MonoBehaviour {
	public virtual void OnTriggerEnter (Collider col) {
		if (col.tag == "ball") {
			BallScript bs = (BallScript)col.gameObject.GetComponent ("BallScript");
			bs.inLunka = true;
		}
	}

	/// <summary>
	/// Non-kinematic bodies not tagged StopRay are steered toward the center, faster the quicker
	/// they move; at speed 5 and 60 fps the lerp factor is about 0.17. StopRay bodies get an
	/// explosion push instead.
	/// </summary>
	public virtual void OnTriggerStay (Collider col) {
		if (!col.rigidbody.isKinematic)
			if (col.tag != "StopRay")
				col.rigidbody.velocity = Vector3.Lerp (col.rigidbody.velocity, transform.position - col.rigidbody.position, Time.deltaTime * (col.rigidbody.velocity.magnitude * 2));
			else
				col.rigidbody.AddExplosionForce (10, transform.position, 0.0f, 3.0f);
	}
}
