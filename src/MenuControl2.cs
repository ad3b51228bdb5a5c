/*
 * Runs a two-screen menu in one component. scr 0 is a three-entry main menu and scr 1 a seven-row
 * options menu, both steered by W/S, mouse hover, and space or left click. One highlight object
 * glides to the stored height of the chosen row. Switching screens snaps it to the other screen's
 * first row, changes its x position and width, and sends the camera toward x=20 or back to 0. On
 * the options screen, row 0 cycles through Screen.resolutions with A/D or by clicking OMDR and
 * OMIR, and OK applies the choice full screen.
 */
using UnityEngine;

public class MenuControl2 : MonoBehaviour {
	public Texture curtex;
	private Camera cam;
	private Transform camTr;
	public float newCamPos;
	private RaycastHit hit;
	private float[] MainMenuY;
	/// <summary>
	/// Heights for the seven options rows, used while scr is 1; MainMenuY serves scr 0. curPos is
	/// reset to 0 on every screen change so it always indexes within the array in use.
	/// </summary>
	private float[] MainMenuY1;
	private int curPos;
	private float newCurPos;
	private int f;
	/// <summary>
	/// Active screen: 0 is the main menu and 1 is options; no other value is handled.
	/// </summary>
	private int scr;
	private TextMesh resText;
	/// <summary>
	/// Copy of Screen.resolutions taken in Start. resCurrent is the browsed index and resTotal its
	/// length.
	/// </summary>
	private Resolution[] reses;
	private int resTotal;
	private int resCurrent;
	
	
	public void Start () {
		int o;
		
		MainMenuY = new float[3];
		MainMenuY[0] = 1.108704f;
		MainMenuY[1] = 0.1706339f;
		MainMenuY[2] = -0.7361211f;
		Vector3 pos = this.transform.position;
		pos.y = MainMenuY[curPos];
		this.transform.position = pos;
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
		Screen.showCursor = false;
		reses = Screen.resolutions;
		resTotal = reses.Length;
		// Needs a scene object named ResolutionText with a TextMesh; it shows the browsed
		// resolution as width x height.
		resText = (TextMesh)GameObject.Find("ResolutionText").GetComponent(typeof(TextMesh));
		// Picks the entry matching the current resolution in both width and height. If none
		// matches, resCurrent stays 0 and the first listed resolution is shown.
		for(o = 0; o < resTotal; o++) if (reses[o].width == Screen.currentResolution.width) if (reses[o].height == Screen.currentResolution.height) {
			resCurrent = o;
			break;
		}
		resText.text = reses[resCurrent].width + "x" + reses[resCurrent].height;
	}
	
