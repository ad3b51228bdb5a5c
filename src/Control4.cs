/*
 * Drives a player ball in a pool-style level. Keys rotate an aim marker around the ball. While
 * every ball is at rest, the code draws a predicted bouncing path and settles the last shot's life
 * change. Holding Space charges power through a repeating invoke, and releasing it launches the
 * ball. Lives drop when a shot pockets nothing, when the ball falls below a plane, or when it hits
 * a "Mine". Life changes show as fading text, the scene advances or reloads by lives and ballsIn,
 * and a light's intensity is eased toward a target.
 */
using System;
using UnityEngine;
	
[Serializable]
public class Control4 : MonoBehaviour
{
	public float step = 0.5f;
	private Vector3 dir;
	private RaycastHit hit;
	private Ray ray;
	private Vector3 startPos;
	private Vector3 aim;
	private Vector3 aim1;
	private Camera cam;
	/// <summary>
	/// Rises 0.1 per ShootPowerIncrease tick every 0.015 s and becomes the launch speed; reaching
	/// the 30 cap takes about 300 ticks, roughly 4.5 s.
	/// </summary>
	private float shootPower = 0;
	private float camYPos;
	private bool canShot = true;
	private int ballsTotal;
	private GameObject[] ballsGO;
	private Rigidbody[] balls;
	/// <summary>
	/// Read here but never written in this class; ballsInLate is its snapshot after each settled
	/// shot, so equality means nothing was pocketed since.
	/// </summary>
	public int ballsIn = 0;
	public int ballsInLate = 0;
	private int f;
	private Transform aim3;
	private LineRenderer line;
	/// <summary>
	/// Cap on the total world length of the predicted path.
	/// </summary>
	private float lineLen = 20;
	private float currentLineLen;
	private int lineVertCnt;
	private int lastlineVertCnt;
	private Color lineCol1;
	private Color lineCol2;
	private Color lineCol3;
	private Renderer spr1;
	private Renderer spr2;
	public int lives = 6;
	private int livesLate;
	private bool isShot;
	private bool charging;
	private Vector3 respawn;
	private TextMesh lt1;
	private TextMesh lt2;
	/// <summary>
	/// Text alphas lowered 0.01 per 0.1 s tick; from 1 to below 0.1 takes about 91 ticks, roughly 9
	/// s.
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
	
	public virtual void Start()
	{
		cam = Camera.main;
		camYPos = cam.transform.position.y;
		ballsGO = GameObject.FindGameObjectsWithTag("ball");
		ballsTotal = ballsGO.Length;
		balls = new Rigidbody[ballsTotal];
		for (int i = 0; i < ballsTotal; i++)
			balls[i] = ballsGO[i].rigidbody;
		// Puts the aim marker 7 units ahead in z, at the ball's x and height.
		aim3 = (Transform)GameObject.Find("Aim").GetComponent(typeof(Transform));
		Vector3 aimPosX = aim3.position;
		aimPosX.x = this.transform.position.x;
		aim3.position = aimPosX;
		Vector3 aimPosY = aim3.position;
		aimPosY.y = this.transform.position.y;
		aim3.position = aimPosY;
		Vector3 aimPosZ = aim3.position;
		aimPosZ.z = this.transform.position.z + 7;
		aim3.position = aimPosZ;
		
		line = (LineRenderer)GameObject.Find("line").GetComponent(typeof(LineRenderer));
		lineCol1 = new Color(0, 0, 255, 255);
		lineCol2 = new Color(0, 0, 255, 0);
		lineCol3 = new Color(0, 0, 0, 0);
		spr1 = (Renderer)GameObject.Find("Plane_000").GetComponent(typeof(Renderer));
		spr2 = (Renderer)GameObject.Find("Plane_001").GetComponent(typeof(Renderer));
		respawn = this.transform.position;
		Application.targetFrameRate = 60;
		lt1 = (TextMesh)GameObject.Find("livesText1").GetComponent(typeof(TextMesh));
		lt2 = (TextMesh)GameObject.Find("livesText2").GetComponent(typeof(TextMesh));
		lt1.color = new Color(0, 255, 255, 0);
		lt2.color = new Color(0, 255, 255, 0);
		livesLate = lives;
		ta = 1;
		lt1.text = lives.ToString();
		lt1.transform.position = new Vector3(this.transform.position.x - 1.407906f, this.transform.position.y, this.transform.position.z + 0.4288788f);
				
		// Starts fading the initial lives text at once.
		InvokeRepeating("HideTextLives", 0, 0.1f);
		colWithWallSnd = (AudioSource)this.transform.Find("CollideWithWallSnd").GetComponent(typeof(AudioSource));
		nearPlane = (Transform)GameObject.Find("NearPlane").GetComponent(typeof(Transform));
		lt = this.light;
		newLtInt = lt.intensity;
		startLtInt = lt.intensity;
		nearPlaneDecLt = (Transform)GameObject.Find("NearPlaneDecLt").GetComponent(typeof(Transform));
	}
	
