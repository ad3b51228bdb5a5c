/*
 * Spawns a cube when a ball enters this trigger and flashes the light. Entry sets the light target
 * to 5, Update eases intensity toward it at rate 2, and Reint restores the start value 0.1 s
 * later.
 */
using UnityEngine;

[System.Serializable]
public class CubeLev10MakerScr : MonoBehaviour {
	public Transform cube;
	private Light lt;
	private float startLtInt;
	private float newLtInt;

	public virtual void Start () {
		lt = light;
		startLtInt = lt.intensity;
		newLtInt = lt.intensity;
	}

	public virtual void Update () { lt.intensity = Mathf.Lerp (lt.intensity, newLtInt, Time.deltaTime * 2); }
	
	public virtual void OnTriggerEnter (Collider col) {
		if (col.tag == "ball" || col.tag == "ballMain") {
			// Integer Random.Range excludes the top value, so x runs from 68 to 80 and z from -67
			// to -39, at height 40 with a random rotation.
			Instantiate (cube, new Vector3 (Random.Range (68, 81), 40, Random.Range (-67, -38)), Quaternion.Euler (Random.Range (1, 359), Random.Range (1, 359), Random.Range (1, 359)));
			newLtInt = 5;
			Invoke ("Reint", 0.1f);
		}
	}

	public virtual void Reint () { newLtInt = startLtInt; }
}