	public void Update () {
		// MAIN MENU
		if(scr == 0) {
			// KEYBOARD
			// UP
			if (Input.GetKeyDown("w")) {
				curPos--;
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
					// The highlight jumps straight to options row 0 and takes that screen's x and
					// a width of 5.3; only the camera glides.
					curPos = 0;
					Vector3 pos = this.transform.position;
					pos.y = MainMenuY1[curPos];
					this.transform.position = pos;
					newCurPos = MainMenuY1[curPos];
					pos = this.transform.position;
					pos.x = 17.68134f;
					this.transform.position = pos;
					Vector3 scale = this.transform.localScale;
					scale.x = 5.3f;
					this.transform.localScale = scale;
					scr = 1;
					// Ending the frame here keeps the options block below from reacting to the
					// same key press or click that opened it. The lerps also wait until the next
					// frame.
					return;
				}
			}
			// MOUSE
			if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0) if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15)) {
				// PLAY
				if (hit.transform.name == "MMCP0") {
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
					curPos = 0;
					Vector3 pos = this.transform.position;
					pos.y = MainMenuY1[curPos];
					this.transform.position = pos;
					newCurPos = MainMenuY1[curPos];
					pos = this.transform.position;
					pos.x = 17.68134f;
					this.transform.position = pos;
					Vector3 scale = this.transform.localScale;
					scale.x = 5.3f;
					this.transform.localScale = scale;
					scr = 1;
					return;
				}
			}
		}
		
		// OPTIONS MENU
		if(scr == 1) {
			// KEYBOARD
			// UP
			if (Input.GetKeyDown("w")) {
				curPos--;
				if (curPos < 0) curPos = 6;
				newCurPos = MainMenuY1[curPos];
			}
			// DOWN
			if (Input.GetKeyDown("s")) {
				curPos++;
				// Wraps over seven rows: S on row 6 gives 7, which becomes 0.
				if (curPos > 6) curPos = 0;
				newCurPos = MainMenuY1[curPos];
			}
			// LEFT
			if (Input.GetKeyDown("a") && curPos == 0) {
				// A and D act only on row 0. With 5 resolutions, A at index 0 wraps to 4, and D at
				// 4 wraps to 0.
				resCurrent--;
				if (resCurrent < 0) resCurrent = resTotal - 1;
				resText.text = reses[resCurrent].width + "x" + reses[resCurrent].height;
			}
			// RIGHT
			if (Input.GetKeyDown("d") && curPos == 0) {
				resCurrent++;
				if (resCurrent > resTotal - 1) resCurrent = 0;
				resText.text = reses[resCurrent].width + "x" + reses[resCurrent].height;
			}
			// SELECT
			if (Input.GetKeyDown("space")) {
				// OK
				if (curPos == 5) {
					// OK returns to the main screen, restores the highlight's x and its width of
					// 4, and applies the browsed resolution full screen.
					newCamPos = 0;
					curPos = 0;
					Vector3 pos = this.transform.position;
					pos.y = MainMenuY[curPos];
					this.transform.position = pos;
					newCurPos = MainMenuY[curPos];
					pos = this.transform.position;
					pos.x = 0.05951774f;
					this.transform.position = pos;
					Vector3 scale = this.transform.localScale;
					scale.x = 4;
					this.transform.localScale = scale;
					scr = 0;
					Screen.SetResolution(reses[resCurrent].width, reses[resCurrent].height, true);
					return;
				}
				// BACK
				if (curPos == 6) {
					// Back does the same without SetResolution. resCurrent and the label keep the
					// browsed value, so a later OK still applies it.
					newCamPos = 0;
					curPos = 0;
					Vector3 pos = this.transform.position;
					pos.y = MainMenuY[curPos];
					this.transform.position = pos;
					newCurPos = MainMenuY[curPos];
					pos = this.transform.position;
					pos.x = 0.05951774f;
					this.transform.position = pos;
					Vector3 scale = this.transform.localScale;
					scale.x = 4;
					this.transform.localScale = scale;
					scr = 0;
					return;
				}
			}
			// MOUSE
			if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0) if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15)) {
				// RESOLUTION
				if (hit.transform.name == "OMCP0" || hit.transform.name == "OMDR" || hit.transform.name == "OMIR") {
					// Hovering the resolution row or either of OMDR and OMIR selects row 0, so A/D
					// then act on it.
					curPos = 0;
					newCurPos = MainMenuY1[curPos];
				}
				if (hit.transform.name == "OMCP1") {
					curPos = 1;
					newCurPos = MainMenuY1[curPos];
				}
				if (hit.transform.name == "OMCP2") {
					curPos = 2;
					newCurPos = MainMenuY1[curPos];
				}
				if (hit.transform.name == "OMCP3") {
					curPos = 3;
					newCurPos = MainMenuY1[curPos];
				}
				if (hit.transform.name == "OMCP4") {
					curPos = 4;
					newCurPos = MainMenuY1[curPos];
				}
				// OK
				if (hit.transform.name == "OMCP5") {
					curPos = 5;
					newCurPos = MainMenuY1[curPos];
				}
				// BACK
				if (hit.transform.name == "OMCP6") {
					curPos = 6;
					newCurPos = MainMenuY1[curPos];
				}
			}
			// SELECT
			if (Input.GetMouseButtonDown(0)) if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15)) {
				// OK
				if (hit.transform.name == "OMCP5") {
					newCamPos = 0;
					curPos = 0;
					Vector3 pos = this.transform.position;
					pos.y = MainMenuY[curPos];
					this.transform.position = pos;
					newCurPos = MainMenuY[curPos];
					pos = this.transform.position;
					pos.x = 0.05951774f;
					this.transform.position = pos;
					Vector3 scale = this.transform.localScale;
					scale.x = 4;
					this.transform.localScale = scale;
					scr = 0;
					Screen.SetResolution(reses[resCurrent].width, reses[resCurrent].height, true);
					return;
				}
				// BACK
				if (hit.transform.name == "OMCP6") {
					newCamPos = 0;
					curPos = 0;
					Vector3 pos = this.transform.position;
					pos.y = MainMenuY[curPos];
					this.transform.position = pos;
					newCurPos = MainMenuY[curPos];
					pos = this.transform.position;
					pos.x = 0.05951774f;
					this.transform.position = pos;
					Vector3 scale = this.transform.localScale;
					scale.x = 4;
					this.transform.localScale = scale;
					scr = 0;
					return;
				}
				// SWITCH RESOLUTION LEFT
				if (hit.transform.name == "OMDR") {
					// Clicking OMDR or OMIR steps the resolution even when row 0 is not selected,
					// wrapping the same way as A and D.
					resCurrent--;
					if (resCurrent < 0) resCurrent = resTotal - 1;
					resText.text = reses[resCurrent].width + "x" + reses[resCurrent].height;
				}
				// SWITCH RESOLUTION RIGHT
				if (hit.transform.name == "OMIR") {
					resCurrent++;
					if (resCurrent > resTotal - 1) resCurrent = 0;
					resText.text = reses[resCurrent].width + "x" + reses[resCurrent].height;
				}
			}
		}
		// LERPS
		float newY = Mathf.Lerp(this.transform.position.y, newCurPos, Time.deltaTime * 10);
		Vector3 temp = this.transform.position;
		temp.y = newY;
		this.transform.position = temp;
		
		// The camera x eases toward 20 or 0 by deltaTime*10 of the gap each frame, a fifth at 50
		// fps. Mathf.Lerp clamps t, so below 10 fps it lands at once.
		newY = Mathf.Lerp(camTr.position.x, newCamPos, Time.deltaTime * 10);
		temp = camTr.position;
		temp.x = newY;
		camTr.position = temp;
	}
	
	public void OnGUI () {
		// Draws the 32-pixel cursor texture at the mouse. The y expression equals Screen.height
		// minus mouse y, which turns bottom-up input coordinates into top-down GUI ones.
		GUI.DrawTexture(new Rect(Input.mousePosition.x, ((Input.mousePosition.y - Screen.height / 2) * -2) + Input.mousePosition.y, 32, 32), curtex, ScaleMode.ScaleToFit, true, 0);
	}
}
