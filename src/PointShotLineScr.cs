/*
 * Bounces a body across the plane by finding each next hit in advance with a raycast. Start aims
 * along (1, 0, 0.5) at speed spd. Each collision reflects the last segment about the stored ray
 * normal, sets the result as velocity and casts again.
 */
using UnityEngine;

[System.Serializable]
public class PointShotLineScr : MonoBehaviour {
	public float spd = 1f;
	private Vector3 dir;
	private RaycastHit hit;
	private Vector3 startPos;
	private float rayLen;
	public float maxRayLen;
	private Vector3[] points;

	public virtual void Start () {
		dir = new Vector3 (1f, 0, 0.5f).normalized * spd;
		startPos = rigidbody.position;
		Physics.Raycast (rigidbody.position, dir, out hit, 50f);
		points = new Vector3[20];
	}

	public virtual void OnCollisionEnter (Collision col) {
		dir = Vector3.Reflect (hit.point - startPos, hit.normal).normalized * spd;
		// y is cleared after scaling, so speed falls below spd whenever the reflection had a
		// vertical part.
		dir.y = 0;
		rigidbody.velocity = dir;
		startPos = rigidbody.position;
		Physics.Raycast (rigidbody.position, dir, out hit, 50f);
	}

	public virtual void OnGUI () {
		// Shows the current direction as a label in the top-left corner.
		GUI.Label (new Rect (10, 10, 100, 100), dir.ToString ());
	}
}
