/*
 * Runs a shot-based ball game on the player's ball. Keys rotate an aim marker around the ball.
 * Holding Space charges power, and releasing it sets the ball's velocity. While this ball and
 * every "ball"-tagged rigidbody are at rest, the reflected guide line is redrawn and the previous
 * shot is scored. Start looks up scene objects by name and caches camera, light and fog settings;
 * Update reads them each frame to drive the lives display, the light and the fade quad. Timed
 * steps run through Invoke and InvokeRepeating by method name, so renaming those methods breaks
 * the calls.
 */
using System;
using UnityEngine;

[Serializable]
public class Control8 : MonoBehaviour
{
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
	/// <summary>
	/// Filled once in Start, so balls tagged "ball" after Start are never checked by
	/// AllBallsVelocityIsZero.
	/// </summary>
	private GameObject[] ballsGO;
	private Rigidbody[] balls;
	public int ballsIn;
	/// <summary>
	/// Snapshot of ballsIn taken when a shot is scored; a shot that leaves ballsIn equal to it
	/// costs one life.
	/// </summary>
	public int ballsInLate;
	private int f;
	private Transform aim3;
	private LineRenderer line;
	private float lineLen = 20f;
	private float currentLineLen;
	private int lineVertCnt;
	private int lastlineVertCnt;
	private Color lineCol1;
	private Color lineCol2;
	private Color lineCol3;
	private Renderer spr1;
	private Renderer spr2;
	public int lives = 6;
	/// <summary>
	/// Lives value at the last scoring, so the lt2 delta also includes losses from falls and mines
	/// since then.
	/// </summary>
	private int livesLate;
	/// <summary>
	/// Set when a shot fires and cleared when the balls next come to rest, so each shot is scored
	/// exactly once.
	/// </summary>
	private bool isShot;
	private bool charging;
	private Vector3 respawn;
	private TextMesh lt1;
	private TextMesh lt2;
	private float ta = 1f;
	private float ta2 = 1f;
	private AudioSource colWithWallSnd;
	private Transform nearPlane;
	private Light lt;
	public float newLtInt;
	public float startLtInt;
	public bool inTrig;
	private Transform nearPlaneDecLt;
	public bool plitiInScene;
	private Renderer hideQuad;
	private float hideQuadStartA = 1f;
	/// <summary>
	/// Target alpha of the full-screen quad: it starts at 1, and this value is 0, so the scene
	/// fades in; setting it to 1 fades to black before a reload, next level or quit.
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

