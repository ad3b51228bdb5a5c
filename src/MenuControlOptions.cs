/*
 * Moves a separate seven-row cursor for the options screen with w, s and mouse hover, easing it
 * toward the chosen row's Y each frame. It holds no settings itself. On rows 5 and 6 it hands
 * control back through the MenuControl1 component found on the "Cursor" object, resetting that
 * component's newCamPos and scheduling its Enabl method by name.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuControlOptions : MonoBehaviour {
	private Camera cam;
	private RaycastHit hit;
	private float[] MainMenuY;
	private int curPos;
	private float newCurPos;
	private int f;
	private MenuControl1 cur;

	private static void SetY(Transform t, float y) {
		Vector3 p = t.position;
		p.y = y;
		t.position = p;
	}

	void Start () {
		// These are the same seven Y stops as the options table in MenuControl4, indexed by
		// curPos.
		MainMenuY = new float[7];
		MainMenuY[0] = 4.154052f;
		MainMenuY[1] = 3.386876f;
		MainMenuY[2] = 2.584792f;
		MainMenuY[3] = 1.101419f;
		MainMenuY[4] = 0.3840904f;
		MainMenuY[5] = -1.87127f;
		MainMenuY[6] = -2.638582f;
		
		SetY(transform, MainMenuY[curPos]);
		newCurPos = MainMenuY[curPos];
		
		cam = Camera.main;
		// Requires an object named "Cursor" carrying a MenuControl1, since Update dereferences it
		// when Space is pressed.
		cur = GameObject.Find("Cursor").GetComponent<MenuControl1>();
	}
	
	void Update () {
		if(Input.GetKeyDown("w")){
			curPos--;
			if(curPos < 0){curPos = 6;}
			newCurPos = MainMenuY[curPos];
		}
		if(Input.GetKeyDown("s")){
			curPos++;
			if(curPos > 6){curPos = 0;}
			newCurPos = MainMenuY[curPos];
		}
		
		// Rows 5 and 6 send the camera back by setting newCamPos to 0 on the main menu found on
		// "Cursor", and turn its input back on after one second.
		if(Input.GetKeyDown(KeyCode.Space)){
			if(curPos == 5){
				cur.newCamPos = 0;
				// Invoke finds Enabl by its string name at runtime, so renaming that method is not
				// caught by the compiler.
				cur.Invoke("Enabl", 1);
			}
			if(curPos == 6){
				cur.newCamPos = 0;
				cur.Invoke("Enabl", 1);
			}
		}
		
		if(Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0){
			if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15)){
				if(hit.transform.name == "OMCP0"){
					curPos = 0;
					newCurPos = MainMenuY[curPos];
				}
				if(hit.transform.name == "OMCP1"){
					curPos = 1;
					newCurPos = MainMenuY[curPos];
				}
				if(hit.transform.name == "OMCP2"){
					curPos = 2;
					newCurPos = MainMenuY[curPos];
				}
				if(hit.transform.name == "OMCP3"){
					curPos = 3;
					newCurPos = MainMenuY[curPos];
				}
				if(hit.transform.name == "OMCP4"){
					curPos = 4;
					newCurPos = MainMenuY[curPos];
				}
				if(hit.transform.name == "OMCP5"){
					curPos = 5;
					newCurPos = MainMenuY[curPos];
				}
				if(hit.transform.name == "OMCP6"){
					curPos = 6;
					newCurPos = MainMenuY[curPos];
				}
			}
		}
		if(Input.GetMouseButtonDown(0)){
			if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15)){
				// Only a click on the collider named MMCP0 is acted on here, loading scene 1.
				if(hit.transform.name == "MMCP0"){Application.LoadLevel(1);}
			}
		}
		
		// Eases the cursor by deltaTime*10 of its remaining distance each frame.
		SetY(transform, Mathf.Lerp(transform.position.y, newCurPos, Time.deltaTime*10));
	}
	
}
