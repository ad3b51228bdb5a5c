using UnityEngine;

/// <summary>
/// Spins this object around its Y axis at spd degrees per second.
/// </summary>
[System.Serializable]
public class CogScr : MonoBehaviour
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
	
	Quaternion t = tr.rotation;
	Vector3 angles = t.eulerAngles;
	// Adds to the Y Euler angle while keeping the other two angles.
	angles.y = tr.rotation.eulerAngles.y + spd*Time.deltaTime;
	t.eulerAngles = angles;
	tr.rotation = t;
	
	}
}
