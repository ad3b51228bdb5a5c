/*
 * Destroys any object on layer 13 that enters this trigger.
 */
using UnityEngine;

[System.Serializable]
public class PlitiDestroyerScr : MonoBehaviour
{
	
	public void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.layer == 13)
		Destroy(col.gameObject);
	}
}
