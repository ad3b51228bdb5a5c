/*
 * Keeps a playlist of five tracks alive across scene loads, plays it in a loop, lets N skip a
 * track and toggles a help label with F1. Start schedules SetMV after one second to set the
 * volumes and start track 0. It schedules Updatee after two seconds, which unlocks the playback
 * logic in Update. The m array needs at least five sources.
 */
using System;
using UnityEngine;

[Serializable]
public class MusicScr : MonoBehaviour
{
	public AudioSource[] m;

	public float MUSICVL;

	public bool MUSICVLC;

	private int n;

	private bool playStarted;

	private bool ishelp;

	public string tx;

	public GUIStyle st;

	public virtual void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);
		Application.runInBackground = true;
	}

	public virtual void Start()
	{
		Invoke("SetMV", 1f);
		Invoke("Updatee", 2f);
	}

	public virtual void SetMV()
	{
		m[0].volume = MUSICVL;
		m[1].volume = MUSICVL;
		m[2].volume = MUSICVL;
		m[3].volume = MUSICVL;
		m[4].volume = MUSICVL;
		m[0].Play();
	}

	public virtual void Update()
	{
		if (playStarted)
		{
			// Setting the public MUSICVLC flag reapplies MUSICVL to all tracks once, then clears
			// the flag.
			if (MUSICVLC)
			{
				m[0].volume = MUSICVL;
				m[1].volume = MUSICVL;
				m[2].volume = MUSICVL;
				m[3].volume = MUSICVL;
				m[4].volume = MUSICVL;
				MUSICVLC = false;
			}
			// When the current track ends, advance n, wrapping from 4 back to 0.
			if (!m[n].isPlaying)
			{
				n++;
				if (n > 4)
				{
					n = 0;
				}
				m[n].Play();
			}
			if (Input.GetKeyDown(KeyCode.N))
			{
				// Stopping everything first ensures only the next track sounds.
				m[0].Stop();
				m[1].Stop();
				m[2].Stop();
				m[3].Stop();
				m[4].Stop();
				n++;
				if (n > 4)
				{
					n = 0;
				}
				m[n].Play();
			}
		}
		if (Input.GetKeyDown(KeyCode.F1))
		{
			if (ishelp)
			{
				ishelp = false;
			}
			else
			{
				ishelp = true;
			}
		}
	}

	public virtual void Updatee()
	{
		playStarted = true;
	}

	public virtual void OnGUI()
	{
		if (ishelp)
		{
			// Centres a 500 by 500 label on screen.
			GUI.Label(new Rect(Screen.width / 2 - 250, Screen.height / 2 - 250, 500f, 500f), tx, st);
		}
	}
}
