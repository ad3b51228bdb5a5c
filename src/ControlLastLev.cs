/*
 * Drives the player-controlled ball: the player turns an aim marker around it, holds Space to
 * charge power and releases Space to launch. While the ball rests, Update redraws a bouncing
 * preview line through DrawPoints, and a repeating ShootPowerIncrease grows the power bar during a
 * charge. Collisions add mine blasts, lost lives, wall sounds and freed plates. Start must run
 * first, because it finds by name every scene object the other methods use. Fades driven by
 * hideQuadNewA come before the delayed Rest, Reste and NewLev calls.
 */
using UnityEngine;

[System.Serializable]
public class ControlLastLev : MonoBehaviour {
	public float step = 0.5f;
	private Vector3 dir;
	private RaycastHit hit;
	private Ray ray;
	private Vector3 startPos;
	private Vector3 aim;
	private Vector3 aim1;
	private Camera cam;
	private Vector3 camStartPos;
	private float shootPower;
	private float camYPos;
	private bool canShot = true;
	private int ballsTotal;
	private GameObject[] ballsGO;
	private Rigidbody[] balls;
	public int ballsIn;
	public int ballsInLate;
	private int f;
	private Transform aim3;
	private LineRenderer line;
	/// <summary>
	/// Maximum length, in world units, of the aim preview that DrawPoints traces.
	/// </summary>
	private float lineLen = 20f;
	private float currentLineLen;
	private int lineVertCnt;
	private int lastlineVertCnt;
	private Color lineCol1;
	private Color lineCol2;
	private Color lineCol3;
	private Renderer spr1;
	private Renderer spr2;
	/// <summary>
	/// Each mine hit in OnCollisionEnter subtracts 2.
	/// </summary>
	public int lives = 6;
	private int livesLate;
	private bool isShot;
	private Vector3 respawn;
	private TextMesh lt1;
	private TextMesh lt2;
	/// <summary>
	/// Alpha of lt1 during HideTextLives; each call lowers it by 0.01, so starting from 1 it takes
	/// about 90 calls to fall below 0.1.
	/// </summary>
	private float ta = 1;
	private float ta2 = 1;
	private AudioSource colWithWallSnd;
	private Transform nearPlane;
	private Light lt;
	public float newLtInt;
	public float startLtInt;
	public bool inTrig;
	private Transform nearPlaneDecLt;
	public bool plitiInScene;
	private Renderer hideQuad;
	private float hideQuadStartA = 1;
	/// <summary>
	/// Target alpha for hideQuad. It starts at 0, so Update fades out the opaque quad set in Start;
	/// setting it to 1 fades the screen to black.
	/// </summary>
	private float hideQuadNewA;
	public bool pause;
	private bool quiting;
	public Texture pauseTex;
	public Transform mineExp;
	private AudioSource mineSnd;
	public float SFXVol = 1f;
	private bool isFog;
	private Color camBC;
	private Quaternion camSR;