	/// <summary>
	/// Builds the predicted path by casting a flat ray along dir and reflecting it at each hit. It
	/// stops once the summed length passes lineLen, when the ray misses (adding a point 100 units
	/// out), on an object tagged "lunka", or past 95 vertices. The vertex count is then trimmed to
	/// the points actually set.
	/// </summary>
	public virtual void DrawPoints()
	{
		// Reserves 100 vertices up front; the >95 guard keeps every index inside them.
		line.SetVertexCount(100);
		currentLineLen = 0;
		lineVertCnt = 1;
		line.SetPosition(0, this.transform.position);
		ray.origin = this.transform.position;
		startPos = this.transform.position;
		dir.y = 0;
		ray.direction = dir;
		Ray lastRay = default(Ray);
		while (true)
		{
			if (Physics.Raycast(ray, out this.hit, 100))
			{
				ray.origin = this.hit.point;
				// The reflection uses the incoming segment from startPos to the hit point; y is
				// then zeroed so the path stays on the table plane.
				ray.direction = Vector3.Reflect(this.hit.point - startPos, this.hit.normal).normalized;
				Vector3 flatDir = ray.direction;
				flatDir.y = 0;
				ray.direction = flatDir;
				if (currentLineLen + Vector3.Distance(this.hit.point, startPos) > lineLen)
				{
					currentLineLen = currentLineLen + Vector3.Distance(this.hit.point, this.startPos);
					// If the very first segment already overshoots, a straight line of exactly
					// lineLen is drawn along dir.
					if (lineVertCnt < 2)
					{
						ray.origin = this.transform.position;
						ray.direction = dir;
						line.SetPosition(lineVertCnt, ray.GetPoint(lineLen));
						lineVertCnt++;
						break;
					}
					else
					{
						// Ends partway along the previous reflected ray, which starts at startPos.
						// Example: prior length 15, segment 8, lineLen 20 gives 23, so the point
						// sits 8-(23-20)=5 along it and the total is 20.
						line.SetPosition(lineVertCnt, lastRay.GetPoint(Vector3.Distance(this.hit.point, this.startPos) - (currentLineLen - lineLen)));
						lineVertCnt++;
						break;
					}
				}
				else
				{
					currentLineLen = currentLineLen + Vector3.Distance(this.hit.point, this.startPos);
					lastRay = ray;
					line.SetPosition(lineVertCnt, this.hit.point);
					lineVertCnt++;
					startPos = this.hit.point;
					if (this.hit.transform.tag == "lunka")
					{
						break;
					}
				}
			}
			else
			{
				line.SetPosition(lineVertCnt, ray.GetPoint(100));
				lineVertCnt++;
				break;
			}
			if (lineVertCnt > 95)
			{
				break;
			}
		}
		line.SetVertexCount(lineVertCnt);
	}
	
