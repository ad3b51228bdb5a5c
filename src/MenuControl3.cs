/*
 * Runs a two-screen menu in Unity: a main list of three rows and an options list of seven rows,
 * driven by W/S/A/D, Space, mouse hover and left click. The object this script sits on is the
 * highlight bar. Input handlers only set targets: bar Y, camera X, and the X of the anti-aliasing
 * and vsync cursors. The end of Update then lerps every transform toward its target each frame.
 * The field scr picks which screen's input is read, and curPos indexes MainMenuY or MainMenuY1 to
 * match.
 */
using UnityEngine;

public class MenuControl3 : MonoBehaviour{
	/// <summary>
	/// Drawn at the mouse position in OnGUI as the visible pointer, since Start hides the system
	/// cursor.
	/// </summary>
	public Texture curtex=null;
	Camera cam;
	Transform camTr;
	/// <summary>
	/// Target camera X that Update lerps toward: 0 for the main screen, 20 for options.
	/// </summary>
	public float newCamPos;
	RaycastHit hit;
	
	/// <summary>
	/// Bar Y for the three main rows, indexed by curPos while scr is 0.
	/// </summary>
	float[] MainMenuY;
	/// <summary>
	/// Bar Y for the seven option rows, indexed by curPos while scr is 1.
	/// </summary>
	float[] MainMenuY1;
	int curPos =0;
	/// <summary>
	/// Target Y the bar lerps toward each frame; a screen switch also snaps the bar straight to it.
	/// </summary>
	float newCurPos;
	
	int f=0;
	/// <summary>
	/// Active screen: 0 is the main menu, 1 is options.
	/// </summary>
	int scr=0;
	
	TextMesh resText;
	Resolution[] reses;
	int resTotal;
	/// <summary>
	/// Index into reses of the resolution shown in resText; it is only applied to the screen when
	/// options are confirmed.
	/// </summary>
	int resCurrent;
	
	Transform AAcur;
	float[] AAcurX;
	/// <summary>
	/// Index 0 to 3 into AAcurX, matching antiAliasing 0, 2, 4 and 8.
	/// </summary>
	int AAcurPos;
	float AAcurNewPos;
	
	Transform VScur;
	float[] VScurX;
	/// <summary>
	/// Index into VScurX that is also written directly as vSyncCount, so it must stay 0 or 1.
	/// </summary>
	int VScurPos;
	float VScurNewPos;
	
	
	void Start () {
		
		MainMenuY = new float[3];
		MainMenuY[0]=1.108704f; //y
		MainMenuY[1]=0.1706339f;
		MainMenuY[2]=-0.7361211f;
		
		// Snaps the bar to row 0 so it starts in place instead of sliding in from its scene
		// position.
		transform.position = new Vector3(transform.position.x, MainMenuY[curPos], transform.position.z);
		newCurPos=MainMenuY[curPos];
		
		MainMenuY1 = new float[7];
		MainMenuY1[0]=4.154052f;
		MainMenuY1[1]=3.386876f;
		MainMenuY1[2]=2.584792f;
		MainMenuY1[3]=1.101419f;
		MainMenuY1[4]=0.3840904f;
		MainMenuY1[5]=-1.87127f;
		MainMenuY1[6]=-2.638582f;
		
		cam = Camera.main;
		camTr = cam.transform;
		
		
		Screen.showCursor = false;
		
		
		reses = Screen.resolutions;
		resTotal = reses.Length;
		
		resText= (TextMesh)GameObject.Find("ResolutionText").GetComponent(typeof(TextMesh));
		
		// Finds the entry equal to the current resolution; if none matches, resCurrent keeps its
		// default of 0.
		for (var i=0; i < resTotal; i++){
			if(reses[i].width == Screen.currentResolution.width)
				if(reses[i].height == Screen.currentResolution.height){
					resCurrent=i;break;
				}
		}
		resText.text = reses[resCurrent].width.ToString()+"x"+reses[resCurrent].height.ToString();
		
		AAcur= (Transform)GameObject.Find("CursorAA").GetComponent(typeof(Transform));
		
		AAcurX = new float[4];
		AAcurX[0]=20.3423f;
		AAcurX[1]=21.49049f;
		AAcurX[2]=22.63549f;
		AAcurX[3]=23.71703f;
		
		// info: 0x, 2x, 4x, 8x
		if(QualitySettings.antiAliasing==0)
			AAcurPos=0;
		// Any antiAliasing value other than 0, 2, 4 or 8 leaves AAcurPos at 0.
		if(QualitySettings.antiAliasing==2)
			AAcurPos=1;	
		if(QualitySettings.antiAliasing==4)
			AAcurPos=2;
		if(QualitySettings.antiAliasing==8)
			AAcurPos=3;
		
		// Setting the target to the same X as the snapped position keeps Update's lerp from moving
		// the cursor.
		AAcur.position = new Vector3(AAcurX[AAcurPos], AAcur.position.y, AAcur.position.z);
		AAcurNewPos = AAcurX[AAcurPos];
		
		VScur= (Transform)GameObject.Find("CursorVS").GetComponent(typeof(Transform));
		
		VScurX = new float[2];
		VScurX[0]=22.16733f;
		VScurX[1]=20.34395f;
		
		// A vSyncCount other than 0 or 1 leaves VScurPos at 0.
		if(QualitySettings.vSyncCount==0)
			VScurPos=0;
		if(QualitySettings.vSyncCount==1)
			VScurPos=1;
		
		VScur.position = new Vector3(VScurX[VScurPos], VScur.position.y, VScur.position.z);
		VScurNewPos = VScurX[VScurPos];
	}
	
