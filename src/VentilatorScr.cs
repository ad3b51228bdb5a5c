using UnityEngine;

/// <summary>
/// Spins the object around a diagonal axis in the X-Z plane through its own position, at spd
/// degrees per second.
/// </summary>
[System.Serializable]
public class VentilatorScr : MonoBehaviour
{
	public float spd = 1;
	
	private Transform tr;
	// Use this for initialization
	public void Start ()
	{
		tr = transform;
	}
	
	
	// Update is called once per frame
	public void Update ()
	{
		tr.RotateAround(tr.position, new Vector3(1,0,1), spd * Time.deltaTime);
	}
}