	public virtual void Update()
	{
		// a and d turn the aim at 60 degrees per second, s and w finely at 5, all about the ball's
		// vertical axis.
		if (Input.GetKey("d"))
			aim3.RotateAround(this.transform.position, Vector3.up, 60 * Time.deltaTime);
		if (Input.GetKey("a"))
			aim3.RotateAround(this.transform.position, Vector3.up, -60 * Time.deltaTime);
		if (Input.GetKey("s"))
			aim3.RotateAround(this.transform.position, Vector3.up, 5 * Time.deltaTime);
		if (Input.GetKey("w"))
			aim3.RotateAround(this.transform.position, Vector3.up, -5 * Time.deltaTime);
		// At full rest with Space up, this refreshes the respawn point, aim direction and path,
		// and settles the previous shot once through isShot.
		if (!(this.rigidbody.velocity.magnitude >= 0.1f) && !Input.GetKey(KeyCode.Space) && AllBallsVelocityIsZero())
		{
			this.respawn = this.transform.position;
			this.rigidbody.velocity = new Vector3(0, 0, 0);
			aim = aim3.position;
			dir = aim - this.transform.position;
			dir.y = 0;
			dir.Normalize();
			this.DrawPoints();
			if (isShot)
			{
				isShot = false;
				if (ballsInLate == ballsIn)
					lives--;
				// livesLate also reflects lives lost by falling or mines during the shot, so the
				// popup shows the net change. Example: 6, a fall to 5, then a miss to 4 shows
				// "-2".
				if (lives < livesLate)
				{
					ta = 1;
					lt1.text = lives.ToString();
					lt1.transform.position = new Vector3(this.transform.position.x - 1.407906f, this.transform.position.y, this.transform.position.z + 0.4288788f);
					CancelInvoke("HideTextLives");
					InvokeRepeating("HideTextLives", 0, 0.1f);
					ta2 = 1;
					lt2.text = (lives - livesLate).ToString();
					lt2.transform.position = new Vector3(this.transform.position.x - 1.407906f, this.transform.position.y, this.transform.position.z + 0.4288788f);
					// Both change fades are cancelled so only one animates lt2 at a time.
					CancelInvoke("HideTextLivesChangeMinus");
					CancelInvoke("HideTextLivesChangePlus");
					InvokeRepeating("HideTextLivesChangeMinus", 0, 0.1f);
				}
				if (lives > livesLate)
				{
					ta = 1;
					lt1.text = lives.ToString();
					lt1.transform.position = new Vector3(this.transform.position.x - 1.407906f, this.transform.position.y, this.transform.position.z + 0.4288788f);
					CancelInvoke("HideTextLives");
					InvokeRepeating("HideTextLives", 0, 0.1f);
					ta2 = 1;
					// A plus sign is added because ToString gives none for positive numbers.
					lt2.text = "+" + (lives - livesLate).ToString();
					lt2.transform.position = new Vector3(this.transform.position.x - 1.407906f, this.transform.position.y, this.transform.position.z + 0.4288788f);
					CancelInvoke("HideTextLivesChangeMinus");
					CancelInvoke("HideTextLivesChangePlus");
					InvokeRepeating("HideTextLivesChangePlus", 0, 0.1f);
				}
				ballsInLate = ballsIn;
				livesLate = lives;
			}
		}
		if (!(this.rigidbody.velocity.magnitude >= 0.1f) && !Input.GetKey(KeyCode.Space) && AllBallsVelocityIsZero())
			line.SetColors(lineCol1, lineCol2);
		// The two level loads exclude each other, since one needs lives >= 1 and the other lives <
		// 1.
		if (ballsIn == ballsTotal && lives >= 1)
			Application.LoadLevel(Application.loadedLevel + 1);
		if (lives < 1)
			Application.LoadLevel(Application.loadedLevel);
		// Charging only starts at full rest, and the power bar's texture offset is reset to 0.
		if (Input.GetKeyDown(KeyCode.Space))
		{
			if (!(this.rigidbody.velocity.magnitude >= 0.1f) && AllBallsVelocityIsZero())
			{
				shootPower = 0;
				aim1 = aim3.position;
				charging = true;
				spr1.enabled = true;
				spr2.enabled = true;
				Vector2 offset = spr1.sharedMaterial.mainTextureOffset;
				offset.x = 0;
				spr1.sharedMaterial.mainTextureOffset = offset;
				InvokeRepeating("ShootPowerIncrease", 0, 0.015f);
			}
		}
		// Release, or power passing 30, fires; charging ensures only a started charge launches.
		if (Input.GetKeyUp(KeyCode.Space) || shootPower > 30)
		{
			if (charging && !(this.rigidbody.velocity.magnitude >= 0.1f) && AllBallsVelocityIsZero())
			{
				// Volume scales with power, so a full charge plays at 1.
				this.audio.volume = shootPower / 30;
				this.audio.Play();
				// Uses aim1 from the press, so turning the aim while charging doesn't change the
				// shot.
				dir = aim1 - this.transform.position;
				dir.y = 0;
				dir.Normalize();
				this.rigidbody.velocity = dir * shootPower;
				shootPower = 0;
				CancelInvoke("ShootPowerIncrease");
				charging = false;
				line.SetColors(lineCol3, lineCol3);
				spr1.enabled = false;
				spr2.enabled = false;
				isShot = true;
			}
		}
		// Falling below nearPlane costs a life and respawns the ball 3 units above its last rest
		// point.
		if (!(this.transform.position.y >= nearPlane.position.y))
		{
			lives--;
			this.transform.position = respawn + new Vector3(0, 3, 0);
			this.rigidbody.velocity = new Vector3(0, 0, 0);
		}
		if (!(this.transform.position.y >= nearPlaneDecLt.position.y))
			newLtInt = 0;
		else if (!inTrig)
			newLtInt = startLtInt;
			
		// Eases at a rate of 0.7 per second normally and 3 when inTrig is set.
		if (!inTrig)
			lt.intensity = Mathf.Lerp(lt.intensity, newLtInt, Time.deltaTime * 0.7f);
		else
			lt.intensity = Mathf.Lerp(lt.intensity, newLtInt, Time.deltaTime * 3);
	}
	
