/*
 * Drives a three-entry main menu. W/S keys or mouse hover move an index, and the object this
 * script is on glides to that entry's stored height as a highlight. Space or a left click on entry
 * 0 loads level 1. On entry 1 it instead sends the main camera toward x=20 and switches input off
 * until Enabl is called. OnGUI draws a texture at the mouse in place of the hidden system cursor.
 */
using UnityEngine;

public class MenuControl1 : MonoBehaviour {
	public Texture curtex;
	private Camera cam;
	private Transform camTr;
	public float newCamPos;
	public bool enabl = true;
	private RaycastHit hit;
	/// <summary>
	/// Highlight height for each entry, indexed by curPos, so curPos must stay within 0..2.
	/// </summary>
	private float[] MainMenuY;
	private float MainMenuX = 0.05951774f;
	private float MainMenuZ = 7.489243f;
	private int curPos;
	private float newCurPos;
	private int f;
	
	public void Start () {
		MainMenuY = new float[3];
		MainMenuY[0] = 1.108704f;
		MainMenuY[1] = 0.1706339f;
		MainMenuY[2] = -0.7361211f;
		Vector3 pos = this.transform.position;
		// curPos starts at 0, so the highlight begins on the first entry with no glide.
		pos.y = MainMenuY[curPos];
		this.transform.position = pos;
		newCurPos = MainMenuY[curPos];
		cam = Camera.main;
		camTr = cam.transform;
		Screen.showCursor = false;
	}
	
	public void Update () {
		if (enabl == true) {
			// KEYBOARD
			// UP
			if (Input.GetKeyDown("w")) {
				curPos--;
				// Wraps round: W on entry 0 gives -1, which becomes 2.
				if (curPos < 0) curPos = 2;
				newCurPos = MainMenuY[curPos];
			}
			// DOWN
			if (Input.GetKeyDown("s")) {
				curPos++;
				if (curPos > 2) curPos = 0;
				newCurPos = MainMenuY[curPos];
			}
			// SELECT
			if (Input.GetKeyDown("space")) {
				// PLAY
				if (curPos == 0) Application.LoadLevel(1);
				// OPTIONS
				if (curPos == 1) {
					newCamPos = 20;
					// Input stops here, but the camera still slides because the lerps below sit
					// outside the enabl check.
					enabl = false;
				}
			}
				
			// MOUSE
			if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0) if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15)) {
				// PLAY
				if (hit.transform.name == "MMCP0") {
					// Hover only counts on frames the mouse moved, so a still cursor resting on an
					// entry does not undo a W/S choice; the ray reaches 15 units.
					curPos = 0;
					newCurPos = MainMenuY[curPos];
				}
				// OPTIONS
				if (hit.transform.name == "MMCP1") {
					curPos = 1;
					newCurPos = MainMenuY[curPos];
				}
				if (hit.transform.name == "MMCP2") {
					curPos = 2;
					newCurPos = MainMenuY[curPos];
				}
			}
			// SELECT
			if (Input.GetMouseButtonDown(0)) if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15)) {
				// PLAY
				if (hit.transform.name == "MMCP0") Application.LoadLevel(1);
				// OPTIONS
				if (hit.transform.name == "MMCP1") {
					newCamPos = 20;
					enabl = false;
				}
			}
		}
		
		// LERPS
		float newY = Mathf.Lerp(this.transform.position.y, newCurPos, Time.deltaTime * 10);
		// Each frame covers deltaTime*10 of the remaining gap: at 60 fps that is about a sixth.
		// Mathf.Lerp clamps t to 1, so below 10 fps the highlight jumps straight to its target.
		Vector3 temp = this.transform.position;
		temp.y = newY;
		this.transform.position = temp;
		
		// Same easing for the camera x: from 0 toward 20 at 60 fps, the first frame moves about
		// 3.3.
		newY = Mathf.Lerp(camTr.position.x, newCamPos, Time.deltaTime * 10);
		temp = camTr.position;
		temp.x = newY;
		camTr.position = temp;
	}
	
	public void OnGUI () {
		// Input.mousePosition counts y from the bottom and GUI counts from the top; the expression
		// reduces to height minus y. For example, with height 600 and y 100, (100-300)*-2+100
		// gives 500.
		GUI.DrawTexture(new Rect(Input.mousePosition.x, ((Input.mousePosition.y - Screen.height / 2) * -2) + Input.mousePosition.y, 32, 32), curtex, ScaleMode.ScaleToFit, true, 0);
	}
	
	/// <summary>
	/// Turns input handling back on after opening the options switched it off.
	/// </summary>
	public void Enabl () {
		enabl = true;
	}
}