	void Update () {
		
		if(scr==0){
			// W moves up and wraps, so from row 0 it goes to row 2; S wraps the other way.
			if(Input.GetKeyDown("w")){
				curPos-=1;
				if(curPos<0) curPos=2;
					newCurPos=MainMenuY[curPos];
			}
			if(Input.GetKeyDown("s")){
				curPos+=1;
				if(curPos>2) curPos=0;
					newCurPos=MainMenuY[curPos];
			}	
		
			// Row 0 loads scene index 1, row 1 opens options, and row 2 has no Space action here.
			if(Input.GetKeyDown(KeyCode.Space)){
				if(curPos==0) Application.LoadLevel(1);
				if(curPos==1){
		
					// Entering options: the camera target moves to X 20, and the bar snaps to
					// option row 0 with a new X and width. Because of the snap, the bar does not
					// glide across the change.
					newCamPos=20;
					
					curPos=0;
					var newPosY = MainMenuY1[curPos];
					transform.position = new Vector3(transform.position.x, newPosY, transform.position.z);
					newCurPos=MainMenuY1[curPos];
					
					var newPosX = 17.68134f;
					transform.position = new Vector3(newPosX, transform.position.y, transform.position.z);
					
					var newScaleX = 5.3f;
					transform.localScale = new Vector3(newScaleX, transform.localScale.y, transform.localScale.z);
		
					scr=1;
					// Returning ends the frame so the options block below cannot act on the same
					// key press or click; it also skips the lerps for that frame.
					return;
				}
			}
			
			// Hover is read only when the mouse moved, so a still pointer does not override
			// keyboard selection. The ray reaches 15 units, and objects MMCP0 to MMCP2 map to rows
			// 0 to 2.
			if(Input.GetAxis("Mouse X")!=0 || Input.GetAxis("Mouse Y")!=0){
				
				if (Physics.Raycast (cam.ScreenPointToRay (Input.mousePosition), out hit, 15)) {
					if(hit.transform.name=="MMCP0"){
						curPos=0;
						newCurPos=MainMenuY[curPos];
					}
					if(hit.transform.name=="MMCP1"){
						curPos=1;
						newCurPos=MainMenuY[curPos];
					}
					if(hit.transform.name=="MMCP2"){
						curPos=2;
						newCurPos=MainMenuY[curPos];
					}
				}
			
			}
			
			// A click works like Space on the row under the pointer; MMCP2 has no click action.
			if (Input.GetMouseButtonDown (0)){
				if (Physics.Raycast (cam.ScreenPointToRay (Input.mousePosition), out hit, 15)) {
					if(hit.transform.name=="MMCP0"){
						Application.LoadLevel(1);
					}
					if(hit.transform.name=="MMCP1"){
						newCamPos=20;
						
						curPos=0;
						var newPosY = MainMenuY1[curPos];
						transform.position = new Vector3(transform.position.x, newPosY, transform.position.z);
						newCurPos=MainMenuY1[curPos];
						
						var newPosX = 17.68134f;
						transform.position = new Vector3(newPosX, transform.position.y, transform.position.z);
						
						var newScaleX = 5.3f;
						transform.localScale = new Vector3(newScaleX, transform.localScale.y, transform.localScale.z);
		
						scr=1;
						return;
					}
				}	
			}
				

			
		}
		
		
		// Option rows are 0 resolution, 1 anti-aliasing, 2 vsync, 5 apply and back, 6 back without
		// applying; rows 3 and 4 have no action here.
		if(scr==1){
			
			if(Input.GetKeyDown("w")){
				curPos-=1;
				if(curPos<0) curPos=6;
					newCurPos=MainMenuY1[curPos];
			}
			if(Input.GetKeyDown("s")){
				curPos+=1;
				if(curPos>6) curPos=0;
					newCurPos=MainMenuY1[curPos];
			}
			
			// A and D step the focused row's value with wraparound. For example, with resTotal 5
			// and resCurrent 0, A gives 4. Resolution changes only update the label text.
			if(Input.GetKeyDown("a")){
				if(curPos==0){
					resCurrent-=1;
					if(resCurrent<0) resCurrent=resTotal-1;
					resText.text = reses[resCurrent].width.ToString()+"x"+reses[resCurrent].height.ToString();
				}
				if(curPos==1){
					AAcurPos-=1;
					if(AAcurPos<0) AAcurPos=3;
					AAcurNewPos = AAcurX[AAcurPos];
				}
				if(curPos==2){
					VScurPos-=1;
					if(VScurPos<0) VScurPos=1;
					VScurNewPos = VScurX[VScurPos];
				}
			}
			if(Input.GetKeyDown("d")){
				if(curPos==0){
					resCurrent+=1;
					if(resCurrent>resTotal-1) resCurrent=0;
					resText.text = reses[resCurrent].width.ToString()+"x"+reses[resCurrent].height.ToString();
				}
				if(curPos==1){
					AAcurPos+=1;
					if(AAcurPos>3) AAcurPos=0;
					AAcurNewPos = AAcurX[AAcurPos];
				}
				if(curPos==2){
					VScurPos+=1;
					if(VScurPos>1) VScurPos=0;
					VScurNewPos = VScurX[VScurPos];
				}
			}
			
			if(Input.GetKeyDown(KeyCode.Space)){
				// Row 5 returns to the main screen and then applies the pending values. For
				// example, AAcurPos 2 gives antiAliasing 4, VScurPos is written directly as
				// vSyncCount, and the chosen resolution is set fullscreen.
				if(curPos==5){
					newCamPos=0;
					
					curPos=0;
					var newPosY = MainMenuY[curPos];
					transform.position = new Vector3(transform.position.x, newPosY, transform.position.z);
					newCurPos=MainMenuY[curPos];
					
					var newPosX = 0.05951774f;
					transform.position = new Vector3(newPosX, transform.position.y, transform.position.z);
					
					var newScaleX = 4;
					transform.localScale = new Vector3(newScaleX, transform.localScale.y, transform.localScale.z);
					
					scr=0;
					
					if(AAcurPos==0) QualitySettings.antiAliasing=0;
					if(AAcurPos==1) QualitySettings.antiAliasing=2;
					if(AAcurPos==2) QualitySettings.antiAliasing=4;
					if(AAcurPos==3) QualitySettings.antiAliasing=8;
					
					QualitySettings.vSyncCount = VScurPos;
					
					Screen.SetResolution(reses[resCurrent].width, reses[resCurrent].height, true);
					
					return;
				}
				
				// Row 6 returns without applying, but resCurrent, AAcurPos and VScurPos keep their
				// edited values. The next visit to options therefore shows those choices rather
				// than the live settings.
				if(curPos==6){
					newCamPos=0;
					
					curPos=0;
					
					var newPosY = MainMenuY[curPos];
					transform.position = new Vector3(transform.position.x, newPosY, transform.position.z);
					newCurPos=MainMenuY[curPos];
					
					var newPosX = 0.05951774f;
					transform.position = new Vector3(newPosX, transform.position.y, transform.position.z);
					
					var newScaleX = 4;
					transform.localScale = new Vector3(newScaleX, transform.localScale.y, transform.localScale.z);
					
					scr=0;
					return;
				}
					
			}
			
			if(Input.GetAxis("Mouse X")!=0 || Input.GetAxis("Mouse Y")!=0){
				
				if (Physics.Raycast (cam.ScreenPointToRay (Input.mousePosition), out hit, 15)) {
					
					// Hovering a row's arrows or value buttons also moves focus to that row, so
					// the bar follows the pointer across the whole line.
					if(hit.transform.name=="OMCP0" ||
						hit.transform.name=="OMDR" ||
						hit.transform.name=="OMIR"){
						curPos=0;
						newCurPos=MainMenuY1[curPos];
					}
					
					if(hit.transform.name=="OMCP1" ||
						hit.transform.name=="OMAA0" ||
						hit.transform.name=="OMAA1" ||
						hit.transform.name=="OMAA2" ||
						hit.transform.name=="OMAA3"){
						curPos=1;
						newCurPos=MainMenuY1[curPos];
					}
					
					if(hit.transform.name=="OMCP2" ||
						hit.transform.name=="OMVS0" ||
						hit.transform.name=="OMVS1"){
						curPos=2;
						newCurPos=MainMenuY1[curPos];
					}
					
					if(hit.transform.name=="OMCP3"){
						curPos=3;
						newCurPos=MainMenuY1[curPos];
					}
					if(hit.transform.name=="OMCP4"){
						curPos=4;
						newCurPos=MainMenuY1[curPos];
					}
					if(hit.transform.name=="OMCP5"){
						curPos=5;
						newCurPos=MainMenuY1[curPos];;
					}
					if(hit.transform.name=="OMCP6"){
						curPos=6;
						newCurPos=MainMenuY1[curPos];
					}
					
				}
			
			}
			
			// Clicks repeat the Space and A/D actions for the object under the pointer. Buttons
			// set a value directly instead of stepping it.
			if (Input.GetMouseButtonDown (0)){
				if (Physics.Raycast (cam.ScreenPointToRay (Input.mousePosition), out hit, 15)) {
					if(hit.transform.name=="OMCP5"){
						newCamPos=0;
						
						curPos=0;
						var newPosY = MainMenuY[curPos];
						transform.position = new Vector3(transform.position.x, newPosY, transform.position.z);
						newCurPos=MainMenuY[curPos];
						
						var newPosX = 0.05951774f;
						transform.position = new Vector3(newPosX, transform.position.y, transform.position.z);
						
						var newScaleX = 4;
						transform.localScale = new Vector3(newScaleX, transform.localScale.y, transform.localScale.z);
						
						scr=0;
						
						if(AAcurPos==0) QualitySettings.antiAliasing=0;
						if(AAcurPos==1) QualitySettings.antiAliasing=2;
						if(AAcurPos==2) QualitySettings.antiAliasing=4;
						if(AAcurPos==3) QualitySettings.antiAliasing=8;
						
						QualitySettings.vSyncCount = VScurPos;
						
						Screen.SetResolution(reses[resCurrent].width, reses[resCurrent].height, true);

						return;
					}
					
					if(hit.transform.name=="OMCP6"){
						newCamPos=0;
						
						curPos=0;
						var newPosY = MainMenuY[curPos];
						transform.position = new Vector3(transform.position.x, newPosY, transform.position.z);
						newCurPos=MainMenuY[curPos];
						
						var newPosX = 0.05951774f;
						transform.position = new Vector3(newPosX, transform.position.y, transform.position.z);
						
						var newScaleX = 4;
						transform.localScale = new Vector3(newScaleX, transform.localScale.y, transform.localScale.z);
					
						scr=0;
						
						return;
					}
					
					// OMDR and OMIR step the resolution down and up with the same wraparound as A
					// and D.
					if(hit.transform.name=="OMDR"){
					resCurrent-=1;
						if(resCurrent<0) resCurrent=resTotal-1;
						resText.text = reses[resCurrent].width.ToString()+"x"+reses[resCurrent].height.ToString();
					}
					if(hit.transform.name=="OMIR"){
						resCurrent+=1;
						if(resCurrent>resTotal-1) resCurrent=0;
						resText.text = reses[resCurrent].width.ToString()+"x"+reses[resCurrent].height.ToString();
					}
					
					if(hit.transform.name=="OMAA0"){
						AAcurPos=0;
						AAcurNewPos = AAcurX[AAcurPos];
					}
					if(hit.transform.name=="OMAA1"){
						AAcurPos=1;
						AAcurNewPos = AAcurX[AAcurPos];
					}
					if(hit.transform.name=="OMAA2"){
						AAcurPos=2;
						AAcurNewPos = AAcurX[AAcurPos];
					}
					if(hit.transform.name=="OMAA3"){
						AAcurPos=3;
						AAcurNewPos = AAcurX[AAcurPos];
					}
					// OMVS0 selects index 1, vSyncCount 1, and OMVS1 selects index 0, matching the
					// X order in VScurX.
					if(hit.transform.name=="OMVS0"){
						VScurPos=1;
						VScurNewPos = VScurX[VScurPos];
					}
					if(hit.transform.name=="OMVS1"){
						VScurPos=0;
						VScurNewPos = VScurX[VScurPos];
					}
				}
					
			}
			
		}
		
		
		
		// Each frame covers deltaTime*10 of the remaining gap, about 0.17 at 60 fps, so motion
		// eases out. Mathf.Lerp clamps the factor at 1, so a long frame snaps to the target.
		transform.position = new Vector3(transform.position.x, Mathf.Lerp (transform.position.y, newCurPos, Time.deltaTime*10), transform.position.z);
		
		camTr.position = new Vector3(Mathf.Lerp (camTr.position.x, newCamPos, Time.deltaTime*10), camTr.position.y, camTr.position.z);
		
		AAcur.position = new Vector3(Mathf.Lerp (AAcur.position.x, AAcurNewPos, Time.deltaTime*10), AAcur.position.y, AAcur.position.z);
		VScur.position = new Vector3(Mathf.Lerp (VScur.position.x, VScurNewPos, Time.deltaTime*10), VScur.position.y, VScur.position.z);
		
	}
	
	void OnGUI(){
		// Shows the live vSyncCount at the top-left corner.
		GUI.Label(new Rect(10,10,100,100), QualitySettings.vSyncCount.ToString());
		// GUI y grows downward while mouse y grows upward, so y-(y-h/2)*2 flips the axis to h-y.
		// For example, height 600 and mouse y 100 give 500. Screen.height/2 is integer division,
		// so an odd height lands one pixel higher.
		GUI.DrawTexture(new Rect(Input.mousePosition.x,(Input.mousePosition.y-(Input.mousePosition.y-Screen.height/2)*2),32,32), curtex, ScaleMode.ScaleToFit);
	}

}