	public virtual void ShootPowerIncrease()
	{
		// At about 300 ticks the bar offset moves roughly 0.468; this edits the shared material,
		// so every renderer using it changes.
		shootPower += 0.1f;
		Vector2 offset = spr1.sharedMaterial.mainTextureOffset;
		offset.x = spr1.sharedMaterial.mainTextureOffset.x + 0.00156f;
		spr1.sharedMaterial.mainTextureOffset = offset;
	}
	
	public virtual void HideTextLives()
	{
		lt1.color = new Color(0, 0.54f, 1, ta);
		ta -= 0.01f;
		// Once alpha falls below 0.1 the text is set fully transparent and the repeat stops.
		if (!(ta >= 0.1f))
		{
			lt1.color = new Color(0, 0.54f, 1, 0);
			CancelInvoke("HideTextLives");
		}
	}
	
	public virtual void HideTextLivesChangeMinus()
	{
		lt2.color = new Color(1, 0, 0, ta2);
		ta2 -= 0.01f;
		Vector3 textPos = lt2.transform.position;
		// The red minus text drifts toward +x by twice the current frame's deltaTime per tick.
		textPos.x = lt2.transform.position.x + Time.deltaTime * 2;
		lt2.transform.position = textPos;
		if (!(ta2 >= 0.1f))
		{
			lt2.color = new Color(1, 0, 0, 0);
			CancelInvoke("HideTextLivesChangeMinus");
		}
	}
	
	public virtual void HideTextLivesChangePlus()
	{
		lt2.color = new Color(0, 1, 0, ta2);
		ta2 -= 0.01f;
		Vector3 textPos = lt2.transform.position;
		// The green plus text drifts toward -x instead.
		textPos.x = lt2.transform.position.x - Time.deltaTime * 2;
		lt2.transform.position = textPos;
		if (!(ta2 >= 0.1f))
		{
			lt2.color = new Color(0, 1, 0, 0);
			CancelInvoke("HideTextLivesChangePlus");
		}
	}
	
	public virtual void OnGUI()
	{
		// On-screen readouts of power, lives and light intensity.
		GUI.Label(new Rect(10, 10, 100, 100), shootPower.ToString());
		GUI.Label(new Rect(10, 50, 100, 100), lives.ToString());
		GUI.Label(new Rect(10, 150, 100, 100), this.light.intensity.ToString());
	}
	
	public virtual bool AllBallsVelocityIsZero()
	{
		for (int i = 0; i < ballsTotal; i++)
			if (!(balls[i].velocity.magnitude <= 0.1f) && balls[i].isKinematic == false)
				return false;
		return true;
	}
	
	public virtual void OnCollisionEnter(Collision col)
	{
		// A mine is destroyed, costs a life and resets the ball to respawn without the 3-unit
		// lift.
		if (col.transform.name == "Mine")
		{
			UnityEngine.Object.Destroy(col.gameObject);
			lives--;
			this.transform.position = respawn;
			this.rigidbody.velocity = new Vector3(0, 0, 0);
		}
		if (col.transform.tag == "stolStenka")
		{
			// Wall-hit volume scales with speed over 30, matching the launch range.
			colWithWallSnd.volume = this.rigidbody.velocity.magnitude / 30;
			colWithWallSnd.Play();
		}
	}
}