	public virtual void Start () {
		// Инициализация
		cam = Camera.main;
		camYPos = cam.transform.position.y;
		// AIM3
		aim3 = (Transform)GameObject.Find ("Aim").GetComponent (typeof(Transform));
		// Puts the aim marker at the ball's height, 7 units further along z, so the first aim
		// points straight along +z.
		Vector3 aimPos = aim3.position;
		aimPos.x = transform.position.x;
		aim3.position = aimPos;
		aimPos = aim3.position;
		aimPos.y = transform.position.y;
		aim3.position = aimPos;
		aimPos = aim3.position;
		aimPos.z = transform.position.z + 7;
		aim3.position = aimPos;
		// LINE
		line = (LineRenderer)GameObject.Find ("line").GetComponent (typeof(LineRenderer));
		// Color takes 0..1 floats, so 255 saturates; lineCol1 is opaque blue and lineCol2 is blue
		// with alpha 0, fully transparent.
		lineCol1 = new Color (0, 0, 255, 255);
		lineCol2 = new Color (0, 0, 255, 0);
		// Fully transparent; used to hide the line once a shot is fired.
		lineCol3 = new Color (0, 0, 0, 0);
		// SPR1 SPR2
		spr1 = (Renderer)GameObject.Find ("Plane_000").GetComponent (typeof(Renderer));
		spr2 = (Renderer)GameObject.Find ("Plane_001").GetComponent (typeof(Renderer));
		Vector3 sprPos = spr1.transform.position;
		// Puts the power bar 3 units behind the camera on z, 25 below it and 5 to its right; spr2
		// then sits 0.01 lower so the two quads never share a plane.
		sprPos.z = cam.transform.position.z - 3;
		spr1.transform.position = sprPos;
		sprPos = spr1.transform.position;
		sprPos.y = cam.transform.position.y - 25;
		spr1.transform.position = sprPos;
		sprPos = spr1.transform.position;
		sprPos.x = cam.transform.position.x + 5;
		spr1.transform.position = sprPos;
		spr2.transform.position = spr1.transform.position;
		sprPos = spr2.transform.position;
		sprPos.y = spr2.transform.position.y - 0.01f;
		spr2.transform.position = sprPos;
		// In loaded levels 15 and 20, both bar quads move 2 units further left.
		if (Application.loadedLevel == 15 || Application.loadedLevel == 20) {
			sprPos = spr1.transform.position;
			sprPos.x = spr1.transform.position.x - 2;
			spr1.transform.position = sprPos;
			sprPos = spr2.transform.position;
			sprPos.x = spr2.transform.position.x - 2;
			spr2.transform.position = sprPos;
		}
		// RESPAWN
		respawn = transform.position;
		Application.targetFrameRate = 60;
		// LIVES
		lt1 = (TextMesh)GameObject.Find ("livesText1").GetComponent (typeof(TextMesh));
		lt2 = (TextMesh)GameObject.Find ("livesText2").GetComponent (typeof(TextMesh));
		// Color channels saturate at 1, so both texts start cyan with alpha 0 and stay invisible
		// until a fade method sets a new color.
		lt1.color = new Color (0, 255, 255, 0);
		lt2.color = new Color (0, 255, 255, 0);
		livesLate = lives;
		// SNDSCR
		colWithWallSnd = (AudioSource)transform.Find ("CollideWithWallSnd").GetComponent (typeof(AudioSource));
		// NEAR PLANE
		nearPlane = (Transform)GameObject.Find ("NearPlane").GetComponent (typeof(Transform));
		// lt
		lt = light;
		// startLtInt keeps the scene intensity as the target that Update restores; the intensity
		// then drops to 0 so the light fades in.
		newLtInt = lt.intensity;
		startLtInt = lt.intensity;
		// NearPlaneDecLt
		nearPlaneDecLt = (Transform)GameObject.Find ("NearPlaneDecLt").GetComponent (typeof(Transform));
		lt.intensity = 0;
		// HIDEQUAD
		hideQuad = (Renderer)GameObject.Find ("HideQuad").GetComponent (typeof(Renderer));
		// sharedMaterial changes the material asset itself, so every renderer using it turns black
		// too.
		hideQuad.sharedMaterial.color = new Color (0, 0, 0, hideQuadStartA);
		// MINESND
		mineSnd = (AudioSource)GameObject.Find ("MineSnd").GetComponent (typeof(AudioSource));
		camStartPos = cam.transform.position;
		// cursor off, don't show
		Screen.showCursor = false;
		// When "SFXV" was never saved, SFXVol stays at 1.
		if (PlayerPrefs.HasKey ("SFXV"))
			SFXVol = PlayerPrefs.GetFloat ("SFXV");
		// FOG
		isFog = RenderSettings.fog;
		camBC = cam.backgroundColor;
		camSR = cam.transform.rotation;
		// save current level
		PlayerPrefs.SetInt ("LEVCUR", Application.loadedLevel);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Traces the preview path from the ball along dir, bouncing off colliders, and writes it as
	/// LineRenderer vertices until its length reaches lineLen; dir must already be set and
	/// flattened, as Update does.
	/// </summary>
	public virtual void DrawPoints () {
		// Reserves 100 vertices; the loop stops once more than 95 are used, and the count is
		// trimmed at the end.
		line.SetVertexCount (100);
		currentLineLen = 0;
		lineVertCnt = 1;
		line.SetPosition (0, transform.position);
		ray.origin = transform.position;
		startPos = transform.position;
		dir.y = 0;
		ray.direction = dir;
		Ray lastRay = new Ray ();
		while (true) {
			if (Physics.Raycast (ray, out hit, 100f)) {
				ray.origin = hit.point;
				// Reflects the incoming segment (hit point minus previous point) about the surface
				// normal, then clears y so the path stays flat.
				ray.direction = Vector3.Reflect (hit.point - startPos, hit.normal).normalized;
				Vector3 rayDir = ray.direction;
				rayDir.y = 0;
				ray.direction = rayDir;
				// Example: a first hit 12 units away is kept, for a total of 12. If the next hit
				// is 10 further, 22 exceeds 20, so the last vertex goes 10 - (22 - 20) = 8 units
				// along lastRay, the ray leaving the first hit.
				if (currentLineLen + Vector3.Distance (hit.point, startPos) > lineLen) {
					currentLineLen += Vector3.Distance (hit.point, startPos);
					// If the very first hit already passes lineLen, no bounce was kept, so the
					// line runs straight along dir for lineLen units.
					if (lineVertCnt < 2) {
						ray.origin = transform.position;
						ray.direction = dir;
						line.SetPosition (lineVertCnt, ray.GetPoint (lineLen));
						lineVertCnt++;
						break;
					}
					line.SetPosition (lineVertCnt, lastRay.GetPoint (Vector3.Distance (hit.point, startPos) - (currentLineLen - lineLen)));
					lineVertCnt++;
					break;
				}
				else {
					currentLineLen += Vector3.Distance (hit.point, startPos);
					lastRay = ray;
					line.SetPosition (lineVertCnt, hit.point);
					lineVertCnt++;
					startPos = hit.point;
					// Objects tagged lunka or StopRay end the preview at the hit point.
					if (hit.transform.tag == "lunka" || hit.transform.tag == "StopRay")
						break;
				}
			}
			else {
				line.SetPosition (lineVertCnt, ray.GetPoint (100f));
				lineVertCnt++;
				break;
			}
			if (lineVertCnt > 95)
				break;
		}
		line.SetVertexCount (lineVertCnt);
	}

	/// <summary>
	/// Handles input and effects each frame unless pause is set. The ready state (speed under 0.1
	/// and Space not held) controls line drawing and shooting.
	/// </summary>
	public virtual void Update () {
		if (!pause) {
			// ROTATE AIM3
			if (Input.GetKey ("d") || Input.GetKey (KeyCode.RightArrow))
				aim3.RotateAround (transform.position, Vector3.up, 60 * Time.deltaTime);
			if (Input.GetKey ("a") || Input.GetKey (KeyCode.LeftArrow))
				aim3.RotateAround (transform.position, Vector3.up, -60 * Time.deltaTime);
			if (Input.GetKey ("s") || Input.GetKey (KeyCode.DownArrow))
				aim3.RotateAround (transform.position, Vector3.up, 5 * Time.deltaTime);
			if (Input.GetKey ("w") || Input.GetKey (KeyCode.UpArrow))
				aim3.RotateAround (transform.position, Vector3.up, -5 * Time.deltaTime);
			// PLR DONE SHOOT DRAW LINE
			if (!(rigidbody.velocity.magnitude >= 0.1f) && !Input.GetKey (KeyCode.Space) && AllBallsVelocityIsZero ()) {
				// RESPAWN
				respawn = transform.position;
				rigidbody.velocity = Vector3.zero;
				aim = aim3.position;
				dir = aim - transform.position;
				dir.y = 0;
				dir.Normalize ();
				DrawPoints ();
			}
			// PLR DONE SHOOT COL LINE
			if (!(rigidbody.velocity.magnitude >= 0.1f) && !Input.GetKey (KeyCode.Space) && AllBallsVelocityIsZero ())
				line.SetColors (lineCol1, lineCol2);
			// PLR SHOOT
			if (Input.GetKeyDown (KeyCode.Space))
				if (!(rigidbody.velocity.magnitude >= 0.1f) && AllBallsVelocityIsZero ()) {
					shootPower = 0;
					aim1 = aim3.position;
					spr1.enabled = true;
					spr2.enabled = true;
					Vector3 scale = spr1.transform.localScale;
					scale.y = 0.03f;
					spr1.transform.localScale = scale;
					// Adds 0.1 power every 0.015 s, about 6.7 per second, so power passes the cap
					// of 30 after roughly 301 calls, about 4.5 s.
					InvokeRepeating ("ShootPowerIncrease", 0.015f, 0.015f);
				}
			// PLR SHOOT 2
			if (Input.GetKeyUp (KeyCode.Space) || !(shootPower <= 30))
				if (!(rigidbody.velocity.magnitude >= 0.1f) && AllBallsVelocityIsZero ()) {
					// Volume scales with power: 15 of 30 at SFXVol 1 gives 0.5.
					audio.volume = shootPower / 30 * SFXVol;
					audio.Play ();
					dir = aim1 - transform.position;
					dir.y = 0;
					dir.Normalize ();
					// Launch speed equals shootPower, so a full charge gives about 30 units per
					// second, horizontal only.
					rigidbody.velocity = dir * shootPower;
					shootPower = 0;
					CancelInvoke ("ShootPowerIncrease");
					line.SetColors (lineCol3, lineCol3);
					spr1.enabled = false;
					spr2.enabled = false;
					isShot = true;
				}
			// EFFECT
			if (!(transform.position.y >= nearPlane.position.y)) {
				hideQuadNewA = 1;
				Invoke ("Reste", 2);
			}
			// NEARP DEC LT
			if (!(transform.position.y >= nearPlaneDecLt.position.y))
				newLtInt = 0;
			else if (!inTrig)
				newLtInt = startLtInt;
			// Inside a trigger the light eases faster, at rate 3 instead of 0.7 per second.
			if (!inTrig)
				lt.intensity = Mathf.Lerp (lt.intensity, newLtInt, Time.deltaTime * 0.7f);
			else
				lt.intensity = Mathf.Lerp (lt.intensity, newLtInt, Time.deltaTime * 3);
			hideQuad.sharedMaterial.color = Color.Lerp (hideQuad.sharedMaterial.color, new Color (0, 0, 0, hideQuadNewA), Time.deltaTime);
			// ESC
			if (Input.GetKeyDown (KeyCode.Escape))
				Invoke ("Rest2e", 1);
			if (Input.GetKeyUp (KeyCode.Escape))
				CancelInvoke ("Rest2e");
		}
	}

	/// <summary>
	/// Runs repeatedly while a charge lasts; each call grows the bar's y scale by 0.00316, so from
	/// 0.03 it reaches about 0.98 after 300 calls, near the 30 cap.
	/// </summary>
	public virtual void ShootPowerIncrease () {
		shootPower += 0.1f;
		Vector3 scale = spr1.transform.localScale;
		scale.y = spr1.transform.localScale.y + 0.00316f;
		spr1.transform.localScale = scale;
	}

	/// <summary>
	/// Fades lt1 one step per call, then cancels its own repeating invoke and hides the text once
	/// alpha falls under 0.1.
	/// </summary>
	public virtual void HideTextLives () {
		lt1.color = new Color (0, 0.54f, 1, ta);
		ta -= 0.01f;
		if (ta >= 0.1f)
			return;
		lt1.color = new Color (0, 0.54f, 1, 0);
		lt1.renderer.enabled = false;
		CancelInvoke ("HideTextLives");
	}

	/// <summary>
	/// Red fade of lt2 that also slides it right by twice the frame time on each call; it stops the
	/// same way HideTextLives does.
	/// </summary>
	public virtual void HideTextLivesChangeMinus () {
		lt2.color = new Color (1, 0, 0, ta2);
		ta2 -= 0.01f;
		Vector3 pos = lt2.transform.position;
		pos.x = lt2.transform.position.x + Time.deltaTime * 2;
		lt2.transform.position = pos;
		if (ta2 >= 0.1f)
			return;
		lt2.color = new Color (1, 0, 0, 0);
		lt2.renderer.enabled = false;
		CancelInvoke ("HideTextLivesChangeMinus");
	}

	/// <summary>
	/// Green version that slides lt2 left; it shares ta2 with the red fade, so it continues from
	/// the same alpha.
	/// </summary>
	public virtual void HideTextLivesChangePlus () {
		lt2.color = new Color (0, 1, 0, ta2);
		ta2 -= 0.01f;
		Vector3 pos = lt2.transform.position;
		pos.x = lt2.transform.position.x - Time.deltaTime * 2;
		lt2.transform.position = pos;
		if (ta2 >= 0.1f)
			return;
		lt2.color = new Color (0, 1, 0, 0);
		lt2.renderer.enabled = false;
		CancelInvoke ("HideTextLivesChangePlus");
	}

	public virtual void OnGUI () {
		if (pause)
			GUI.DrawTexture (new Rect (0, -80, 256, 256), pauseTex, ScaleMode.ScaleToFit, true, 0);
	}

	/// <summary>
	/// Returns true unconditionally, so the ready checks depend only on this ball's speed and the
	/// Space key.
	/// </summary>
	public virtual bool AllBallsVelocityIsZero () { return true; }

	public virtual void OnCollisionEnter (Collision col) {
		if (col.transform.name == "Mine") {
			Instantiate (mineExp, col.transform.position + new Vector3 (0, 1, 0), Quaternion.identity);
			mineSnd.transform.position = col.transform.position;
			mineSnd.Play ();
			Destroy (col.gameObject);
			lives -= 2;
			// Integer Random.Range excludes the maximum, so each horizontal component is a whole
			// number from -10 to 9.
			rigidbody.velocity = new Vector3 (Random.Range (-10, 10), 0, Random.Range (-10, 10));
		}
		//COL WALL SND
		if (col.transform.tag == "stolStenka" || col.transform.tag == "StopRay") {
			// Wall-hit volume follows speed: 15 units per second at SFXVol 1 gives 0.5.
			colWithWallSnd.volume = rigidbody.velocity.magnitude / 30 * SFXVol;
			colWithWallSnd.Play ();
		}
	}

	public virtual void OnCollisionExit (Collision col) {
		//COL PLT
		if (col.transform.tag == "plita") {
			RaycastHit hit;
			// Casts 1 unit down. If the ball now stands on a different object, the plate it left
			// is freed, untagged so this runs only once for it, and spun at random; a miss leaves
			// the plate fixed.
			if (Physics.Raycast (transform.position, -Vector3.up, out hit, 1))
				if (col.transform.name != hit.transform.name) {
					col.rigidbody.constraints = RigidbodyConstraints.None;
					col.transform.tag = "Untagged";
					col.rigidbody.AddRelativeTorque (Random.Range (-50, 50), Random.Range (-50, 50), Random.Range (-50, 50));
				}
		}
	}

	public virtual void Rest () {
		Application.LoadLevel (Application.loadedLevel);
	}

	/// <summary>
	/// Fades to black and reloads the level 2 s later.
	/// </summary>
	public virtual void Rest2 () {
		hideQuadNewA = 1;
		Invoke ("Rest", 2);
	}

	public virtual void Reste () {
		Application.Quit ();
	}

	/// <summary>
	/// Fades to black and quits 2 s later.
	/// </summary>
	public virtual void Rest2e () {
		hideQuadNewA = 1;
		quiting = true;
		Invoke ("Reste", 2);
	}

	/// <summary>
	/// Loads the next level in build order.
	/// </summary>
	public virtual void NewLev () {
		Application.LoadLevel (Application.loadedLevel + 1);	}
}
