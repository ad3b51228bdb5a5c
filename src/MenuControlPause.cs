/*
 * Runs a pause options menu that takes input only while the pause flag of the Control on BallMain
 * is set. Start reads the current resolution, anti-aliasing, vSync and saved volumes, shows them
 * on text meshes and places two side cursors. Update moves a vertical selector over six rows and
 * changes the chosen row's value with A/D or with clicks. Settings are held locally until Escape
 * applies and saves them. Music volume reaches MusicScr every paused frame. All three cursors ease
 * by real elapsed time.
 */
using UnityEngine;

[System.Serializable]
public class MenuControlPause : MonoBehaviour
{
	public Texture curtex;
	private RaycastHit hit;
	/// <summary>
	/// Row heights, indexed by curPos.
	/// </summary>
	private float[] MainMenuY1;
	private int curPos;
	private float newCurPos;
	private TextMesh resText;
	/// <summary>
	/// Available resolutions; resCurrent is the shown choice and oldRes the one last applied.
	/// </summary>
	private Resolution[] reses;
	private int resTotal;
	private int resCurrent;
	private int oldRes;
	private int f;
	
	private Transform AAcur;
	/// <summary>
	/// Cursor x for indices 0 to 3, which map to antiAliasing 0, 2, 4 and 8 in Start and on Escape.
	/// </summary>
	private float[] AAcurX;
	private int AAcurPos;
	private float AAcurNewPos;
	
	private Transform VScur;
	/// <summary>
	/// Cursor x for indices 0 and 1; the index is used directly as vSyncCount.
	/// </summary>
	private float[] VScurX;
	private int VScurPos;
	private float VScurNewPos;
	
	private float MusicVol = 1;
	private float SFXVol = 1;
	private TextMesh MVText;
	private TextMesh SVText;
	private Control mb;
	private Camera cam;
	
	/// <summary>
	/// Real time at the end of the previous Update; the easing uses the time elapsed since then.
	/// </summary>
	private double lrt;
	
	private MusicScr msc;	

	public void Start ()
	{
		MainMenuY1 = new float[7];
		MainMenuY1[0] = 4.154052f;
		MainMenuY1[1] = 3.386876f;
		MainMenuY1[2] = 2.584792f;
		MainMenuY1[3] = 1.101419f;
		MainMenuY1[4] = 0.3840904f;
		MainMenuY1[5] = -1.87127f;
		MainMenuY1[6] = -2.638582f;

		Vector3 pos = transform.position;
		pos.y = MainMenuY1[curPos];
		transform.position = pos;
		newCurPos = MainMenuY1[curPos];
		
		
		reses = Screen.resolutions;
		resTotal = reses.Length;
		
		resText = GameObject.Find("ResolutionText").GetComponent(typeof(TextMesh)) as TextMesh;
		
		// Takes the first entry whose width and height match the current resolution; with no
		// match, resCurrent stays 0.
		for(int i = 0; i < resTotal; i++)
		if(reses[i].width == Screen.currentResolution.width)
		if(reses[i].height == Screen.currentResolution.height)
		{
			resCurrent = i;
			break;
		}
		
		resText.text = reses[resCurrent].width.ToString() + "x" + reses[resCurrent].height.ToString();
		
		
		AAcur = GameObject.Find("CursorAA").GetComponent(typeof(Transform)) as Transform;
		AAcurX = new float[] {20.3423f,21.49049f,22.63549f,23.71703f};
		
		// Any anti-aliasing level other than 0, 2, 4 or 8 leaves the cursor at index 0.
		if(QualitySettings.antiAliasing == 0) AAcurPos = 0;
		if(QualitySettings.antiAliasing == 2) AAcurPos = 1;
		if(QualitySettings.antiAliasing == 4) AAcurPos = 2;
		if(QualitySettings.antiAliasing == 8) AAcurPos = 3;
		
		Vector3 aaPos = AAcur.position;
		aaPos.x = AAcurX[AAcurPos];
		AAcur.position = aaPos;
		
		AAcurNewPos = AAcurX[AAcurPos];
		
		VScur = GameObject.Find("CursorVS").GetComponent(typeof(Transform)) as Transform;

		VScurX = new float[] {22.16733f,20.34395f};
		
		// A vSyncCount other than 0 or 1 leaves the index at 0.
		if(QualitySettings.vSyncCount == 0) VScurPos = 0;
		if(QualitySettings.vSyncCount == 1) VScurPos = 1;
		
		Vector3 vsPos = VScur.position;
		vsPos.x = VScurX[VScurPos];
		VScur.position = vsPos;
		
		VScurNewPos = VScurX[VScurPos];

		// Before the first save both volumes keep their default of 1.
		if(PlayerPrefs.HasKey("MUSV")) MusicVol = PlayerPrefs.GetFloat("MUSV");
		if(PlayerPrefs.HasKey("SFXV")) SFXVol = PlayerPrefs.GetFloat("SFXV");
		
		MVText = GameObject.Find("MusicVolText").GetComponent(typeof(TextMesh)) as TextMesh;
		SVText = GameObject.Find("SFXVolText").GetComponent(typeof(TextMesh)) as TextMesh;
		
		// Shown as a whole percent, e.g. 0.35 becomes "35".
		MVText.text = Mathf.Round(MusicVol * 100).ToString();
		SVText.text = Mathf.Round(SFXVol * 100).ToString();
		
		mb = GameObject.Find("BallMain").GetComponent(typeof(Control)) as Control;
		
		cam = Camera.main;
		
		// Seeding the timestamp here makes the first easing step use the time since Start.
		lrt = Time.realtimeSinceStartup;
		oldRes = resCurrent;

		Transform tar = GameObject.Find("PauseMenu").GetComponent(typeof(Transform)) as Transform;
		tar.position = new Vector3(20.82064f,1.045304f,-2.968522f);
		
		msc = GameObject.Find("MusicPlayer").GetComponent(typeof(MusicScr)) as MusicScr;
		
		msc.MUSICVL = MusicVol;
	}
	

