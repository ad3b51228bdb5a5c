/*
 * Drives the player ball on a table. Each frame it reads keys to turn an aim marker around the
 * ball. While the ball and every tracked ball rigidbody are settled, it redraws a bouncing aim
 * line through DrawPoints and settles the result of the last shot. Holding Space charges
 * shootPower through a repeating invoke, and releasing Space or passing 30 launches the ball
 * toward the frozen aim point. Lives drop for a shot after which ballsIn is unchanged (this class
 * only reads ballsIn), for falling below NearPlane, and for hitting a Mine, and TextMesh fades
 * driven by repeating invokes show the count and the change. Start caches every scene object that
 * Update uses.
 */
using System;
using UnityEngine;

[Serializable]
public class Control7 : MonoBehaviour
{
	public float step;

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

	private bool canShot;

	private int ballsTotal;

	private GameObject[] ballsGO;

	private Rigidbody[] balls;

	public int ballsIn;

	public int ballsInLate;

	private int f;

	private Transform aim3;

	private LineRenderer line;

	private float lineLen;

	private float currentLineLen;

	private int lineVertCnt;

	private int lastlineVertCnt;

	private Color lineCol1;

	private Color lineCol2;

	private Color lineCol3;

	private Renderer spr1;

	private Renderer spr2;

	public int lives;

	private int livesLate;

	private bool isShot;
	private bool charging;

	private Vector3 respawn;

	private TextMesh lt1;

	private TextMesh lt2;

	private float ta;

	private float ta2;

	private AudioSource colWithWallSnd;

	private Transform nearPlane;

	private Light lt;

	public float newLtInt;

	public float startLtInt;

	public bool inTrig;

	private Transform nearPlaneDecLt;

	public bool plitiInScene;

	private Renderer hideQuad;

	private float hideQuadStartA;

	private float hideQuadNewA;

	public bool pause;

	private bool quiting;

	public Texture pauseTex;

	public Transform mineExp;

	private AudioSource mineSnd;

	public float SFXVol;

	private bool isFog;

	private Color camBC;

	public Control7()
	{
		this.step = 0.5f;
		this.canShot = true;
		this.lineLen = 20;
		this.lives = 6;
		this.ta = 1;
		this.ta2 = 1;
		this.hideQuadStartA = 1;
		this.SFXVol = 1;
	}