	public virtual void Start()
	{
		cam = Camera.main;
		camYPos = cam.transform.position.y;
		ballsGO = GameObject.FindGameObjectsWithTag("ball");
		ballsTotal = ballsGO.Length;
		balls = new Rigidbody[ballsTotal];
		for (int i = 0; i < ballsTotal; i += 1)
		{
			balls[i] = ballsGO[i].rigidbody;
		}
		aim3 = (Transform)GameObject.Find("Aim").GetComponent(typeof(Transform));
		// These three assignments put the aim marker at the ball's x and y, 7 units ahead in z, so
		// the first aim points along +z.
		aim3.position = new Vector3(this.transform.position.x, aim3.position.y, aim3.position.z);
		aim3.position = new Vector3(aim3.position.x, this.transform.position.y, aim3.position.z);
		aim3.position = new Vector3(aim3.position.x, aim3.position.y, this.transform.position.z + 7);
		line = (LineRenderer)GameObject.Find("line").GetComponent(typeof(LineRenderer));
		// Color takes 0..1 channels, so 255 saturates to 1; lineCol2 is lineCol1 fully transparent,
		// as is lineCol3.
		lineCol1 = new Color(0, 0, 255, 255);
		lineCol2 = new Color(0, 0, 255, 0);
		lineCol3 = new Color(0, 0, 0, 0);
		spr1 = (Renderer)GameObject.Find("Plane_000").GetComponent(typeof(Renderer));
		spr2 = (Renderer)GameObject.Find("Plane_001").GetComponent(typeof(Renderer));
		// Places the power bar relative to the camera; spr2 sits 0.01 below spr1 as its backing.
		spr1.transform.position = new Vector3(spr1.transform.position.x, spr1.transform.position.y, cam.transform.position.z - 3f);
		spr1.transform.position = new Vector3(spr1.transform.position.x, cam.transform.position.y - 25f, spr1.transform.position.z);
		spr1.transform.position = new Vector3(cam.transform.position.x + 5f, spr1.transform.position.y, spr1.transform.position.z);
		spr2.transform.position = spr1.transform.position;
		spr2.transform.position = new Vector3(spr2.transform.position.x, spr2.transform.position.y - 0.01f, spr2.transform.position.z);
		if (Application.loadedLevel == 15)
		{
			spr1.transform.position = new Vector3(spr1.transform.position.x - 2f, spr1.transform.position.y, spr1.transform.position.z);
			spr2.transform.position = new Vector3(spr2.transform.position.x - 2f, spr2.transform.position.y, spr2.transform.position.z);
		}
		// Fallback spot for falling below NearPlane, refreshed each time everything comes to rest.
		respawn = this.transform.position;
		Application.targetFrameRate = 60;
		lt1 = (TextMesh)GameObject.Find("livesText1").GetComponent(typeof(TextMesh));
		lt2 = (TextMesh)GameObject.Find("livesText2").GetComponent(typeof(TextMesh));
		lt1.color = new Color(0, 255, 255, 0);
		lt2.color = new Color(0, 255, 255, 0);
		livesLate = lives;
		ta = 1f;
		lt1.text = lives.ToString();
		lt1.transform.position = new Vector3(this.transform.position.x - 1.407906f, this.transform.position.y, this.transform.position.z + 0.4288788f);
		InvokeRepeating("HideTextLives", 0, 0.1f);
		colWithWallSnd = (AudioSource)transform.Find("CollideWithWallSnd").GetComponent(typeof(AudioSource));
		nearPlane = (Transform)GameObject.Find("NearPlane").GetComponent(typeof(Transform));
		lt = light;
		newLtInt = lt.intensity;
		startLtInt = lt.intensity;
		nearPlaneDecLt = (Transform)GameObject.Find("NearPlaneDecLt").GetComponent(typeof(Transform));
		// Light starts dark and Update lerps it up toward startLtInt.
		lt.intensity = 0;
		hideQuad = (Renderer)GameObject.Find("HideQuad").GetComponent(typeof(Renderer));
		hideQuad.sharedMaterial.color = new Color(0, 0, 0, hideQuadStartA);
		mineSnd = (AudioSource)GameObject.Find("MineSnd").GetComponent(typeof(AudioSource));
		camStartPos = cam.transform.position;
		Screen.showCursor = false;
		// With no saved "SFXV" key the effects stay at full volume.
		if (PlayerPrefs.HasKey("SFXV"))
			SFXVol = PlayerPrefs.GetFloat("SFXV");
		// Fog, background colour and rotation are cached so unpausing can restore what pausing
		// overrides.
		isFog = RenderSettings.fog;
		camBC = cam.backgroundColor;
		camSR = cam.transform.rotation;
	}

	/// <summary>
	/// Builds the guide line by casting a horizontal ray from the ball and reflecting it off each
	/// hit, until 20 units (lineLen) are used, a "lunka" or "StopRay" object is hit, the ray
	/// misses, or 96 vertices exist.
	/// </summary>
	public virtual void DrawPoints()
	{
		line.SetVertexCount(100);
		currentLineLen = 0;
		lineVertCnt = 1;
		line.SetPosition(0, transform.position);
		ray.origin = this.transform.position;
		startPos = this.transform.position;
		dir.y = 0;
		ray.direction = dir;
		Ray lastRay = new Ray();
		while (true)
		{
			if (Physics.Raycast(ray, out hit, 100))
			{
				ray.origin = hit.point;
				// Reflects the incoming segment direction about the hit normal, then zeroes y so
				// the path stays horizontal.
				ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
				ray.direction = new Vector3(ray.direction.x, 0, ray.direction.z);
				// Example: 15 units drawn and the next hit is 8 away, so 23 > 20; the overshoot is
				// 3, and the last point is placed 8 - 3 = 5 units along lastRay.
				if (currentLineLen + Vector3.Distance(hit.point, startPos) > lineLen)
				{
					currentLineLen += Vector3.Distance(hit.point, startPos);
					// On the first segment lastRay is still empty, so the end point is taken 20
					// units along dir from the ball instead.
					if (lineVertCnt < 2)
					{
						ray.origin = transform.position;
						ray.direction = dir;
						line.SetPosition(lineVertCnt, ray.GetPoint(lineLen));
						++lineVertCnt;
						break;
					}
					else
					{
						line.SetPosition(lineVertCnt, lastRay.GetPoint(Vector3.Distance(hit.point, startPos) - (currentLineLen - lineLen)));
						++lineVertCnt;
						break;
					}
				}
				currentLineLen += Vector3.Distance(hit.point, startPos);
				lastRay = ray;
				line.SetPosition(lineVertCnt, hit.point);
				++lineVertCnt;
				startPos = hit.point;
				if (hit.transform.tag == "lunka" || hit.transform.tag == "StopRay")
				{
					break;
				}
			}
			else
			{
				// Nothing was hit, so the line extends 100 units, the raycast range.
				line.SetPosition(lineVertCnt, ray.GetPoint(100.0f));
				++lineVertCnt;
				break;
			}
			// Leaves room under the 100 vertices allocated.
			if (lineVertCnt > 95)
			{
				break;
			}
		}
		line.SetVertexCount(lineVertCnt);
	}