	public void Update ()
	{
		// Input runs only while paused; the cursor easing further down runs every frame.
		if(mb.pause)
		{
		
		if(Input.GetKeyDown("w"))
		{
			curPos--;
			// W and S wrap over rows 0 to 5 only.
			if(curPos < 0 ) curPos = 5;
			newCurPos = MainMenuY1[curPos];
		}
		
		if(Input.GetKeyDown("s"))
		{
			curPos++;
			if(curPos > 5) curPos = 0;
			newCurPos = MainMenuY1[curPos];
		}
		
		if(Input.GetKeyDown("a"))
		{
			if(curPos == 0)
			{
				resCurrent--;
				// The new resolution is only shown here; it is applied on Escape.
				if(resCurrent < 0) resCurrent = resTotal - 1;
				
				resText.text = reses[resCurrent].width.ToString() + "x" + reses[resCurrent].height.ToString();
			}
			
			if(curPos == 1)
			{
				AAcurPos--;
				if(AAcurPos < 0) AAcurPos = 3;
				AAcurNewPos = AAcurX[AAcurPos];
			}
			
			if(curPos == 2)
			{
				VScurPos--;
				if(VScurPos < 0) VScurPos = 1;
				VScurNewPos = VScurX[VScurPos];
			}
			
			if(curPos == 3)
			{
				// Steps by 0.05 and clamps at 0, e.g. 0.03 becomes 0 instead of -0.02.
				MusicVol-=0.05f;
				msc.MUSICVLC = true;
				if(!(MusicVol >= 0)) MusicVol = 0;
				MVText.text = Mathf.Round(MusicVol * 100).ToString();
			}
			
			if(curPos == 4)
			{
				// SFX volume is kept local until Escape passes it to Control.
				SFXVol-=0.05f;
				if(!(SFXVol >= 0)) SFXVol = 0;
				SVText.text = Mathf.Round(SFXVol * 100).ToString();
			}
		}

		if(Input.GetKeyDown("d"))
		{
			if(curPos == 0)
			{
				resCurrent++;
				if(resCurrent > resTotal - 1) resCurrent = 0;
				
				resText.text = reses[resCurrent].width.ToString() + "x" + reses[resCurrent].height.ToString();
			}
			
			if(curPos == 1)
			{
				AAcurPos++;
				if(AAcurPos > 3) AAcurPos = 0;
				AAcurNewPos = AAcurX[AAcurPos];
			}
			
			if(curPos == 2)
			{
				VScurPos++;
				if(VScurPos > 1) VScurPos = 0;
				VScurNewPos = VScurX[VScurPos];
			}
			
			if(curPos == 3)
			{
				MusicVol+=0.05f;
				msc.MUSICVLC = true;
				if(!(MusicVol <= 1)) MusicVol = 1;
				MVText.text = Mathf.Round(MusicVol * 100).ToString();
			}
			
			if(curPos == 4)
			{
				SFXVol+=0.05f;
				if(!(SFXVol <= 1)) SFXVol = 1;
				SVText.text = Mathf.Round(SFXVol * 100).ToString();
			}
		}

		// Row 5 is the quit row.
		if(Input.GetKeyDown(KeyCode.Space) && (curPos == 5)) Application.Quit();
		
		// Escape applies the chosen settings, saves them to PlayerPrefs and hands the SFX volume
		// to Control.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(AAcurPos == 0) QualitySettings.antiAliasing = 0;
			if(AAcurPos == 1) QualitySettings.antiAliasing = 2;
			if(AAcurPos == 2) QualitySettings.antiAliasing = 4;
			if(AAcurPos == 3) QualitySettings.antiAliasing = 8;
			
			QualitySettings.vSyncCount = VScurPos;
			
			PlayerPrefs.SetFloat("MUSV",MusicVol);
			PlayerPrefs.SetFloat("SFXV",SFXVol);
			// Saves the values read back from QualitySettings after they are set.
			PlayerPrefs.SetInt("AASAV",QualitySettings.antiAliasing);
			PlayerPrefs.SetInt("VSSAV",QualitySettings.vSyncCount);
			PlayerPrefs.Save();
			
			mb.SFXVol = SFXVol;
			// Changes resolution only if the index differs from the last applied one, and always
			// in full screen.
			if(oldRes != resCurrent)
			Screen.SetResolution(reses[resCurrent].width, reses[resCurrent].height, true);
			
			
			oldRes = resCurrent;
			// Returning here skips the mouse handling, the music volume push and the cursor easing
			// for this frame.
			return;
		}
		
		// Hover is checked only when the mouse has moved, so a still pointer does not undo a key
		// choice.
		if((Input.GetAxis("Mouse X") != 0) || (Input.GetAxis("Mouse Y") != 0))
		if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15))
		{
			// A row is selected by its label or by any of its buttons.
			if(hit.transform.name == "OMCP0" || hit.transform.name == "OMDR" || hit.transform.name == "OMIR")
			{
				curPos = 0;
				newCurPos = MainMenuY1[curPos];
			}
			
			if(hit.transform.name == "OMCP1" || hit.transform.name == "OMAA0" || hit.transform.name == "OMAA1" || hit.transform.name == "OMAA2" || hit.transform.name == "OMAA3")
			{
				curPos = 1;
				newCurPos = MainMenuY1[curPos];
			}
			
			if(hit.transform.name == "OMCP2"  || hit.transform.name == "OMVS0" || hit.transform.name == "OMVS1") 
			{
				curPos = 2;
				newCurPos = MainMenuY1[curPos];
			}
			
			if(hit.transform.name == "OMCP3" || hit.transform.name == "OMMVD" || hit.transform.name == "OMMVI") 
			{
				curPos = 3;
				newCurPos = MainMenuY1[curPos];
			}
			
			if(hit.transform.name == "OMCP4" || hit.transform.name == "OMSVD" || hit.transform.name == "OMSVI") 
			{
				curPos = 4;
				newCurPos = MainMenuY1[curPos];
			}
			
			if(hit.transform.name == "OMCP5")
			{
				curPos = 5;
				newCurPos = MainMenuY1[curPos];
			}
		}
		
		// Clicks apply the same changes as A/D, or set a level directly.
		if(Input.GetMouseButtonDown(0))
		if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15))
		{
			if(hit.transform.name == "OMCP5")
			Application.Quit();
			
			if(hit.transform.name == "OMDR")
			{
				resCurrent--;
				if(resCurrent < 0) resCurrent = resTotal - 1;
				
				resText.text = reses[resCurrent].width.ToString() + "x" + reses[resCurrent].height.ToString();
			}
			
			if(hit.transform.name == "OMIR")
			{
				resCurrent++;
				if(resCurrent > resTotal - 1) resCurrent = 0;
				
				resText.text = reses[resCurrent].width.ToString() + "x" + reses[resCurrent].height.ToString();
			}
			
			if(hit.transform.name == "OMAA0")
			{
				AAcurPos = 0;
				AAcurNewPos = AAcurX[AAcurPos];
			}
			
			if(hit.transform.name == "OMAA1")
			{
				AAcurPos = 1;
				AAcurNewPos = AAcurX[AAcurPos];
			}
			
			if(hit.transform.name == "OMAA2")
			{
				AAcurPos = 2;
				AAcurNewPos = AAcurX[AAcurPos];
			}
			
			if(hit.transform.name == "OMAA3")
			{
				AAcurPos = 3;
				AAcurNewPos = AAcurX[AAcurPos];
			}
			
			if(hit.transform.name == "OMVS0")
			{
				VScurPos = 1;
				VScurNewPos = VScurX[VScurPos];
			}	
			
			if(hit.transform.name == "OMVS1")
			{
				VScurPos = 0;
				VScurNewPos = VScurX[VScurPos];
			}			
			
			if(hit.transform.name == "OMMVD")
			{
				MusicVol-=0.05f;
				msc.MUSICVLC = true;
				if(!(MusicVol >= 0)) MusicVol = 0;
				MVText.text = Mathf.Round(MusicVol * 100).ToString();
			}
			
			if(hit.transform.name == "OMMVI")
			{
				MusicVol+=0.05f;
				msc.MUSICVLC = true;
				if(!(MusicVol <= 1)) MusicVol = 1;
				MVText.text = Mathf.Round(MusicVol * 100).ToString();
			}
			
			if(hit.transform.name == "OMSVD")
			{
				SFXVol-=0.05f;
				if(!(SFXVol >= 0)) SFXVol = 0;
				SVText.text = Mathf.Round(SFXVol * 100).ToString();
			}
			
			if(hit.transform.name == "OMSVI")
			{
				SFXVol+=0.05f;
				if(!(SFXVol <= 1)) SFXVol = 1;
				SVText.text = Mathf.Round(SFXVol * 100).ToString();
			}
		}
		
		// Pushes music volume to the player on every paused frame that reaches this line.
		msc.MUSICVL = MusicVol;
		}
		
		
		Vector3 pos = transform.position;
		// Uses real time, so the easing does not depend on Time.timeScale; 0.02 s gives t = 0.2,
		// and any gap of 0.1 s or more makes Lerp snap to the target.
		pos.y = Mathf.Lerp(transform.position.y, newCurPos, (float)((Time.realtimeSinceStartup - lrt)*10));
		transform.position = pos;
		
		Vector3 aaPos = AAcur.position;
		aaPos.x = Mathf.Lerp(AAcur.position.x, AAcurNewPos, (float)((Time.realtimeSinceStartup - lrt)*10));
		AAcur.position = aaPos;
		
		Vector3 vsPos = VScur.position;
		vsPos.x = Mathf.Lerp(VScur.position.x, VScurNewPos, (float)((Time.realtimeSinceStartup - lrt)*10));
		VScur.position = vsPos;
		
		lrt = Time.realtimeSinceStartup;
	}
	
	public void OnGUI () {
    // GUI space has y pointing down; with a height of 600 and a mouse y of 100, the y becomes 100
    // - (100 - 300) * 2 = 500, which is 600 - 100.
    if(mb.pause)
    GUI.DrawTexture(new Rect(Input.mousePosition.x,Input.mousePosition.y-(Input.mousePosition.y-Screen.height/2)*2,32,32), curtex, ScaleMode.ScaleToFit, true, 0);
    }	
}
