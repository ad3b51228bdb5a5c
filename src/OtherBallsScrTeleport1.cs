/*
 * Moves a body between paired points; releasePoint names the partner, whose script Start looks up.
 * Entering starts particles and widens the light on both, and dims BallMain's light with inTrig
 * set. After 1 s inside, Release arms the jump, and OnTriggerStay moves the body to the partner
 * with releaseDir as its velocity. The partner's collider stays off for 3 s so the body is not
 * sent straight back, and leaving early cancels the jump.
 */
using UnityEngine;

[System.Serializable]
public class OtherBallsScrTeleport1 : MonoBehaviour {
	public Transform releasePoint;
	public Vector3 releaseDir;
	private bool toRelease;
	private bool enableCol;
	private ParticleSystem ps;
	private bool stopEmit;
	private Light lt;
	public float newLtRange;
	private float startLtRange;
	private OtherBallsScrTeleport1 rps;
	public float mainBallLtNewInt = 1;
	private Control mainBallLt;

	public virtual void Start () {
		ps = (ParticleSystem)gameObject.GetComponentInChildren (typeof(ParticleSystem));
		ps.enableEmission = false;
		lt = (Light)gameObject.GetComponent (typeof(Light));
		newLtRange = lt.range;
		startLtRange = newLtRange;
		rps = (OtherBallsScrTeleport1)releasePoint.gameObject.GetComponent ("OtherBallsScrTeleport1");
		mainBallLt = (Control)GameObject.Find ("BallMain").GetComponent ("Control");
		mainBallLtNewInt = 1;
	}

	public virtual void OnTriggerEnter (Collider col) {
		Invoke ("Release", 1.0f);
		ps.enableEmission = true;
		((ParticleSystem)releasePoint.GetComponentInChildren (typeof(ParticleSystem))).enableEmission = true;
		newLtRange = 15;
		rps.newLtRange = 15;
		mainBallLt.newLtInt = 0;
		mainBallLt.inTrig = true;
		rps.mainBallLtNewInt = 0;
	}
	
	public virtual void OnTriggerStay (Collider col) {
		// Draws the body toward the center while the jump is pending.
		col.rigidbody.velocity = Vector3.Lerp (col.rigidbody.velocity, transform.position - col.rigidbody.position, Time.deltaTime * (col.rigidbody.velocity.magnitude * 2));
		if (toRelease) {
			releasePoint.collider.enabled = false;
			Invoke ("ColliderOn", 3);
			col.rigidbody.position = releasePoint.position;
			col.rigidbody.velocity = releaseDir;
			toRelease = false;
		}
	}
	
	public virtual void OnTriggerExit (Collider col) {
		CancelInvoke ("Release");
		toRelease = false;
	}
	
	public virtual void Release () { toRelease = true; }
	public virtual void ColliderOn () { enableCol = true; }
	
	public virtual void Update () {
		// The partner collider is switched back on here, in Update, after ColliderOn sets the
		// flag.
		if (enableCol) {
			enableCol = false;
			releasePoint.collider.enabled = true;
		}
		// stopEmit keeps this from rescheduling every frame; StopEmit, 1.3 s later, ends emission,
		// restores the light range and clears inTrig.
		if (!stopEmit && ps.enableEmission) {
			stopEmit = true;
			Invoke ("StopEmit", 1.3f);
			Invoke ("StopEmit1", 3.3f);
		}
		lt.range = Mathf.Lerp (lt.range, newLtRange, Time.deltaTime * 2);
	}
	
	public virtual void StopEmit () {
		stopEmit = false;
		ps.enableEmission = false;
		newLtRange = startLtRange;
		mainBallLt.inTrig = false;
	}

	public virtual void StopEmit1 () {
	}
}
