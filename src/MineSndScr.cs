/*
 * From Start, copies the SFXVol of the Control on BallMain to this audio source every 0.2 seconds.
 */
using UnityEngine;

[System.Serializable]
public class MineSndScr : MonoBehaviour
{
	private AudioSource source;
	private Control mb ;
	// Use this for initialization
	
	public void Start ()
	{
		source = audio;
		
		mb = GameObject.Find("BallMain").GetComponent(typeof(Control)) as Control;
		
		InvokeRepeating("Updateee",0f,0.2f);

	}
	
	public void Updateee()
	{
	source.volume = mb.SFXVol;
	}
}
