/*
 * Fades this object's light toward zero and destroys the object three seconds after Start.
 */
using UnityEngine;

[System.Serializable]
public class MineExpScr : MonoBehaviour
{
	public void Start ()
	{
		Invoke("Dest", 3);
	}
	
	
	public void Update ()
	{
		light.intensity = Mathf.Lerp (light.intensity, 0, Time.deltaTime * 2);
	}
	
	public void Dest()
	{
		Destroy(gameObject);
	}
}