	public virtual void Start()
	{
		this.cam = Camera.main;
		this.camYPos = this.cam.transform.position.y;
		// Only objects tagged "ball" when Start runs are tracked. ballsTotal sizes the balls array
		// and is the count ballsIn must reach before NewLev is queued.
		this.ballsGO = GameObject.FindGameObjectsWithTag("ball");
		this.ballsTotal = this.ballsGO.Length;
		this.balls = new Rigidbody[this.ballsTotal];
		int i = 0;
		for (; i < this.ballsTotal; i++)
		{
			this.balls[i] = this.ballsGO[i].rigidbody;
		}
		this.aim3 = (Transform)GameObject.Find("Aim").GetComponent(typeof(Transform));
		// Places the aim marker 7 units along +z from the ball at the ball's height. Update only
		// turns it around the ball's vertical axis, so that distance stays its radius.
		Vector3 aimPosX = this.aim3.position;
		aimPosX.x = this.transform.position.x;
		this.aim3.position = aimPosX;
		Vector3 aimPosY = this.aim3.position;
		aimPosY.y = this.transform.position.y;
		this.aim3.position = aimPosY;
		Vector3 aimPosZ = this.aim3.position;
		aimPosZ.z = this.transform.position.z + 7;
		this.aim3.position = aimPosZ;
		this.line = (LineRenderer)GameObject.Find("line").GetComponent(typeof(LineRenderer));
		this.lineCol1 = new Color(0f, 0f, 255f, 255f);
		this.lineCol2 = new Color(0f, 0f, 255f, 0f);
		this.lineCol3 = new Color(0f, 0f, 0f, 0f);
		this.spr1 = (Renderer)GameObject.Find("Plane_000").GetComponent(typeof(Renderer));
		this.spr2 = (Renderer)GameObject.Find("Plane_001").GetComponent(typeof(Renderer));
		// Parks the power bar planes relative to the camera: 3 back in z, 25 down in y and 5 along
		// x. spr2 is set 0.01 below spr1 so the two do not share one plane.
		Vector3 spr1PosZ = this.spr1.gameObject.transform.position;
		spr1PosZ.z = this.cam.transform.position.z - 3;
		this.spr1.gameObject.transform.position = spr1PosZ;
		Vector3 spr1PosY = this.spr1.gameObject.transform.position;
		spr1PosY.y = this.cam.transform.position.y - 25;
		this.spr1.gameObject.transform.position = spr1PosY;
		Vector3 spr1PosX = this.spr1.gameObject.transform.position;
		spr1PosX.x = this.cam.transform.position.x + 5;
		this.spr1.gameObject.transform.position = spr1PosX;
		this.spr2.gameObject.transform.position = this.spr1.gameObject.transform.position;
		Vector3 spr2Pos = this.spr2.gameObject.transform.position;
		spr2Pos.y = this.spr2.gameObject.transform.position.y - 0.01f;
		this.spr2.gameObject.transform.position = spr2Pos;
		this.respawn = this.transform.position;
		Application.targetFrameRate = 60;
		this.lt1 = (TextMesh)GameObject.Find("livesText1").GetComponent(typeof(TextMesh));
		this.lt2 = (TextMesh)GameObject.Find("livesText2").GetComponent(typeof(TextMesh));
		this.lt1.color = new Color(0f, 255f, 255f, 0f);
		this.lt2.color = new Color(0f, 255f, 255f, 0f);
		this.livesLate = this.lives;
		this.ta = 1;
		this.lt1.text = this.lives.ToString();
		// The lives text uses a fixed offset of (-1.407906, 0, +0.4288788) from the ball, and
		// Update reuses the same offset.
		this.lt1.gameObject.transform.position = new Vector3(this.transform.position.x - 1.407906f, this.transform.position.y, this.transform.position.z + 0.4288788f);
		this.InvokeRepeating("HideTextLives", 0, 0.1f);
		this.colWithWallSnd = (AudioSource)this.transform.Find("CollideWithWallSnd").GetComponent(typeof(AudioSource));
		this.nearPlane = (Transform)GameObject.Find("NearPlane").GetComponent(typeof(Transform));
		this.lt = this.gameObject.light;
		this.newLtInt = this.lt.intensity;
		this.startLtInt = this.lt.intensity;
		this.nearPlaneDecLt = (Transform)GameObject.Find("NearPlaneDecLt").GetComponent(typeof(Transform));
		// The light starts dark and Update lerps it toward newLtInt, the captured starting
		// intensity, so the scene fades in.
		this.lt.intensity = 0;
		this.hideQuad = (Renderer)GameObject.Find("HideQuad").GetComponent(typeof(Renderer));
		// The overlay starts opaque. Update lerps its alpha toward hideQuadNewA, which is 0 until
		// a reload or quit is queued, so it fades out at load and back in before a scene change.
		// sharedMaterial changes the material asset itself.
		this.hideQuad.sharedMaterial.color = new Color(0f, 0f, 0f, this.hideQuadStartA);
		this.mineSnd = (AudioSource)GameObject.Find("MineSnd").GetComponent(typeof(AudioSource));
		this.camStartPos = this.cam.transform.position;
		Screen.showCursor = false;
		// Reads the saved SFX volume, replacing the constructor default of 1 when one was saved.
		if (PlayerPrefs.HasKey("SFXV"))
			this.SFXVol = PlayerPrefs.GetFloat("SFXV");
		// Fog and background colour are stored so unpausing can restore them after the pause view
		// forces black with no fog.
		this.isFog = RenderSettings.fog;
		this.camBC = this.cam.backgroundColor;
	}

