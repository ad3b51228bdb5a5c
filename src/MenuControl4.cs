/*
 * Drives a two-screen menu from one cursor object: a three-row main menu and a seven-row options
 * screen, with the scr field choosing which input block runs each frame. Awake seeds and loads
 * saved settings from PlayerPrefs. Start builds the cursor row tables and reads the available
 * resolutions and the current anti-aliasing and vSync into option markers. Update maps keys and
 * mouse raycasts onto the shared curPos and the pending settings. Switching screens resets curPos
 * to 0 and snaps the cursor, while the camera and markers glide toward their targets at the end of
 * Update.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuControl4 : MonoBehaviour {
	/// <summary>
	/// Texture drawn at the mouse position in OnGUI in place of the system pointer, which Start
	/// hides.
	/// </summary>
	public Texture curtex;
	private Camera cam;
	private Transform camTr;
	/// <summary>
	/// Target X for the main camera: 0 for the main menu and 20 for the options screen. Update
	/// eases the camera toward it.
	/// </summary>
	public float newCamPos;
	private RaycastHit hit;
	/// <summary>
	/// Cursor Y stops for the three main-menu rows (MainMenuY) and the seven options rows
	/// (MainMenuY1), both indexed by curPos.
	/// </summary>
	private float[] MainMenuY;
	private float[] MainMenuY1;
	/// <summary>
	/// Selected row on whichever screen is active. It is reset to 0 on every screen switch, so a
	/// row index from the seven-row screen is not carried into the three-row table.
	/// </summary>
	private int curPos;
	/// <summary>
	/// Y the cursor eases toward. SetY snaps the cursor only when the screen switches.
	/// </summary>
	private float newCurPos;
	private int f;
	private float MusicVol = 1;
	private float SFXVol = 1;
	/// <summary>
	/// Active screen: 0 runs the main-menu block of Update and 1 runs the options block.
	/// </summary>
	private int scr;
	private TextMesh resText;
	/// <summary>
	/// Resolutions offered by the display. resCurrent is the pending choice, which reaches the
	/// screen only on Apply.
	/// </summary>
	private Resolution[] reses;
	private int resTotal;
	private int resCurrent;

	private Transform AAcur;
	/// <summary>
	/// X stops for the anti-aliasing marker, with indexes 0..3 standing for 0, 2, 4 and 8 samples.
	/// AAcurPos holds the pending choice and AAcurNewPos the X the marker eases to.
	/// </summary>
	private float[] AAcurX;
	private int AAcurPos;
	private float AAcurNewPos;

	private Transform VScur;
	/// <summary>
	/// X stops for the vSync marker, indexed by the pending vSyncCount (0 or 1) in VScurPos.
	/// </summary>
	private float[] VScurX;
	private int VScurPos;
	private float VScurNewPos;

	private TextMesh MVText;
	private TextMesh SVText;

	/// <summary>
	/// These helpers rebuild the whole Vector3 because a Transform returns position and localScale
	/// by value, so a single component cannot be assigned in place.
	/// </summary>
	private static void SetX(Transform t, float x) {
		Vector3 p = t.position;
		p.x = x;
		t.position = p;
	}

	private static void SetY(Transform t, float y) {
		Vector3 p = t.position;
		p.y = y;
		t.position = p;
	}

	private static void SetScaleX(Transform t, float x) {
		Vector3 s = t.localScale;
		s.x = x;
		t.localScale = s;
	}

	/// <summary>
	/// Writes a default for each missing setting (music 0.8, effects 0.6, 8x anti-aliasing, vSync
	/// 1) and saves before reading, so each Get below finds a stored value. The stored
	/// anti-aliasing and vSync are applied to QualitySettings at once.
	/// </summary>
	void Awake(){
		if (PlayerPrefs.HasKey("MUSV") == false){
			PlayerPrefs.SetFloat("MUSV", 0.8f);
		}
		if (PlayerPrefs.HasKey("SFXV") == false){
			PlayerPrefs.SetFloat("SFXV", 0.6f);
		}
		if (PlayerPrefs.HasKey("AASAV") == false){
			PlayerPrefs.SetInt("AASAV", 8);
		}
		if (PlayerPrefs.HasKey("VSSAV") == false){
			PlayerPrefs.SetInt("VSSAV", 1);
		}
		PlayerPrefs.Save();
		MusicVol = PlayerPrefs.GetFloat("MUSV");
		SFXVol = PlayerPrefs.GetFloat("SFXV");
		QualitySettings.antiAliasing = PlayerPrefs.GetInt("AASAV");
		QualitySettings.vSyncCount = PlayerPrefs.GetInt("VSSAV");
	}
	void Start () {
		MainMenuY = new float[3];
		MainMenuY[0] = 1.108704f;
		MainMenuY[1] = 0.1706339f;
		MainMenuY[2] = -0.7361211f;
		
		// Snaps the cursor to row 0 so the first Lerp starts there rather than at its scene
		// position.
		SetY(transform, MainMenuY[curPos]);
		newCurPos = MainMenuY[curPos];
		
		MainMenuY1 = new float[7];
		MainMenuY1[0] = 4.154052f;
		MainMenuY1[1] = 3.386876f;
		MainMenuY1[2] = 2.584792f;
		MainMenuY1[3] = 1.101419f;
		MainMenuY1[4] = 0.3840904f;
		MainMenuY1[5] = -1.87127f;
		MainMenuY1[6] = -2.638582f;
		
		cam = Camera.main;
		camTr = cam.transform;
		// Hidden because OnGUI draws curtex as the pointer instead.
		Screen.showCursor = false;
		
		reses = Screen.resolutions;
		resTotal = reses.Length;
		resText = GameObject.Find("ResolutionText").GetComponent<TextMesh>();
		// Looks for the entry matching the current width and height. If none matches, resCurrent
		// keeps its default of 0 and the first listed resolution is shown.
		for(int r = 0; r < resTotal; r++) {
			if(reses[r].width == Screen.currentResolution.width) {
				if(reses[r].height == Screen.currentResolution.height) {
					resCurrent = r;
					break;
				}
			}
		}
		resText.text = reses[resCurrent].width.ToString() + "x" + reses[resCurrent].height.ToString();
		
		
		AAcur = GameObject.Find("CursorAA").GetComponent<Transform>();
		AAcurX = new float[4];
		AAcurX[0] = 20.3423f;
		AAcurX[1] = 21.49049f;
		AAcurX[2] = 22.63549f;
		AAcurX[3] = 23.71703f;
		// Maps the live sample count to a marker stop: 0→0, 2→1, 4→2, 8→3. Any other count leaves
		// AAcurPos at 0.
		if(QualitySettings.antiAliasing == 0){
			AAcurPos = 0;
		}
		if(QualitySettings.antiAliasing == 2){
			AAcurPos = 1;
		}
		if(QualitySettings.antiAliasing == 4){
			AAcurPos = 2;
		}
		if(QualitySettings.antiAliasing == 8){
			AAcurPos = 3;
		}
		SetX(AAcur, AAcurX[AAcurPos]);
		AAcurNewPos = AAcurX[AAcurPos];
		
		VScur = GameObject.Find("CursorVS").GetComponent<Transform>();
		VScurX = new float[2];
		// Index 1 (vSync on) sits at the smaller X and index 0 (off) at the larger one. A
		// vSyncCount other than 0 or 1 leaves VScurPos at 0.
		VScurX[1] = 20.34395f;
		VScurX[0] = 22.16733f;
		if(QualitySettings.vSyncCount == 0){
			VScurPos = 0;
		}
		if(QualitySettings.vSyncCount == 1){
			VScurPos = 1;
		}
		SetX(VScur, VScurX[VScurPos]);
		VScurNewPos = VScurX[VScurPos];
		
		MVText = GameObject.Find("MusicVolText").GetComponent<TextMesh>();
		SVText = GameObject.Find("SFXVolText").GetComponent<TextMesh>();
		// Volumes are shown as whole percentages, e.g. 0.8 becomes 80.
		MVText.text = Mathf.Round(MusicVol*100).ToString();
		SVText.text = Mathf.Round(SFXVol*100).ToString();
	}
	void Update () {
		// Main-menu screen: w and s wrap over rows 0..2, and Space acts on the selected row. Row 0
		// loads scene 1, row 1 opens options and row 2 quits.
		if(scr == 0){
			if(Input.GetKeyDown("w")){
				curPos--;
				if(curPos < 0){curPos = 2;}
				newCurPos = MainMenuY[curPos];
			}
			if(Input.GetKeyDown("s")){
				curPos++;
				if(curPos > 2){curPos = 0;}
				newCurPos = MainMenuY[curPos];
			}
			if(Input.GetKeyDown(KeyCode.Space)){
				if(curPos == 0){Application.LoadLevel(1);}
				if(curPos == 1){
					// Opening options moves the camera target to 20 and snaps the cursor to
					// options row 0 with a wider X position and scale. It then returns at once,
					// which also skips this frame's easing step.
					newCamPos = 20;
					curPos = 0;
					SetY(transform, MainMenuY1[curPos]);
					newCurPos = MainMenuY1[curPos];
					SetX(transform, 17.68134f);
					SetScaleX(transform, 5.3f);
					scr = 1;
					return;
				}
				if(curPos == 2){Application.Quit();}
			}
			
			// Only while the mouse moves, a ray of up to 15 units from the pointer selects the row
			// whose collider it hits. A still mouse therefore leaves keyboard choices alone.
			if(Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0){
				if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15)){
					if(hit.transform.name == "MMCP0"){
						curPos = 0;
						newCurPos = MainMenuY[curPos];
					}
					if(hit.transform.name == "MMCP1"){
						curPos = 1;
						newCurPos = MainMenuY[curPos];
					}
					if(hit.transform.name == "MMCP2"){
						curPos = 2;
						newCurPos = MainMenuY[curPos];
					}
				}
			}
			// A left click on a row collider acts like Space on that row.
			if(Input.GetMouseButtonDown(0)){
				if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15)){
					if(hit.transform.name == "MMCP0"){Application.LoadLevel(1);}
					if(hit.transform.name == "MMCP1"){
						newCamPos = 20;
						curPos = 0;
						SetY(transform, MainMenuY1[curPos]);
						newCurPos = MainMenuY1[curPos];
						SetX(transform, 17.68134f);
						SetScaleX(transform, 5.3f);
						scr = 1;
						return;
					}
					if(hit.transform.name == "MMCP2"){Application.Quit();}
				}
			}
		}
		
		// Options screen: w and s wrap over rows 0..6, and a and d change the setting on rows
		// 0..4.
		if(scr == 1){
			if(Input.GetKeyDown("w")){
				curPos--;
				if(curPos < 0){curPos = 6;}
				newCurPos = MainMenuY1[curPos];
			}
			if(Input.GetKeyDown("s")){
				curPos++;
				if(curPos > 6){curPos = 0;}
				newCurPos = MainMenuY1[curPos];
			}
			
			if(Input.GetKeyDown("a")){
				if(curPos == 0){
					// The resolution choice wraps both ways; e.g. with 5 entries, pressing a at
					// index 0 moves to index 4.
					resCurrent--;
					if(resCurrent < 0)resCurrent = resTotal-1;
					resText.text = reses[resCurrent].width.ToString() + "x" + reses[resCurrent].height.ToString();
				}
				if(curPos == 1){	
					// The anti-aliasing and vSync markers wrap over their stops. Only the target X
					// changes here; the end of Update moves the marker.
					AAcurPos--;
					if(AAcurPos < 0){AAcurPos = 3;}
					AAcurNewPos = AAcurX[AAcurPos];
				}
				if(curPos == 2){	
					VScurPos--;
					if(VScurPos < 0){VScurPos = 1;}
					VScurNewPos = VScurX[VScurPos];
				}
				if(curPos == 3){
					// Volume steps by 0.05 and is clamped to 0..1; e.g. 0.98 plus 0.05 gives 1.03,
					// which is clamped to 1 and shown as 100.
					MusicVol -= 0.05f;
					if(MusicVol < 0){MusicVol = 0;}
					MVText.text = Mathf.Round(MusicVol*100).ToString();
				}
				if(curPos == 4){
					SFXVol -= 0.05f;
					if(SFXVol < 0){SFXVol = 0;}
					SVText.text = Mathf.Round(SFXVol*100).ToString();
				}
			}
			if(Input.GetKeyDown("d")){
				if(curPos == 0){
					resCurrent++;
					if(resCurrent > resTotal-1)resCurrent = 0;
					resText.text = reses[resCurrent].width.ToString() + "x" + reses[resCurrent].height.ToString();
				}
				if(curPos == 1){	
					AAcurPos++;
					if(AAcurPos > 3){AAcurPos = 0;}
					AAcurNewPos = AAcurX[AAcurPos];
				}
				if(curPos == 2){	
					VScurPos++;
					if(VScurPos > 1){VScurPos = 0;}
					VScurNewPos = VScurX[VScurPos];
				}
				if(curPos == 3){
					MusicVol += 0.05f;
					if(MusicVol > 1){MusicVol = 1;}
					MVText.text = Mathf.Round(MusicVol*100).ToString();
				}
				if(curPos == 4){
					SFXVol += 0.05f;
					if(SFXVol > 1){SFXVol = 1;}
					SVText.text = Mathf.Round(SFXVol*100).ToString();
				}
			}
			
			if(Input.GetKeyDown(KeyCode.Space)){
				// Apply (row 5) returns to the main menu and turns the marker stops into
				// QualitySettings values (stop 2 becomes 4 samples). It then saves all four
				// settings and switches to the chosen resolution in full screen.
				if(curPos == 5){
					newCamPos = 0;
					curPos = 0;
					SetY(transform, MainMenuY[curPos]);
					newCurPos = MainMenuY[curPos];
					SetX(transform, 0.05951774f);
					SetScaleX(transform, 4);
					scr = 0;
					if(AAcurPos == 0){QualitySettings.antiAliasing = 0;}
					if(AAcurPos == 1){QualitySettings.antiAliasing = 2;}
					if(AAcurPos == 2){QualitySettings.antiAliasing = 4;}
					if(AAcurPos == 3){QualitySettings.antiAliasing = 8;}
					QualitySettings.vSyncCount = VScurPos;
					
					PlayerPrefs.SetFloat("MUSV", MusicVol);
					PlayerPrefs.SetFloat("SFXV", SFXVol);
					PlayerPrefs.SetInt("AASAV", QualitySettings.antiAliasing);
					PlayerPrefs.SetInt("VSSAV", QualitySettings.vSyncCount);
					PlayerPrefs.Save();
					Screen.SetResolution(reses[resCurrent].width, reses[resCurrent].height, true);
					return;
				}
				// Back (row 6) and Escape return without touching QualitySettings or PlayerPrefs.
				// The pending values stay in the fields, so a later Apply still writes them.
				if(curPos == 6){
					newCamPos = 0;
					curPos = 0;
					SetY(transform, MainMenuY[curPos]);
					newCurPos = MainMenuY[curPos];
					SetX(transform, 0.05951774f);
					SetScaleX(transform, 4);
					scr = 0;
					return;
				}
			}
			if(Input.GetKeyDown(KeyCode.Escape)){
				newCamPos = 0;
				curPos = 0;
				SetY(transform, MainMenuY[curPos]);
				newCurPos = MainMenuY[curPos];
				SetX(transform, 0.05951774f);
				SetScaleX(transform, 4);
				scr = 0;
				return;
			}
			
			// Hovering a row label, or any of that row's arrow or option colliders, selects the
			// row.
			if(Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0){
				if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15)){
					if(hit.transform.name == "OMCP0" || hit.transform.name == "OMDR" || hit.transform.name == "OMIR"){
						curPos = 0;
						newCurPos = MainMenuY1[curPos];
					}
					if(hit.transform.name == "OMCP1" || hit.transform.name == "OMAA0" || hit.transform.name == "OMAA1" || hit.transform.name == "OMAA2" || hit.transform.name == "OMAA3"){
						curPos = 1;
						newCurPos = MainMenuY1[curPos];
					}
					if(hit.transform.name == "OMCP2" || hit.transform.name == "OMVS0" || hit.transform.name == "OMVS1"){
						curPos = 2;
						newCurPos = MainMenuY1[curPos];
					}
					if(hit.transform.name == "OMCP3" || hit.transform.name == "OMMVD" || hit.transform.name == "OMMVI"){
						curPos = 3;
						newCurPos = MainMenuY1[curPos];
					}
					if(hit.transform.name == "OMCP4" || hit.transform.name == "OMSVD" || hit.transform.name == "OMSVI"){
						curPos = 4;
						newCurPos = MainMenuY1[curPos];
					}
					if(hit.transform.name == "OMCP5"){
						curPos = 5;
						newCurPos = MainMenuY1[curPos];
					}
					if(hit.transform.name == "OMCP6"){
						curPos = 6;
						newCurPos = MainMenuY1[curPos];
					}
				}
			}
			// Clicks act directly: OMDR and OMIR step the resolution, OMAA0..3 pick an
			// anti-aliasing stop, and the volume arrows step by 0.05 like a and d.
			if(Input.GetMouseButtonDown(0)){
				if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15)){
					if(hit.transform.name == "OMCP5"){
						newCamPos = 0;
						curPos = 0;
						SetY(transform, MainMenuY[curPos]);
						newCurPos = MainMenuY[curPos];
						SetX(transform, 0.05951774f);
						SetScaleX(transform, 4);
						scr = 0;
						
						if(AAcurPos == 0){QualitySettings.antiAliasing = 0;}
						if(AAcurPos == 1){QualitySettings.antiAliasing = 2;}
						if(AAcurPos == 2){QualitySettings.antiAliasing = 4;}
						if(AAcurPos == 3){QualitySettings.antiAliasing = 8;}
						QualitySettings.vSyncCount = VScurPos;
						
						PlayerPrefs.SetFloat("MUSV", MusicVol);
						PlayerPrefs.SetFloat("SFXV", SFXVol);
						PlayerPrefs.SetInt("AASAV", QualitySettings.antiAliasing);
						PlayerPrefs.SetInt("VSSAV", QualitySettings.vSyncCount);
						PlayerPrefs.Save();
						Screen.SetResolution(reses[resCurrent].width, reses[resCurrent].height, true);
						return;
					}
					if(hit.transform.name == "OMCP6"){
						newCamPos = 0;
						curPos = 0;
						SetY(transform, MainMenuY[curPos]);
						newCurPos = MainMenuY[curPos];
						SetX(transform, 0.05951774f);
						SetScaleX(transform, 4);
						scr = 0;
						return;
					}
					if(hit.transform.name == "OMDR"){
						resCurrent--;
						if(resCurrent < 0)resCurrent = resTotal-1;
						resText.text = reses[resCurrent].width.ToString() + "x" + reses[resCurrent].height.ToString();
					}
					if(hit.transform.name == "OMIR"){
						resCurrent++;
						if(resCurrent > resTotal-1)resCurrent = 0;
						resText.text = reses[resCurrent].width.ToString() + "x" + reses[resCurrent].height.ToString();
					}
					if(hit.transform.name == "OMAA0"){
						AAcurPos = 0;
						AAcurNewPos = AAcurX[AAcurPos];
					}
					if(hit.transform.name == "OMAA1"){
						AAcurPos = 1;
						AAcurNewPos = AAcurX[AAcurPos];
					}
					if(hit.transform.name == "OMAA2"){
						AAcurPos = 2;
						AAcurNewPos = AAcurX[AAcurPos];
					}
					if(hit.transform.name == "OMAA3"){
						AAcurPos = 3;
						AAcurNewPos = AAcurX[AAcurPos];
					}
					// OMVS0 picks index 1 (vSyncCount 1) and OMVS1 picks index 0, matching the
					// reversed X stops set in Start.
					if(hit.transform.name == "OMVS0"){
						VScurPos = 1;
						VScurNewPos = VScurX[VScurPos];
					}
					if(hit.transform.name == "OMVS1"){
						VScurPos = 0;
						VScurNewPos = VScurX[VScurPos];
					}
					if(hit.transform.name == "OMMVD"){
						MusicVol -= 0.05f;
						if(MusicVol < 0){MusicVol = 0;}
						MVText.text = Mathf.Round(MusicVol*100).ToString();
					}
					if(hit.transform.name == "OMMVI"){
						MusicVol += 0.05f;
						if(MusicVol > 1){MusicVol = 1;}
						MVText.text = Mathf.Round(MusicVol*100).ToString();
					}
					if(hit.transform.name == "OMSVD"){
						SFXVol -= 0.05f;
						if(SFXVol < 0){SFXVol = 0;}
						SVText.text = Mathf.Round(SFXVol*100).ToString();
					}
					if(hit.transform.name == "OMSVI"){
						SFXVol += 0.05f;
						if(SFXVol > 1){SFXVol = 1;}
						SVText.text = Mathf.Round(SFXVol*100).ToString();
					}
				}
			}
		}
	
		// Each frame, every moving part covers deltaTime*10 of its remaining distance, about a
		// sixth at 60 fps, which gives an ease-out. Lerp clamps the fraction, so below 10 fps the
		// parts snap to their targets.
		SetY(transform, Mathf.Lerp(transform.position.y, newCurPos, Time.deltaTime*10));
		SetX(camTr, Mathf.Lerp(camTr.position.x, newCamPos, Time.deltaTime*10));
		SetX(AAcur, Mathf.Lerp(AAcur.position.x, AAcurNewPos, Time.deltaTime*10));
		SetX(VScur, Mathf.Lerp(VScur.position.x, VScurNewPos, Time.deltaTime*10));
	}
	
	void OnGUI(){
		// Shows the live vSyncCount in the top-left corner.
		GUI.Label(new Rect(10,10,100,100),QualitySettings.vSyncCount.ToString());
		// Flips the mouse Y from bottom-up to GUI top-down: y - (y - h/2)*2 equals h - y. For
		// example, with h = 1080 and y = 100 the texture is drawn at 980.
		GUI.DrawTexture(new Rect(Input.mousePosition.x, Input.mousePosition.y - (Input.mousePosition.y - Screen.height/2)*2, 32, 32), curtex, ScaleMode.ScaleToFit, true, 0);
	}
}
