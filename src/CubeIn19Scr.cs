using UnityEngine;

/// <summary>
/// Spins this object around its local Y axis at spd degrees per second.
/// </summary>
[System.Serializable]
public class CubeIn19Scr : MonoBehaviour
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
		tr.Rotate(0,spd*Time.deltaTime,0);
	}
}