	/// <summary>
	/// Builds the aim line as a chain of raycasts. Each hit adds a vertex, and the ray continues
	/// from that point, reflected off the surface and flattened to y = 0. It stops when the total
	/// length would pass lineLen, when a ray misses within 100 units, when a "lunka" or "StopRay"
	/// collider is hit, or when the line has more than 95 vertices.
	/// </summary>
	public virtual void DrawPoints()
	{
		// Reserves 100 slots up front, and the last line trims the count to the vertices actually
		// used.
		this.line.SetVertexCount(100);
		this.currentLineLen = 0;
		this.lineVertCnt = 1;
		this.line.SetPosition(0, this.transform.position);
		this.ray.origin = this.transform.position;
		this.startPos = this.transform.position;
		this.dir.y = 0;
		this.ray.direction = this.dir;
		Ray lastRay = default(Ray);
		while (true)
		{
			if (Physics.Raycast(this.ray, out this.hit, 100))
			{
				this.ray.origin = this.hit.point;
				// Reflects the incoming segment from the previous point to this hit, not the ray's
				// own direction.
				this.ray.direction = Vector3.Reflect(this.hit.point - this.startPos, this.hit.normal).normalized;
				Vector3 direction = this.ray.direction;
				direction.y = 0;
				this.ray.direction = direction;
				// The segment would overrun lineLen, so the last vertex is cut short along
				// lastRay, the ray that produced this hit. Example: lineLen 20, 15 already used,
				// hit 8 away: total 23, overshoot 3, so the point is placed 8 − 3 = 5 along,
				// ending at exactly 20.
				if (this.currentLineLen + Vector3.Distance(this.hit.point, this.startPos) > this.lineLen)
				{
					this.currentLineLen += Vector3.Distance(this.hit.point, this.startPos);
					// When the very first segment is already too long, lastRay is still default.
					// The end point is therefore taken lineLen along the original direction from
					// the ball.
					if (this.lineVertCnt < 2)
					{
						this.ray.origin = this.transform.position;
						this.ray.direction = this.dir;
						this.line.SetPosition(this.lineVertCnt, this.ray.GetPoint(this.lineLen));
						this.lineVertCnt++;
						break;
					}
					this.line.SetPosition(this.lineVertCnt, lastRay.GetPoint(Vector3.Distance(this.hit.point, this.startPos) - (this.currentLineLen - this.lineLen)));
					this.lineVertCnt++;
					break;
				}
				this.currentLineLen += Vector3.Distance(this.hit.point, this.startPos);
				lastRay = this.ray;
				this.line.SetPosition(this.lineVertCnt, this.hit.point);
				this.lineVertCnt++;
				this.startPos = this.hit.point;
				// The vertex at this hit is already placed, so the line ends on the "lunka" or
				// "StopRay" surface.
				if (this.hit.transform.tag == "lunka" || this.hit.transform.tag == "StopRay")
				{
					break;
				}
			}
			else
			{
				this.line.SetPosition(this.lineVertCnt, this.ray.GetPoint(100));
				this.lineVertCnt++;
				break;
			}
			// Each pass adds at most one vertex, so this cap keeps the line within the 100
			// reserved slots.
			if (this.lineVertCnt > 95)
			{
				break;
			}
		}
		this.line.SetVertexCount(this.lineVertCnt);
	}

