/*
 * Moves a selector up and down between seven fixed row heights of an options menu. W/S keys or
 * mouse hover over objects named OMCP0 to OMCP6 choose the row. Start snaps the selector to row 0,
 * then finds the main camera and the MenuControl1 on the object named Cursor. Update picks the
 * target row and eases the y position toward it each frame.
 */
using UnityEngine;

[System.Serializable]
public class MenuControlOptions1 : MonoBehaviour
{
	private Camera cam;
	private RaycastHit hit;
	/// <summary>
	/// Y position of each row; curPos indexes it.
	/// </summary>
	private float[] MainMenuY;
	private int curPos;
	/// <summary>
	/// Target y the selector eases toward.
	/// </summary>
	private float newCurPos;
	private int f;
	private MenuControl1 cur;
	

	

	public void Start ()
	{
		MainMenuY = new float[7];
		MainMenuY[0] = 4.154052f;
		MainMenuY[1] = 3.386876f;
		MainMenuY[2] = 2.584792f;
		MainMenuY[3] = 1.101419f;
		MainMenuY[4] = 0.3840904f;
		MainMenuY[5] = -1.87127f;
		MainMenuY[6] = -2.638582f;

		Vector3 pos = transform.position;
		pos.y = MainMenuY[curPos];
		transform.position = pos;
		// The target starts equal to the position, so the selector does not glide on the first
		// frame.
		newCurPos = MainMenuY[curPos];

		cam = Camera.main;
		cur = GameObject.Find("Cursor").GetComponent(typeof(MenuControl1)) as MenuControl1;
	}
	

	public void Update ()
	{
		
		
		if(Input.GetKeyDown("w"))
		{
			curPos--;
			// W and S wrap around, so going up from row 0 lands on row 6.
			if(curPos < 0 ) curPos = 6;
			newCurPos = MainMenuY[curPos];
		}
		
		if(Input.GetKeyDown("s"))
		{
			curPos++;
			if(curPos > 6) curPos = 0;
			newCurPos = MainMenuY[curPos];
		}
		
		
		
		
		if(Input.GetKeyDown(KeyCode.Space))
		{
			// Rows 5 and 6 both send the camera back by setting newCamPos to 0 and turn the main
			// menu's input back on after one second.
			if(curPos == 5)
			{
				cur.newCamPos = 0;
				cur.Invoke("Enabl",1);
			}
			if(curPos == 6) { cur.newCamPos = 0; cur.Invoke("Enabl",1); }
		}
		
		// Hover is checked only when the mouse has moved, so a still pointer does not undo a
		// keyboard choice.
		if((Input.GetAxis("Mouse X") != 0) || (Input.GetAxis("Mouse Y") != 0))
		if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15))
		{
			if(hit.transform.name == "OMCP0")
			{
				curPos = 0;
				newCurPos = MainMenuY[curPos];
			}
			
			if(hit.transform.name == "OMCP1")
			{
				curPos = 1;
				newCurPos = MainMenuY[curPos];
			}
			
			if(hit.transform.name == "OMCP2")
			{
				curPos = 2;
				newCurPos = MainMenuY[curPos];
			}
			
			if(hit.transform.name == "OMCP3")
			{
				curPos = 3;
				newCurPos = MainMenuY[curPos];
			}
			
			if(hit.transform.name == "OMCP4")
			{
				curPos = 4;
				newCurPos = MainMenuY[curPos];
			}
			
			if(hit.transform.name == "OMCP5")
			{
				curPos = 5;
				newCurPos = MainMenuY[curPos];
			}
			
			if(hit.transform.name == "OMCP6")
			{
				curPos = 6;
				newCurPos = MainMenuY[curPos];
			}
		}
		
		// A click only acts on MMCP0, which loads scene index 1.
		if(Input.GetMouseButtonDown(0))
		if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 15))
		{
			if(hit.transform.name == "MMCP0")
			Application.LoadLevel(1);
		}

		
		
		Vector3 pos = transform.position;
		// Mathf.Lerp clamps t to 1; at a deltaTime of 0.02, t is 0.2, so the selector covers 20%
		// of the remaining gap this frame.
		pos.y = Mathf.Lerp(transform.position.y, newCurPos, Time.deltaTime*10);
		transform.position = pos;
		

	}
}
