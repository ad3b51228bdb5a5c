/*
 * Trigger that kicks slow bodies back out. A body below 0.2 speed gets a random horizontal
 * velocity and a sound, and this object's y scale target drops from 3 to 0.6. addF blocks repeats
 * until AddFtoFalse runs 0.3 s later and restores the target.
 */
using UnityEngine;

[System.Serializable]
public class GlazScr : MonoBehaviour {
	private float newSc = 3;
	private bool addF;
	private Transform snd;
	private Control mb;

	public virtual void Start () {	
		snd = (Transform)GameObject.Find ("GlazSnd").GetComponent (typeof(Transform));
		mb = (Control)GameObject.Find ("BallMain").GetComponent (typeof(Control));
	}

	public virtual void Update () {
		// Eases y scale toward newSc at rate 10 per second.
		float newScaleY = Mathf.Lerp (transform.localScale.y, newSc, Time.deltaTime * 10);
		Vector3 scale = transform.localScale;
		scale.y = newScaleY;
		transform.localScale = scale;
	}

	public virtual void OnTriggerStay (Collider col) {
		if (!(col.rigidbody.velocity.magnitude >= 0.2f) && !addF) {
			snd.position = transform.position;
			snd.audio.volume = mb.SFXVol;
			snd.audio.Play ();
			addF = true;
			col.rigidbody.velocity = new Vector3 (Random.Range (-10, 10), 0, Random.Range (-10, 10));
			newSc = 0.6f;
			Invoke ("AddFtoFalse", 0.3f);
		}
	}

	public virtual void AddFtoFalse () {
		addF = false;
		newSc = 3;
	}
}