	public virtual void Update()
	{
		// Releasing Escape toggles pause unless a quit is under way. Pausing stops time and moves
		// the camera to a fixed view. Unpausing restores the camera position stored at Start, but
		// sets rotation (90, 270, 0) and FOV 40 as fixed values. The hold-to-quit countdown is
		// cancelled either way.
		if (!this.quiting && Input.GetKeyUp(KeyCode.Escape))
		{
			this.CancelInvoke("Rest2e");
			if (!this.pause)
			{
				Time.timeScale = 0;
				this.cam.transform.position = new Vector3(20, 1, -10);
				this.cam.transform.rotation = Quaternion.Euler(0, 0, 0);
				this.cam.fieldOfView = 60;
				this.pause = true;
				if (this.isFog)
				{
					RenderSettings.fog = false;
				}
				this.cam.backgroundColor = Color.black;
			}
			else
			{
				this.pause = false;
				this.cam.transform.position = this.camStartPos;
				this.cam.transform.rotation = Quaternion.Euler(90, 270, 0);
				this.cam.fieldOfView = 40;
				Time.timeScale = 1;
				if (this.isFog)
				{
					RenderSettings.fog = true;
				}
				this.cam.backgroundColor = this.camBC;
			}
		}
		if (!this.pause)
		{
			// a and d turn the marker at 60 degrees per second, and s and w turn it at 5 degrees
			// per second for fine adjustment.
			if (Input.GetKey("d"))
			{
				this.aim3.RotateAround(this.transform.position, Vector3.up, 60 * Time.deltaTime);
			}
			if (Input.GetKey("a"))
			{
				this.aim3.RotateAround(this.transform.position, Vector3.up, -60 * Time.deltaTime);
			}
			if (Input.GetKey("s"))
			{
				this.aim3.RotateAround(this.transform.position, Vector3.up, 5 * Time.deltaTime);
			}
			if (Input.GetKey("w"))
			{
				this.aim3.RotateAround(this.transform.position, Vector3.up, -5 * Time.deltaTime);
			}
			// The settled test is: ball speed below 0.1, Space not held, and all balls settled.
			// respawn is updated only here, so a fall returns the ball to its last resting spot.
			if (!(this.rigidbody.velocity.magnitude >= 0.1f) && !Input.GetKey(KeyCode.Space) && this.AllBallsVelocityIsZero())
			{
				this.respawn = this.transform.position;
				this.rigidbody.velocity = Vector3.zero;
				this.aim = this.aim3.position;
				this.dir = this.aim - this.transform.position;
				this.dir.y = 0;
				this.dir.Normalize();
				this.DrawPoints();
				// isShot is set at launch, so a shot's outcome is applied once, on the first
				// settled frame after it. A life is lost when ballsIn has not changed since the
				// previous settle.
				if (this.isShot)
				{
					this.isShot = false;
					if (this.ballsInLate == this.ballsIn)
					{
						this.lives--;
					}
					// If every ball is in with lives left, NewLev runs after 2 s. If lives ran
					// out, Rest reloads the same level after 2 s. In both cases the overlay fades
					// to opaque first.
					if (this.ballsIn == this.ballsTotal && this.lives >= 1)
					{
						this.hideQuadNewA = 1;
						this.Invoke("NewLev", 2);
					}
					if (this.lives < 1)
					{
						this.hideQuadNewA = 1;
						this.Invoke("Rest", 2);
					}
					this.ta = 1;
					this.lt1.renderer.enabled = true;
					this.lt1.text = this.lives.ToString();
					// Falls and mines subtract 2, so lives can go below zero, and it is shown as
					// "0".
					if (this.lives < 0)
					{
						this.lt1.text = "0";
					}
					this.lt1.gameObject.transform.position = new Vector3(this.transform.position.x - 1.407906f, this.transform.position.y, this.transform.position.z + 0.4288788f);
					this.CancelInvoke("HideTextLives");
					this.InvokeRepeating("HideTextLives", 0, 0.1f);
					// lt2 shows the net change since the last settle, including falls and mine
					// hits during the shot. Example: from 6, a shot that pockets nothing plus one
					// fall gives 6 − 2 − 1 = 3, shown as "-3". Cancelling both fades first stops
					// two of them running on lt2 at once.
					if (this.lives < this.livesLate)
					{
						this.ta2 = 1;
						this.lt2.renderer.enabled = true;
						this.lt2.text = (this.lives - this.livesLate).ToString();
						this.lt2.gameObject.transform.position = new Vector3(this.transform.position.x - 1.407906f, this.transform.position.y, this.transform.position.z + 0.4288788f);
						this.CancelInvoke("HideTextLivesChangeMinus");
						this.CancelInvoke("HideTextLivesChangePlus");
						this.InvokeRepeating("HideTextLivesChangeMinus", 0, 0.1f);
					}
					if (this.lives > this.livesLate)
					{
						this.ta2 = 1;
						this.lt2.renderer.enabled = true;
						this.lt2.text = "+" + (this.lives - this.livesLate).ToString();
						this.lt2.gameObject.transform.position = new Vector3(this.transform.position.x - 1.407906f, this.transform.position.y, this.transform.position.z + 0.4288788f);
						this.CancelInvoke("HideTextLivesChangePlus");
						this.CancelInvoke("HideTextLivesChangeMinus");
						this.InvokeRepeating("HideTextLivesChangePlus", 0, 0.1f);
					}
					// These snapshots are the baseline that the next shot's outcome is compared
					// against.
					this.ballsInLate = this.ballsIn;
					this.livesLate = this.lives;
				}
			}
			if (!(this.rigidbody.velocity.magnitude >= 0.1f) && !Input.GetKey(KeyCode.Space) && this.AllBallsVelocityIsZero())
			{
				this.line.SetColors(this.lineCol1, this.lineCol2);
			}
			if (Input.GetKeyDown(KeyCode.Space))
			{
				// Charging starts only when everything is settled. aim1 freezes the marker
				// position, so turning the marker while charging does not change the shot
				// direction.
				if (!(this.rigidbody.velocity.magnitude >= 0.1f) && this.AllBallsVelocityIsZero())
				{
					this.shootPower = 0;
					this.aim1 = this.aim3.position;
					this.charging = true;
					this.spr1.enabled = true;
					this.spr2.enabled = true;
					Vector3 localScale = this.spr1.gameObject.transform.localScale;
					localScale.y = 0.03f;
					this.spr1.gameObject.transform.localScale = localScale;
					// Adds 0.1 power every 0.015 s, so reaching 30 takes about 300 ticks, or 4.5
					// s.
					this.InvokeRepeating("ShootPowerIncrease", 0.015f, 0.015f);
				}
			}
			// Fires on release, or automatically once power passes 30, so the launch speed tops
			// out just over 30. The shot sound's volume scales as power / 30 times SFXVol.
			if (Input.GetKeyUp(KeyCode.Space) || !(this.shootPower <= 30))
			{
				if (this.charging && !(this.rigidbody.velocity.magnitude >= 0.1f) && this.AllBallsVelocityIsZero())
				{
					this.audio.volume = this.shootPower / 30 * this.SFXVol;
					this.audio.Play();
					this.dir = this.aim1 - this.transform.position;
					this.dir.y = 0;
					this.dir.Normalize();
					this.rigidbody.velocity = this.dir * this.shootPower;
					this.shootPower = 0;
					this.CancelInvoke("ShootPowerIncrease");
					this.charging = false;
					// Both line colours become fully transparent, hiding the aim line while the
					// ball moves.
					this.line.SetColors(this.lineCol3, this.lineCol3);
					this.spr1.enabled = false;
					this.spr2.enabled = false;
					this.isShot = true;
				}
			}
			// Dropping below NearPlane costs 2 lives. When plitiInScene is set, the ball returns
			// onto a "plita" object left instead of the last resting spot.
			if (!(this.transform.position.y >= this.nearPlane.position.y))
			{
				if (!this.plitiInScene || GameObject.FindWithTag("plita") == null)
				{
					this.lives -= 2;
					this.transform.position = this.respawn + new Vector3(0, 0.1f, 0);
					this.rigidbody.velocity = Vector3.zero;
				}
				else
				{
					this.lives -= 2;
					this.transform.position = GameObject.FindWithTag("plita").transform.position + new Vector3(0, 0.5f, 0);
					this.rigidbody.velocity = Vector3.zero;
				}
			}
			// Below NearPlaneDecLt the light's target is 0. Above it, the target returns to the
			// start intensity unless inTrig is set, in which case newLtInt keeps whatever value it
			// was given. While inTrig is set, the lerp rate is 3 instead of 0.7.
			if (!(this.transform.position.y >= this.nearPlaneDecLt.position.y))
			{
				this.newLtInt = 0;
			}
			else
			{
				if (!this.inTrig)
				{
					this.newLtInt = this.startLtInt;
				}
			}
			if (!this.inTrig)
			{
				this.lt.intensity = Mathf.Lerp(this.lt.intensity, this.newLtInt, Time.deltaTime * 0.7f);
			}
			else
			{
				this.lt.intensity = Mathf.Lerp(this.lt.intensity, this.newLtInt, Time.deltaTime * 3);
			}
			// Lerping by Time.deltaTime each frame closes a fraction of the remaining gap, so the
			// fade slows as it nears its target.
			this.hideQuad.sharedMaterial.color = Color.Lerp(this.hideQuad.sharedMaterial.color, new Color(0f, 0f, 0f, this.hideQuadNewA), Time.deltaTime);
			// Holding R for 1 s runs Rest2, and releasing earlier cancels it. Escape does the same
			// with Rest2e, but only while not paused.
			if (Input.GetKeyDown("r"))
			{
				this.Invoke("Rest2", 1);
			}
			if (Input.GetKeyUp("r"))
			{
				this.CancelInvoke("Rest2");
			}
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				this.Invoke("Rest2e", 1);
			}
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				this.CancelInvoke("Rest2e");
			}
		}
	}

	/// <summary>
	/// The bar's y scale starts at 0.03 and grows 0.00316 per tick, reaching about 0.98 after the
	/// roughly 300 ticks it takes to pass 30.
	/// </summary>
	public virtual void ShootPowerIncrease()
	{
		this.shootPower += 0.1f;
		Vector3 localScale = this.spr1.gameObject.transform.localScale;
		localScale.y = this.spr1.gameObject.transform.localScale.y + 0.00316f;
		this.spr1.gameObject.transform.localScale = localScale;
	}

	/// <summary>
	/// ta is the text alpha and drops 0.01 per 0.1 s tick. From 1 it falls below 0.1 after about 90
	/// ticks (about 9 s), and then the text is hidden and the repeat stops.
	/// </summary>
	public virtual void HideTextLives()
	{
		this.lt1.color = new Color(0f, 0.54f, 1, this.ta);
		this.ta -= 0.01f;
		if (!(this.ta >= 0.1f))
		{
			this.lt1.color = new Color(0f, 0.54f, 1, 0f);
			this.lt1.renderer.enabled = false;
			this.CancelInvoke("HideTextLives");
		}
	}

	/// <summary>
	/// Red text that drifts toward +x while it fades. Time.deltaTime here is the last frame's
	/// delta, because this runs from an invoke.
	/// </summary>
	public virtual void HideTextLivesChangeMinus()
	{
		this.lt2.color = new Color(1f, 0f, 0f, this.ta2);
		this.ta2 -= 0.01f;
		Vector3 position = this.lt2.gameObject.transform.position;
		position.x = this.lt2.gameObject.transform.position.x + Time.deltaTime * 2;
		this.lt2.gameObject.transform.position = position;
		if (!(this.ta2 >= 0.1f))
		{
			this.lt2.color = new Color(1f, 0f, 0f, 0f);
			this.lt2.renderer.enabled = false;
			this.CancelInvoke("HideTextLivesChangeMinus");
		}
	}

	/// <summary>
	/// Green counterpart of the minus fade, drifting toward −x instead.
	/// </summary>
	public virtual void HideTextLivesChangePlus()
	{
		this.lt2.color = new Color(0f, 1f, 0f, this.ta2);
		this.ta2 -= 0.01f;
		Vector3 position = this.lt2.gameObject.transform.position;
		position.x = this.lt2.gameObject.transform.position.x - Time.deltaTime * 2;
		this.lt2.gameObject.transform.position = position;
		if (!(this.ta2 >= 0.1f))
		{
			this.lt2.color = new Color(0f, 1f, 0f, 0f);
			this.lt2.renderer.enabled = false;
			this.CancelInvoke("HideTextLivesChangePlus");
		}
	}

	public virtual void OnGUI()
	{
		if (this.pause)
		{
			GUI.DrawTexture(new Rect(0, -80, 256, 256), this.pauseTex, ScaleMode.ScaleToFit, true, 0);
		}
	}

	/// <summary>
	/// A ball counts as still if its speed is at most 0.1 or it is kinematic. With no tracked
	/// balls, this returns true.
	/// </summary>
	public virtual bool AllBallsVelocityIsZero()
	{
		int i = 0;
		for (; i < this.ballsTotal; i++)
		{
			if (!(this.balls[i].velocity.magnitude <= 0.1f) && !this.balls[i].isKinematic)
			{
				return false;
			}
		}
		return true;
	}

	public virtual void OnCollisionEnter(Collision col)
	{
		// Matched by object name. The explosion spawns 1 unit above the mine, and the ball is
		// knocked with random x and z components; with integer arguments, Random.Range returns −10
		// to 9.
		if (col.transform.name == "Mine")
		{
			UnityEngine.Object.Instantiate(this.mineExp, col.transform.position + new Vector3(0, 1, 0), Quaternion.identity);
			this.mineSnd.gameObject.transform.position = col.transform.position;
			this.mineSnd.Play();
			UnityEngine.Object.Destroy(col.gameObject);
			this.lives -= 2;
			this.rigidbody.velocity = new Vector3(UnityEngine.Random.Range(-10, 10), 0, UnityEngine.Random.Range(-10, 10));
		}
		if (col.transform.tag == "stolStenka" || col.transform.tag == "StopRay")
		{
			// Wall hit volume scales with impact speed, so a hit at 30 plays at full SFXVol.
			this.colWithWallSnd.volume = this.rigidbody.velocity.magnitude / 30 * this.SFXVol;
			this.colWithWallSnd.Play();
		}
	}

	public virtual void OnCollisionExit(Collision col)
	{
		// When the ball leaves a "plita" object and the downward ray within 1 unit hits a
		// different object, that object is freed. Its constraints are cleared, it gets a random
		// spin, and it is untagged so it no longer counts as a respawn target. If the ray hits
		// nothing, the object stays.
		if (col.transform.tag == "plita")
		{
			RaycastHit hit = default(RaycastHit);
			if (Physics.Raycast(this.transform.position, -Vector3.up, out hit, 1) && col.transform.name != hit.transform.name)
			{
				col.rigidbody.constraints = RigidbodyConstraints.None;
				col.transform.tag = "Untagged";
				col.rigidbody.AddRelativeTorque(UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(-50, 50));
			}
		}
	}

	/// <summary>
	/// Reloads the current scene, resetting all of the state above.
	/// </summary>
	public virtual void Rest()
	{
		Application.LoadLevel(Application.loadedLevel);
	}

	public virtual void Rest2()
	{
		this.hideQuadNewA = 1;
		this.Invoke("Rest", 2);
	}

	public virtual void Reste()
	{
		Application.Quit();
	}

	/// <summary>
	/// quiting blocks the Escape pause toggle during the 2 s fade before Reste exits.
	/// </summary>
	public virtual void Rest2e()
	{
		this.hideQuadNewA = 1;
		this.quiting = true;
		this.Invoke("Reste", 2);
	}

	/// <summary>
	/// Loads the next scene in build order.
	/// </summary>
	public virtual void NewLev()
	{
		Application.LoadLevel(Application.loadedLevel + 1);
	}
}
