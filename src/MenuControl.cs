/*
 * Drives a three-screen 3D title menu: a main menu, an options screen and a level picker, then a
 * wait-for-any-key state that loads the chosen scene. Awake seeds and reads saved settings in
 * PlayerPrefs, and Start finds the scene objects and places each cursor to match the current
 * settings. Update is a state machine on scr: each screen reads W/S/A/D, Space, Escape, mouse
 * hover and clicks, and only sets target values. The last lines of Update ease this object (the
 * row highlight), the camera, the option cursors and the level preview toward those targets. OnGUI
 * draws a custom mouse pointer in place of the hidden system one.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuControl : MonoBehaviour
{
	/// <summary>
	/// Texture that OnGUI draws as the pointer, 32 by 32 pixels, at the mouse position.
	/// </summary>
	public Texture curtex;
	private Camera cam;
	private Transform camTr;
	/// <summary>
	/// Target camera X: 0 shows the main menu and 20 shows the options screen.
	/// </summary>
	public float newCamPos;
	/// <summary>
	/// Target camera Y: 1 for the main menu, -20 for the level picker, -40 for the press-any-key
	/// view.
	/// </summary>
	private float newCamPosY = 1;
	private	RaycastHit hit;
	/// <summary>
	/// World Y of each highlight row: MainMenuY has the 3 main menu rows, MainMenuY1 the 7 option
	/// rows, and MainMenuY2 the 2 level-picker rows.
	/// </summary>
	private float[] MainMenuY;
	private float[] MainMenuY1;
	private float[] MainMenuY2;
	/// <summary>
	/// Selected row on the current screen; its range depends on scr (0..2, 0..6 or 0..1), and every
	/// screen change resets it to 0.
	/// </summary>
	private int curPos;
	/// <summary>
	/// Target Y for this object; Update eases toward it rather than jumping.
	/// </summary>
	private float newCurPos;
	private int f;
	/// <summary>
	/// Screen state: 0 main menu, 1 options, 2 level picker, 3 waiting for a key before loading
	/// curLev.
	/// </summary>
	private int scr = 0;
	private TextMesh resText;
	/// <summary>
	/// Resolutions reported by Screen.resolutions; resCurrent indexes this array and wraps at both
	/// ends when stepped.
	/// </summary>
	private Resolution[] reses;
	private int resTotal;
	private int resCurrent;
	private Transform AAcur;
	/// <summary>
	/// X stops for the antialiasing cursor; indexes 0..3 stand for QualitySettings.antiAliasing
	/// values 0, 2, 4 and 8.
	/// </summary>
	private float[] AAcurX;
	private int AAcurPos;
	private float AAcurNewPos;
	private Transform VScur;
	/// <summary>
	/// X stops for the vsync cursor; VScurPos equals the vSyncCount to apply, so index 1 is the
	/// left stop (20.34) and index 0 the right stop (22.17).
	/// </summary>
	private float[] VScurX;
	private int VScurPos;
	private float VScurNewPos;
	private float MusicVol = 1;
	private float SFXVol = 1;
	private TextMesh MVText;
	private TextMesh SVText;
	private TextMesh curLevText;
	/// <summary>
	/// Level chosen in the picker, kept between 1 and levsTotal; levsTotal is set from the saved
	/// level in Awake, so only levels up to it can be picked.
	/// </summary>
	private int curLev = 1;
	private int levsTotal = 6;
	private Transform mini;
	/// <summary>
	/// Target X of the level preview; it always equals 5 - 5 * curLev, so level 1 sits at 0 and
	/// level 3 at -10.
	/// </summary>
	private float miniNewPos;
	private MusicScr msc;
	
	/// <summary>
	/// Writes defaults for any missing key and saves them before reading, so each Get below finds a
	/// stored value. Awake runs before Start, so the quality settings applied here are the ones
	/// Start maps to cursor positions.
	/// </summary>
	public void Awake()
	{
		if(!PlayerPrefs.HasKey("MUSV")) PlayerPrefs.SetFloat("MUSV", 0.3f);
		if(!PlayerPrefs.HasKey("SFXV")) PlayerPrefs.SetFloat("SFXV", 0.6f);
		if(!PlayerPrefs.HasKey("AASAV")) PlayerPrefs.SetInt("AASAV", 4);
		if(!PlayerPrefs.HasKey("VSSAV")) PlayerPrefs.SetInt("VSSAV", 1);
		if(!PlayerPrefs.HasKey("LEVCUR")) PlayerPrefs.SetInt("LEVCUR", 1);
		PlayerPrefs.Save();
		
		curLev = PlayerPrefs.GetInt("LEVCUR");
		// The highest selectable level is the saved one; when it is 1, the level picker is skipped
		// (see scr == 2).
		levsTotal = curLev;
		MusicVol = PlayerPrefs.GetFloat("MUSV");
		SFXVol = PlayerPrefs.GetFloat("SFXV");
		QualitySettings.antiAliasing = PlayerPrefs.GetInt("AASAV");
		QualitySettings.vSyncCount = PlayerPrefs.GetInt("VSSAV");
	}
	
	public void Start()
	{		
		MainMenuY = new float[3];
		MainMenuY[0] = 1.108704f;
		MainMenuY[1] = 0.1706339f;
		MainMenuY[2] = -0.7361211f;
		
		// Snaps the highlight to its first row at once, and sets the target to the same Y so
		// nothing animates on the first frame.
		transform.position = new Vector3(transform.position.x, MainMenuY[curPos], transform.position.z);
		newCurPos = MainMenuY[curPos];
		
		MainMenuY1 = new float[7];
		MainMenuY1[0] = 4.154052f;
		MainMenuY1[1] = 3.386876f;
		MainMenuY1[2] = 2.584792f;
		MainMenuY1[3] = 1.101419f;
		MainMenuY1[4] = 0.3840904f;
		MainMenuY1[5] = -1.87127f;
		MainMenuY1[6] = -2.638582f;
		
		MainMenuY2 = new float[2];
		MainMenuY2[0] = -20.9236f;
		MainMenuY2[1] = -21.85108f;
		
		cam = Camera.main;
		camTr = cam.transform;
		// The system pointer is hidden because OnGUI draws curtex in its place.
		Screen.showCursor = false;
		
		reses = Screen.resolutions;
		resTotal = reses.Length;
		resText = (TextMesh)GameObject.Find("ResolutionText").GetComponent(typeof(TextMesh));
		// Finds the entry matching the current resolution; if none matches, resCurrent stays 0 and
		// the first listed resolution is shown.
		for(var a=0; a<resTotal; a++)
			if(reses[a].width == Screen.currentResolution.width)
				if(reses[a].height == Screen.currentResolution.height)
				{
					resCurrent = a;
					break;
				}
		resText.text = reses[resCurrent].width.ToString() + "x" + reses[resCurrent].height.ToString();
		
		AAcur = (Transform)GameObject.Find("CursorAA").GetComponent(typeof(Transform));
		AAcurX = new float[4];
		AAcurX[0] = 20.3423f;
		AAcurX[1] = 21.49049f;
		AAcurX[2] = 22.63549f;
		AAcurX[3] = 23.71703f;
		// Maps the antialiasing level to a cursor stop; any other value leaves AAcurPos at 0.
		if(QualitySettings.antiAliasing == 0) AAcurPos = 0;
		if(QualitySettings.antiAliasing == 2) AAcurPos = 1;
		if(QualitySettings.antiAliasing == 4) AAcurPos = 2;
		if(QualitySettings.antiAliasing == 8) AAcurPos = 3;
		AAcur.position = new Vector3(AAcurX[AAcurPos], AAcur.position.y, AAcur.position.z);
		AAcurNewPos = AAcurX[AAcurPos];
		
		VScur = (Transform)GameObject.Find("CursorVS").GetComponent(typeof(Transform));
		VScurX = new float[2];
		VScurX[1] = 20.34395f;
		VScurX[0] = 22.16733f;
		if(QualitySettings.vSyncCount == 0) VScurPos = 0;
		if(QualitySettings.vSyncCount == 1) VScurPos = 1;
		VScur.position = new Vector3(VScurX[VScurPos], VScur.position.y, VScur.position.z);
		VScurNewPos = VScurX[VScurPos];
		
		MVText = (TextMesh)GameObject.Find("MusicVolText").GetComponent(typeof(TextMesh));
		SVText = (TextMesh)GameObject.Find("SFXVolText").GetComponent(typeof(TextMesh));
		
		MVText.text = Mathf.Round(MusicVol*100).ToString();
		SVText.text = Mathf.Round(SFXVol*100).ToString();
		
		curLevText = (TextMesh)GameObject.Find("CurLevText").GetComponent(typeof(TextMesh));
		curLevText.text = curLev.ToString();
		
		mini = (Transform)GameObject.Find("Mini").GetComponent(typeof(Transform));
		// Places the preview for the saved level, e.g. curLev 2 gives 2 * -5 + 5 = -5; the A/D
		// steps of 5 keep it in line with this.
		var miniX = curLev*-5+5f;
		mini.position = new Vector3(miniX, mini.position.y, mini.position.z);
		miniNewPos = mini.position.x;
		
		msc = (MusicScr)GameObject.Find("MusicPlayer").GetComponent(typeof(MusicScr));
		// Gives the music player the saved volume before any options change.
		msc.MUSICVL = MusicVol;
	}
	
	public void Update()
	{
		// Main menu. Row 0 opens the level picker (camera down to Y -20), row 1 opens the options
		// (camera right to X 20), and row 2 quits.
		if(scr == 0)
		{
			if(Input.GetKeyDown("w"))
			{
				curPos--;
				// W and S wrap around, so W on row 0 jumps to row 2.
				if(curPos < 0) curPos = 2;
				newCurPos = MainMenuY[curPos];
			}
			
			if(Input.GetKeyDown("s"))
			{
				curPos++;
				if(curPos > 2) curPos = 0;
				newCurPos = MainMenuY[curPos];
			}
			
			if(Input.GetKeyDown("space"))
			{
				if(curPos == 0)
				{
					newCamPosY = -20f;
					curPos = 0;
					// Entering a screen snaps the highlight to that screen's first row and widens
					// it; Update returns at once so no later block reads the same key or click in
					// this frame.
					transform.position = new Vector3(transform.position.x, MainMenuY2[curPos], transform.position.z);
					newCurPos = MainMenuY2[curPos];
					transform.localScale = new Vector3(5.5f, transform.localScale.y, transform.localScale.z);
					scr = 2;
					return;
				} else
				if(curPos == 1)
				{
					newCamPos = 20;
					curPos = 0;
					transform.position = new Vector3(transform.position.x, MainMenuY1[curPos], transform.position.z);
					newCurPos = MainMenuY1[curPos];
					transform.position = new Vector3(17.68134f, transform.position.y, transform.position.z);
					transform.localScale = new Vector3(5.3f, transform.localScale.y, transform.localScale.z);
					scr = 1;
					return;
				} else
				if(curPos == 2)
				{
					Application.Quit();
				}
			}
			
			// Hover raycasts run only on frames where the mouse moved, so keyboard choices are not
			// overridden by a still pointer. Rays reach 15 units and hit objects by name.
			if(Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
				if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15)) 
				{
					if(hit.transform.name == "MMCP0")
					{
						curPos = 0;
						newCurPos = MainMenuY[curPos];
					}
					if(hit.transform.name == "MMCP1")
					{
						curPos = 1;
						newCurPos = MainMenuY[curPos];
					}
					if(hit.transform.name == "MMCP2")
					{
						curPos = 2;
						newCurPos = MainMenuY[curPos];
					}
				}
			
			if(Input.GetMouseButtonDown(0))
				if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15)) 
				{					
					if(hit.transform.name == "MMCP0")
					{
						newCamPosY = -20f;
						curPos = 0;
						transform.position = new Vector3(transform.position.x, MainMenuY2[curPos], transform.position.z);
						newCurPos = MainMenuY2[curPos];
						transform.localScale = new Vector3(5.5f, transform.localScale.y, transform.localScale.z);
						scr = 2;
						return;
					}
					if(hit.transform.name == "MMCP1")
					{
						newCamPos = 20;
						curPos = 0;
						transform.position = new Vector3(transform.position.x, MainMenuY1[curPos], transform.position.z);
						newCurPos = MainMenuY1[curPos];
						transform.position = new Vector3(17.68134f, transform.position.y, transform.position.z);
						transform.localScale = new Vector3(5.3f, transform.localScale.y, transform.localScale.z);
						scr = 1;
						return;
					}
					if(hit.transform.name == "MMCP2")
					{
						Application.Quit();
					}
				}
		}
		
		// Options screen. Rows 0..4 are resolution, antialiasing, vsync, music and effects volume;
		// row 5 applies and saves, and row 6 leaves without applying.
		if(scr == 1)
		{
			if(Input.GetKeyDown("w"))
			{
				curPos--;
				if(curPos < 0) curPos = 6;
				newCurPos = MainMenuY1[curPos];
			}
			
			if(Input.GetKeyDown("s"))
			{
				curPos++;
				if(curPos > 6) curPos = 0;
				newCurPos = MainMenuY1[curPos];
			}
			
			if(Input.GetKeyDown("a"))
			{
				if(curPos == 0)
				{
					resCurrent--;
					// Steps wrap, e.g. with 5 resolutions, A on index 0 goes to 4.
					if(resCurrent < 0) resCurrent = resTotal-1;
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
					// Volumes step by 0.05 and clamp to 0..1; the label shows them rounded to a
					// percent, e.g. 0.3 shows "30". The clamp also catches float drift below 0
					// after repeated steps.
					MusicVol-=0.05f;
					// Sets the player's change flag on each music volume step.
					msc.MUSICVLC = true;
					if(MusicVol < 0) MusicVol = 0;
					MVText.text = Mathf.Round(MusicVol*100).ToString();
				}
				if(curPos == 4)
				{
					SFXVol-=0.05f;
					if(SFXVol < 0) SFXVol = 0;
					SVText.text = Mathf.Round(SFXVol*100).ToString();
				}
			}
			
			if(Input.GetKeyDown("d"))
			{
				if(curPos == 0)
				{
					resCurrent++;
					if(resCurrent > resTotal-1) resCurrent = 0;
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
					if(MusicVol > 1) MusicVol = 1;
					MVText.text = Mathf.Round(MusicVol*100).ToString();
				}
				if(curPos == 4)
				{
					SFXVol+=0.05f;
					if(SFXVol > 1) SFXVol = 1;
					SVText.text = Mathf.Round(SFXVol*100).ToString();
				}
			}
			
			if(Input.GetKeyDown("space"))
			{
				if(curPos == 5)
				{
					newCamPos = 0;
					curPos = 0;
					transform.position = new Vector3(transform.position.x, MainMenuY[curPos], transform.position.z);
					newCurPos = MainMenuY[curPos];
					transform.position = new Vector3(0.05951774f, transform.position.y, transform.position.z);
					transform.localScale = new Vector3(4, transform.localScale.y, transform.localScale.z);
					scr = 0;
					// Quality settings are applied before they are saved, so the stored AASAV and
					// VSSAV are the values actually in effect. Resolution is applied last, always
					// fullscreen.
					if(AAcurPos == 0) QualitySettings.antiAliasing = 0;
					if(AAcurPos == 1) QualitySettings.antiAliasing = 2;
					if(AAcurPos == 2) QualitySettings.antiAliasing = 4;
					if(AAcurPos == 3) QualitySettings.antiAliasing = 8;
					QualitySettings.vSyncCount = VScurPos;
					PlayerPrefs.SetFloat("MUSV", MusicVol);
					PlayerPrefs.SetFloat("SFXV", SFXVol);
					PlayerPrefs.SetInt("AASAV", QualitySettings.antiAliasing);
					PlayerPrefs.SetInt("VSSAV", QualitySettings.vSyncCount);
					PlayerPrefs.Save();
					Screen.SetResolution(reses[resCurrent].width, reses[resCurrent].height, true);
					return;
				}
				// Row 6 and Escape only return to the main menu: nothing is saved or applied, but
				// the cursor indexes and volumes keep their edited values in memory.
				if(curPos == 6)
				{
					newCamPos = 0;
					curPos = 0;
					transform.position = new Vector3(transform.position.x, MainMenuY[curPos], transform.position.z);
					newCurPos = MainMenuY[curPos];
					transform.position = new Vector3(0.05951774f, transform.position.y, transform.position.z);
					transform.localScale = new Vector3(4, transform.localScale.y, transform.localScale.z);
					scr = 0;
					return;
				}
			}
			
			if(Input.GetKeyDown("escape"))
			{
				newCamPos = 0;
				curPos = 0;
				transform.position = new Vector3(transform.position.x, MainMenuY[curPos], transform.position.z);
				newCurPos = MainMenuY[curPos];
				transform.position = new Vector3(0.05951774f, transform.position.y, transform.position.z);
				transform.localScale = new Vector3(4, transform.localScale.y, transform.localScale.z);
				scr = 0;
				return;
			}
			
			if(Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
				if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15)) 
				{
					// Hovering a row's arrows or choice boxes selects that row too, so a click on
					// them matches the highlighted row.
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
					if(hit.transform.name == "OMCP2" || hit.transform.name == "OMVS0" || hit.transform.name == "OMVS1")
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
					if(hit.transform.name == "OMCP6")
					{
						curPos = 6;
						newCurPos = MainMenuY1[curPos];
					}
				}
			
			if(Input.GetMouseButtonDown(0))
				if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15)) 
				{
					if(hit.transform.name == "OMCP5")
					{
						newCamPos = 0;
						curPos = 0;
						transform.position = new Vector3(transform.position.x, MainMenuY[curPos], transform.position.z);
						newCurPos = MainMenuY[curPos];
						transform.position = new Vector3(0.05951774f, transform.position.y, transform.position.z);
						transform.localScale = new Vector3(4, transform.localScale.y, transform.localScale.z);
						scr = 0;
						if(AAcurPos == 0) QualitySettings.antiAliasing = 0;
						if(AAcurPos == 1) QualitySettings.antiAliasing = 2;
						if(AAcurPos == 2) QualitySettings.antiAliasing = 4;
						if(AAcurPos == 3) QualitySettings.antiAliasing = 8;
						QualitySettings.vSyncCount = VScurPos;
						PlayerPrefs.SetFloat("MUSV", MusicVol);
						PlayerPrefs.SetFloat("SFXV", SFXVol);
						PlayerPrefs.SetInt("AASAV", QualitySettings.antiAliasing);
						PlayerPrefs.SetInt("VSSAV", QualitySettings.vSyncCount);
						PlayerPrefs.Save();
						Screen.SetResolution(reses[resCurrent].width, reses[resCurrent].height, true);
						return;
					}
					if(hit.transform.name == "OMCP6")
					{
						newCamPos = 0;
						curPos = 0;
						transform.position = new Vector3(transform.position.x, MainMenuY[curPos], transform.position.z);
						newCurPos = MainMenuY[curPos];
						transform.position = new Vector3(0.05951774f, transform.position.y, transform.position.z);
						transform.localScale = new Vector3(4, transform.localScale.y, transform.localScale.z);
						scr = 0;
						return;
					}
					if(hit.transform.name == "OMDR")
					{
						resCurrent--;
						if(resCurrent < 0) resCurrent = resTotal-1;
						resText.text = reses[resCurrent].width.ToString() + "x" + reses[resCurrent].height.ToString();
					}
					if(hit.transform.name == "OMIR")
					{
						resCurrent++;
						if(resCurrent > resTotal-1) resCurrent = 0;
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
						// Clicking the left vsync box selects index 1 (vSyncCount 1), and the
						// right box selects index 0.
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
						if(MusicVol < 0) MusicVol = 0;
						MVText.text = Mathf.Round(MusicVol*100).ToString();
					}
					if(hit.transform.name == "OMMVI")
					{
						MusicVol+=0.05f;
						msc.MUSICVLC = true;
						if(MusicVol > 1) MusicVol = 1;
						MVText.text = Mathf.Round(MusicVol*100).ToString();
					}
					if(hit.transform.name == "OMSVD")
					{
						SFXVol-=0.05f;
						if(SFXVol < 0) SFXVol = 0;
						SVText.text = Mathf.Round(SFXVol*100).ToString();
					}
					if(hit.transform.name == "OMSVI")
					{
						SFXVol+=0.05f;
						if(SFXVol > 1) SFXVol = 1;
						SVText.text = Mathf.Round(SFXVol*100).ToString();
					}
				}
				
				// Pushes the current music volume to the player every frame the options screen
				// stays open, so changes are heard before saving.
				msc.MUSICVL = MusicVol;
		}
		
		if(scr == 2)
		{
			// With only one level unlocked there is nothing to pick, so the picker goes straight
			// to the press-any-key view.
			if(levsTotal == 1)
			{
				newCamPosY = -40f;
				scr = 3;
				return;
			}
			if(Input.GetKeyDown("w"))
			{
				curPos--;
				if(curPos < 0) curPos = 1;
				newCurPos = MainMenuY2[curPos];
			}
			
			if(Input.GetKeyDown("s"))
			{
				curPos++;
				if(curPos > 1) curPos = 0;
				newCurPos = MainMenuY2[curPos];
			}
			
			if(Input.GetKeyDown("a"))
			{
				curLev--;
				// The preview moves only when the level really changed; at a limit curLev is
				// clamped and miniNewPos stays put, e.g. from level 2, A gives level 1 and the
				// target goes from -5 to 0.
				if(curLev < 1) curLev = 1; else miniNewPos += 5;
				curLevText.text = curLev.ToString();
			}
			
			if(Input.GetKeyDown("d"))
			{
				curLev++;
				if(curLev > levsTotal) curLev = levsTotal; else miniNewPos -= 5;
				curLevText.text = curLev.ToString();
			}
			
			if(Input.GetKeyDown("space"))
			{
				if(curPos == 0)
				{
					newCamPosY = -40f;
					scr = 3;
					return;
				} else
				if(curPos == 1)
				{
					// Going back only moves the camera up and narrows the highlight; its X was not
					// changed when entering this screen.
					newCamPosY = 1f;
					curPos = 0;
					transform.position = new Vector3(transform.position.x, MainMenuY[curPos], transform.position.z);
					newCurPos = MainMenuY[curPos];
					transform.localScale = new Vector3(4, transform.localScale.y, transform.localScale.z);
					scr = 0;
					return;
				}
			}
			
			if(Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
				if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15)) 
				{
					if(hit.transform.name == "GMCP0")
					{
						curPos = 0;
						newCurPos = MainMenuY2[curPos];
					}
					if(hit.transform.name == "GMCP1")
					{
						curPos = 1;
						newCurPos = MainMenuY2[curPos];
					}
				}
				
			if(Input.GetMouseButtonDown(0))
				if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15)) 
				{					
					if(hit.transform.name == "GMCP0")
					{
						newCamPosY = -40f;
						scr = 3;
						return;
					} else
					if(hit.transform.name == "GMCP1")
					{
						newCamPosY = 1f;
						curPos = 0;
						transform.position = new Vector3(transform.position.x, MainMenuY[curPos], transform.position.z);
						newCurPos = MainMenuY[curPos];
						transform.localScale = new Vector3(4, transform.localScale.y, transform.localScale.z);
						scr = 0;
						return;
					} else
					if(hit.transform.name == "GMDL")
					{
						curLev--;
						if(curLev < 1) curLev = 1; else miniNewPos += 5;
						curLevText.text = curLev.ToString();
					} else
					if(hit.transform.name == "GMIL")
					{
						curLev++;
						if(curLev > levsTotal) curLev = levsTotal; else miniNewPos -= 5;
						curLevText.text = curLev.ToString();
					}
				}
		}
		
		if(scr == 3)
		{
			// Any key loads the scene whose build index is curLev, so scene indexes must line up
			// with level numbers.
			if(Input.anyKeyDown)
			{
				Application.LoadLevel(curLev);
			}
		}
		
		// Each target is approached by a Lerp fraction of deltaTime * 10, e.g. about 0.17 of the
		// remaining gap per frame at 60 fps. This eases in without overshooting, and frames that
		// returned early skip it.
		transform.position = new Vector3(transform.position.x, Mathf.Lerp(transform.position.y, newCurPos, Time.deltaTime*10), transform.position.z);
		camTr.position = new Vector3(Mathf.Lerp(camTr.position.x, newCamPos, Time.deltaTime*10), camTr.position.y, camTr.position.z);
		camTr.position = new Vector3(camTr.position.x, Mathf.Lerp(camTr.position.y, newCamPosY, Time.deltaTime*10), camTr.position.z);
		AAcur.position = new Vector3(Mathf.Lerp(AAcur.position.x, AAcurNewPos, Time.deltaTime*10), AAcur.position.y, AAcur.position.z);
		VScur.position = new Vector3(Mathf.Lerp(VScur.position.x, VScurNewPos, Time.deltaTime*10), VScur.position.y, VScur.position.z);
		mini.position = new Vector3(Mathf.Lerp(mini.position.x, miniNewPos, Time.deltaTime*10), mini.position.y, mini.position.z);
	}	
	
	void OnGUI()
	{
		// GUI coordinates start at the top left and mouse coordinates at the bottom left, so the y
		// is flipped. With a height of 600 and a mouse y of 100, this gives 100 - (100 - 300) * 2
		// = 500. The pointer is hidden on the press-any-key view.
		if(scr != 3)
			GUI.DrawTexture(new Rect(Input.mousePosition.x, Input.mousePosition.y - (Input.mousePosition.y-Screen.height/2)*2, 32, 32), curtex  , ScaleMode.ScaleToFit, true, 0);
	}
}
