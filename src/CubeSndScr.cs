/*
 * When this object hits a StopRay-tagged object, plays the shared CubeSnd sound at that object's
 * position, using SFXVol from BallMain's Control.
 */
using UnityEngine;

[System.Serializable]
public class CubeSndScr : MonoBehaviour {
	private Transform snd;
	private Control mb;

	public virtual void Start () {
		snd = (Transform)GameObject.Find ("CubeSnd").GetComponent (typeof(Transform));
		mb = (Control)GameObject.Find ("BallMain").GetComponent (typeof(Control));
	}

	public virtual void OnCollisionEnter (Collision col) {
		if (col.transform.tag == "StopRay") {
			snd.position = col.transform.position;
			// Volume scales with the other body's speed: 5 units per second at SFXVol 1 gives 0.5.
			snd.audio.volume = col.rigidbody.velocity.magnitude * 0.1f * mb.SFXVol;
			snd.audio.Play ();
		}
	}
}