	public virtual void Update()
	{
		if (!quiting)
		{
			// A tap of Escape toggles pause on release. Holding it for 1 s unpaused runs Rest2e,
			// which sets quiting, so the toggle is skipped.
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				CancelInvoke("Rest2e");
				if (!pause)
				{
					// With timeScale 0 the scaled-time invokes and the body below stop until
					// unpause.
					Time.timeScale = 0.0f;
					cam.transform.position = new Vector3(20, 1, -10);
					cam.transform.rotation = Quaternion.Euler(0, 0, 0);
					cam.fieldOfView = 60;
					pause = true;
					if (isFog)
						RenderSettings.fog = false;
					cam.backgroundColor = Color.black;
				}
				else
				{
					pause = false;
					cam.transform.position = camStartPos;
					cam.transform.rotation = camSR;
					cam.fieldOfView = 40;
					Time.timeScale = 1.0f;
					if (isFog)
						RenderSettings.fog = true;
					cam.backgroundColor = camBC;
				}
			}
		}
		if (!pause)
		{
			// A and D turn the aim 60 degrees per second; S and W fine-tune at 5.
			if (Input.GetKey("d"))
				aim3.RotateAround(this.transform.position, Vector3.up, 60 * Time.deltaTime);
			if (Input.GetKey("a"))
				aim3.RotateAround(this.transform.position, Vector3.up, -60 * Time.deltaTime);
			if (Input.GetKey("s"))
				aim3.RotateAround(this.transform.position, Vector3.up, 5 * Time.deltaTime);
			if (Input.GetKey("w"))
				aim3.RotateAround(this.transform.position, Vector3.up, -5 * Time.deltaTime);
			// At rest with Space up: the aim direction is refreshed, the guide line redrawn, and a
			// pending shot scored.
			if (rigidbody.velocity.magnitude < 0.1f && !Input.GetKey(KeyCode.Space) && AllBallsVelocityIsZero())
			{
				respawn = this.transform.position;
				rigidbody.velocity = Vector3.zero;
				aim = aim3.position;
				dir = aim - this.transform.position;
				dir.y = 0;
				dir.Normalize();
				DrawPoints();
				if (isShot)
				{
					isShot = false;
					// Any other change in lives, such as a fall or a mine, is subtracted
					// separately.
					if (ballsInLate == ballsIn)
						lives -= 1;
					// Running out of lives on the shot that brings the last ball in restarts the level.
					if (ballsIn == ballsTotal && lives >= 1)
					{
						hideQuadNewA = 1;
						Invoke("NewLev", 2);
					}
					if (lives < 1)
					{
						hideQuadNewA = 1;
						Invoke("Rest", 2);
					}
					// Restarts the fade of the lives counter at full alpha.
					ta = 1;
					lt1.renderer.enabled = true;
					lt1.text = lives.ToString();
					if (lives < 0)
						lt1.text = "0";
					lt1.transform.position = new Vector3(this.transform.position.x - 1.407906f, this.transform.position.y, this.transform.position.z + 0.4288788f);
					CancelInvoke("HideTextLives");
					InvokeRepeating("HideTextLives", 0, 0.1f);
					// Example: livesLate 6 and lives 4 shows "-2" in red drifting right; a gain
					// shows "+n" in green drifting left.
					if (lives < livesLate)
					{
						ta2 = 1;
						lt2.renderer.enabled = true;
						lt2.text = (lives - livesLate).ToString();
						lt2.transform.position = new Vector3(this.transform.position.x - 1.407906f, this.transform.position.y, this.transform.position.z + 0.4288788f);
						CancelInvoke("HideTextLivesChangeMinus");
						CancelInvoke("HideTextLivesChangePlus");
						InvokeRepeating("HideTextLivesChangeMinus", 0, 0.1f);
					}
					if (lives > livesLate)
					{
						ta2 = 1;
						lt2.renderer.enabled = true;
						lt2.text = "+" + (lives - livesLate).ToString();
						lt2.transform.position = new Vector3(this.transform.position.x - 1.407906f, this.transform.position.y, this.transform.position.z + 0.4288788f);
						CancelInvoke("HideTextLivesChangePlus");
						CancelInvoke("HideTextLivesChangeMinus");
						InvokeRepeating("HideTextLivesChangePlus", 0, 0.1f);
					}
					ballsInLate = ballsIn;
					livesLate = lives;
				}
			}
			// Shows the guide line again at rest; firing makes it fully transparent.
			if (rigidbody.velocity.magnitude < 0.1f && !Input.GetKey(KeyCode.Space) && AllBallsVelocityIsZero())
				line.SetColors(lineCol1, lineCol2);
			if (Input.GetKeyDown(KeyCode.Space))
			{
				if (rigidbody.velocity.magnitude < 0.1f && AllBallsVelocityIsZero())
				{
					shootPower = 0;
					// The direction is locked when charging starts, so turning the aim while
					// charging has no effect on the shot.
					aim1 = aim3.position;
					charging = true;
					spr1.enabled = true;
					spr2.enabled = true;
					spr1.transform.localScale = new Vector3(spr1.transform.localScale.x, 0.03f, spr1.transform.localScale.z);
					InvokeRepeating("ShootPowerIncrease", 0.015f, 0.015f);
				}
			}
			if (Input.GetKeyUp(KeyCode.Space) || !(shootPower <= 30))
			{
				if (charging && rigidbody.velocity.magnitude < 0.1f && AllBallsVelocityIsZero())
				{
					// The shot sound scales with power: 15 out of 30 plays at half the SFX volume.
					audio.volume = (shootPower / 30) * SFXVol;
					audio.Play();
					dir = aim1 - this.transform.position;
					dir.y = 0;
					dir.Normalize();
					rigidbody.velocity = dir * shootPower;
					shootPower = 0;
					CancelInvoke("ShootPowerIncrease");
					charging = false;
					line.SetColors(lineCol3, lineCol3);
					spr1.enabled = false;
					spr2.enabled = false;
					isShot = true;
				}
			}
			// Falling below NearPlane costs two lives and respawns at the last resting spot, or on
			// a "plita" object left when plitiInScene.
			if (!(transform.position.y >= nearPlane.position.y))
			{
				if (!plitiInScene || GameObject.FindWithTag("plita") == null)
				{
					lives -= 2;
					transform.position = respawn + new Vector3(0, 0.1f, 0);
					rigidbody.velocity = Vector3.zero;
				}
				else
				{
					lives -= 2;
					transform.position = GameObject.FindWithTag("plita").transform.position + new Vector3(0, 0.5f, 0);
					rigidbody.velocity = Vector3.zero;
				}
			}
			// Below NearPlaneDecLt the light fades toward 0. While inTrig is set, newLtInt is left
			// to whatever value it holds, and the fade runs at rate 3 instead of 0.7.
			if (!(transform.position.y >= nearPlaneDecLt.position.y))
				newLtInt = 0;
			else if (!inTrig)
				newLtInt = startLtInt;
			if (!inTrig)
				lt.intensity = Mathf.Lerp(lt.intensity, newLtInt, Time.deltaTime * 0.7f);
			else
				lt.intensity = Mathf.Lerp(lt.intensity, newLtInt, Time.deltaTime * 3);
			// Lerping by deltaTime eases the alpha toward its target instead of stepping.
			hideQuad.sharedMaterial.color = Color.Lerp(hideQuad.sharedMaterial.color, new Color(0, 0, 0, hideQuadNewA), Time.deltaTime);
			// Holding R for 1 s fades out and reloads the level 2 s later; releasing R earlier
			// cancels it.
			if (Input.GetKeyDown("r"))
				Invoke("Rest2", 1);
			if (Input.GetKeyUp("r"))
				CancelInvoke("Rest2");
			if (Input.GetKeyDown(KeyCode.Escape))
				Invoke("Rest2e", 1);
			if (Input.GetKeyUp(KeyCode.Escape))
				CancelInvoke("Rest2e");
		}
	}

	public virtual void ShootPowerIncrease()
	{
		shootPower += 0.1f;
		// Each call grows the bar by 0.00316, so at about 300 calls its y scale goes from 0.03 to
		// roughly 1.
		spr1.transform.localScale = new Vector3(spr1.transform.localScale.x, spr1.transform.localScale.y + 0.00316f, spr1.transform.localScale.z);
	}

	public virtual void HideTextLives()
	{
		lt1.color = new Color(0, 0.54f, 1, ta);
		// At one call per 0.1 s, alpha drops from 1 below 0.1 after about 90 calls, roughly 9 s,
		// and then the text is hidden.
		ta -= 0.01f;
		if (!(ta >= 0.1f))
		{
			lt1.color = new Color(0, 0.54f, 1, 0);
			lt1.renderer.enabled = false;
			CancelInvoke("HideTextLives");
		}
	}

	public virtual void HideTextLivesChangeMinus()
	{
		lt2.color = new Color(1, 0, 0, ta2);
		ta2 -= 0.01f;
		// Moves the delta text right while it fades; the plus variant moves it left.
		lt2.transform.position = new Vector3(lt2.transform.position.x + (Time.deltaTime * 2), lt2.transform.position.y, lt2.transform.position.z);
		if (!(ta2 >= 0.1f))
		{
			lt2.color = new Color(1, 0, 0, 0);
			lt2.renderer.enabled = false;
			CancelInvoke("HideTextLivesChangeMinus");
		}
	}

	public virtual void HideTextLivesChangePlus()
	{
		lt2.color = new Color(0, 1, 0, ta2);
		ta2 -= 0.01f;
		lt2.transform.position = new Vector3(lt2.transform.position.x - (Time.deltaTime * 2), lt2.transform.position.y, lt2.transform.position.z);
		if (!(ta2 >= 0.1f))
		{
			lt2.color = new Color(0, 1, 0, 0);
			lt2.renderer.enabled = false;
			CancelInvoke("HideTextLivesChangePlus");
		}
	}

	public virtual void OnGUI()
	{
		if (pause)
			GUI.DrawTexture(new Rect(0, -80, 256, 256), pauseTex, ScaleMode.ScaleToFit, true);
	}

	/// <summary>
	/// Balls that are kinematic are ignored. With no balls, this returns true.
	/// </summary>
	public virtual bool AllBallsVelocityIsZero()
	{
		int i = 0;
		while (i < ballsTotal)
		{
			if (!(balls[i].velocity.magnitude <= 0.1f) && !balls[i].isKinematic)
				return false;
			++i;
		}
		return true;
	}

	public virtual void OnCollisionEnter(Collision col)
	{
		if (col.transform.name == "Mine")
		{
			Instantiate(mineExp, col.transform.position + new Vector3(0, 1, 0), Quaternion.identity);
			mineSnd.transform.position = col.transform.position;
			mineSnd.Play();
			Destroy(col.gameObject);
			lives -= 2;
			// Random.Range with int arguments excludes the maximum, so each axis gets an integer
			// from -10 to 9.
			rigidbody.velocity = new Vector3(UnityEngine.Random.Range(-10, 10), 0, UnityEngine.Random.Range(-10, 10));
		}
		if (col.transform.tag == "stolStenka" || col.transform.tag == "StopRay")
		{
			// Hit volume follows speed: 15 units per second plays at half the SFX volume.
			colWithWallSnd.volume = (rigidbody.velocity.magnitude / 30) * SFXVol;
			colWithWallSnd.Play();
		}
	}

	public virtual void OnCollisionExit(Collision col)
	{
		if (col.transform.tag == "plita")
		{
			RaycastHit hit = new RaycastHit();
			// Runs only when something lies within 1 unit below the ball and it is not named like
			// the tile just left. The tile then loses its constraints and tag, so it tumbles and
			// no longer counts as a "plita" respawn spot.
			if (Physics.Raycast(transform.position, -Vector3.up, out hit, 1) && col.transform.name != hit.transform.name)
			{
				col.rigidbody.constraints = RigidbodyConstraints.None;
				col.transform.tag = "Untagged";
				col.rigidbody.AddRelativeTorque(UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(-50, 50));
			}
		}
	}

	public virtual void Rest()
	{
		Application.LoadLevel(Application.loadedLevel);
	}

	public virtual void Rest2()
	{
		// Starts the fade to black; the reload follows 2 s later.
		hideQuadNewA = 1;
		Invoke("Rest", 2.0f);
	}

	public virtual void Reste()
	{
		Application.Quit();
	}

	public virtual void Rest2e()
	{
		hideQuadNewA = 1;
		// Blocks the pause toggle so a release of Escape during the fade does not pause.
		quiting = true;
		Invoke("Reste", 2.0f);
	}

	public virtual void NewLev()
	{
		// Loads the next level by build index.
		Application.LoadLevel(Application.loadedLevel + 1);
	}
}
