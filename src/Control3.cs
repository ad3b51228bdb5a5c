/*
 * Extends the same aim, bounce-line and charge-and-shoot control with lives, respawning and
 * feedback. After each shot settles, lives drop by one if ballsIn hasn't grown, and they also drop
 * when the player hits a Mine or falls below NearPlane. A fading lives count and a red or green
 * change label float beside the player, driven by repeating invokes that lower the alpha values ta
 * and ta2. A charge bar made of two sprites scrolls its texture while power builds. Collecting
 * every ball with lives left loads the next level, and running out of lives reloads the current
 * one.
 */
using UnityEngine;

[System.Serializable]
public class Control3 : MonoBehaviour {

	public float step = 0.5F;
	private Vector3 dir;
	private RaycastHit hit;
	private Ray ray;
	private Vector3 startPos;
	private Vector3 aim;
	private Vector3 aim1;
	private Camera cam;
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
	/// <summary>
	/// Lives at the last settled shot; Update compares lives against it to decide whether a loss or
	/// a gain label is shown.
	/// </summary>
	private int livesLate;
	private bool isShot;
	private bool charging;
	private Vector3 respawn;
	private TextMesh lt1;
	private TextMesh lt2;
	/// <summary>
	/// Alpha values for the lives text (ta) and the change label (ta2); each is reset to 1 when its
	/// label is shown and lowered by the fade invokes.
	/// </summary>
	private float ta = 1;
	private float ta2 = 1;
	private AudioSource colWithWallSnd;
	private Transform nearPlane;

	// Use this for initialization
	public virtual void Start () {
		cam = Camera.main;
		camYPos = cam.transform.position.y;
		ballsGO = GameObject.FindGameObjectsWithTag("ball");
		ballsTotal = ballsGO.Length;
		balls = new Rigidbody[ballsTotal];
		for(int i = 0; i < ballsTotal; i++)
			balls[i] = ballsGO[i].rigidbody;
		aim3 = GameObject.Find("Aim").GetComponent<Transform>();
		Vector3 aimPos = aim3.position;
		aimPos.x = transform.position.x;
		aimPos.y = transform.position.y;
		aimPos.z = transform.position.z + 7;
		aim3.position = aimPos;
		line = GameObject.Find("line").GetComponent<LineRenderer>();
		lineCol1 = new Color(0, 0, 255, 255);
		lineCol2 = new Color(0, 0, 255, 0);
		lineCol3 = new Color(0, 0, 0, 0);
		spr1 = GameObject.Find("Plane_000").GetComponent<Renderer>();
		spr2 = GameObject.Find("Plane_001").GetComponent<Renderer>();
		// Respawn point for mines and falls; Update moves it to wherever the player last came to
		// rest.
		respawn = transform.position;
		Application.targetFrameRate = 60;
		lt1 = GameObject.Find("livesText1").GetComponent<TextMesh>();
		lt2 = GameObject.Find("livesText2").GetComponent<TextMesh>();
		// The text starts fully transparent; the HideTextLives invoke below runs at once with ta =
		// 1, so the count appears and then fades.
		lt1.color = new Color(0, 255, 255, 0);
		lt2.color = new Color(0, 255, 255, 0);
		livesLate = lives;
		ta = 1;
		lt1.text = lives.ToString();
		lt1.transform.position = new Vector3(transform.position.x - 1.407906f, transform.position.y, transform.position.z + 0.4288788f);
		InvokeRepeating("HideTextLives", 0.0F, 0.1F);
		colWithWallSnd = transform.Find("CollideWithWallSnd").GetComponent<AudioSource>();
		nearPlane = GameObject.Find("NearPlane").GetComponent<Transform>();
	}

	
	public virtual void DrawPoints() {
		line.SetVertexCount(100);
		currentLineLen = 0;
		lineVertCnt = 1;
		line.SetPosition(0, transform.position);
		ray.origin = transform.position;
		startPos = transform.position;
		dir.y = 0;
		ray.direction = dir;
		Ray lastRay = new Ray();
		while(true) {
			if(Physics.Raycast(ray, out hit, 100)) {
				ray.origin = hit.point;
				ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
				Vector3 rayDir = ray.direction;
				rayDir.y = 0;
				ray.direction = rayDir;
				if(currentLineLen + Vector3.Distance(hit.point, startPos) <= lineLen) {
					currentLineLen += Vector3.Distance(hit.point, startPos);
					lastRay = ray;
					line.SetPosition(lineVertCnt, hit.point);	
					lineVertCnt++;
					startPos = hit.point;
				} else {
					currentLineLen += Vector3.Distance(hit.point, startPos);
					if(lineVertCnt < 2) {
						ray.origin = transform.position;
						ray.direction = dir;
						line.SetPosition(lineVertCnt, ray.GetPoint(lineLen));
						lineVertCnt++;
						break;
					} else {
						line.SetPosition(lineVertCnt, lastRay.GetPoint(Vector3.Distance(hit.point, startPos) - (currentLineLen - lineLen)));
						lineVertCnt++;
						break;
					}
				}
			} else {
				line.SetPosition(lineVertCnt, ray.GetPoint(100));
				lineVertCnt++;
				break;
			}
			if(lineVertCnt > 95) {
				break;
			}
		}
		line.SetVertexCount(lineVertCnt);
	}
	
	// Update is called once per frame
	public virtual void Update () {
		if(Input.GetKey("d"))
			aim3.RotateAround(transform.position, Vector3.up, 60 * Time.deltaTime);
		if(Input.GetKey("a"))
			aim3.RotateAround(transform.position, Vector3.up, -60 * Time.deltaTime);
		if(Input.GetKey("s"))
			aim3.RotateAround(transform.position, Vector3.up, 5 * Time.deltaTime);
		if(Input.GetKey("w"))
			aim3.RotateAround(transform.position, Vector3.up, -5 * Time.deltaTime);
		// Runs every frame at rest; the isShot block inside it is handled only once per shot, on
		// the first settled frame after a launch.
		if(rigidbody.velocity.magnitude < 0.1f && !Input.GetKey(KeyCode.Space) && AllBallsVelocityIsZero()) {
			respawn = transform.position;
			rigidbody.velocity = Vector3.zero;
			aim = aim3.position;
			dir = aim - transform.position;
			dir.y = 0;
			dir.Normalize();
			DrawPoints();
			if(isShot) {
				isShot = false;
				// A shot that pockets no new ball costs one life.
				if(ballsInLate == ballsIn)
					lives--;
				// Example: livesLate 6 and a mine plus a miss leave lives at 4, so the count reads
				// 4 and the red label shows -2, which int.ToString already signs.
				if(lives < livesLate) {
					ta = 1;
					lt1.text = lives.ToString();
					lt1.transform.position = new Vector3(transform.position.x - 1.407906f, transform.position.y, transform.position.z + 0.4288788f);
					CancelInvoke("HideTextLives");
					InvokeRepeating("HideTextLives", 0.0F, 0.1F);
					ta2 = 1;
					lt2.text = (lives - livesLate).ToString();
					lt2.transform.position = new Vector3(transform.position.x - 1.407906f, transform.position.y, transform.position.z + 0.4288788f);
					CancelInvoke("HideTextLivesChangeMinus");
					CancelInvoke("HideTextLivesChangePlus");
					InvokeRepeating("HideTextLivesChangeMinus", 0.0F, 0.1F);
				}
				// Gains get an explicit "+" because positive ints format without a sign. Both
				// branches cancel each other's change invoke first, so only one label animates.
				if(lives > livesLate) {
					ta = 1;
					lt1.text = lives.ToString();
					lt1.transform.position = new Vector3(transform.position.x - 1.407906f, transform.position.y, transform.position.z + 0.4288788f);
					CancelInvoke("HideTextLives");
					InvokeRepeating("HideTextLives", 0.0F, 0.1F);
					ta2 = 1;
					lt2.text = "+" + (lives - livesLate).ToString();
					lt2.transform.position = new Vector3(transform.position.x - 1.407906f, transform.position.y, transform.position.z + 0.4288788f);
					CancelInvoke("HideTextLivesChangeMinus");
					CancelInvoke("HideTextLivesChangePlus");
					InvokeRepeating("HideTextLivesChangePlus", 0.0F, 0.1F);
				}
				ballsInLate = ballsIn;
				livesLate = lives;
			}
		}
		// The aiming line is drawn in its visible colours only at rest; on launch it is set to
		// lineCol3, whose alpha is zero.
		if(rigidbody.velocity.magnitude < 0.1f && !Input.GetKey(KeyCode.Space) && AllBallsVelocityIsZero())
			line.SetColors(lineCol1, lineCol2);
		// Finishing with lives left loads the next build index; running out of lives restarts the
		// same level.
		if(ballsIn == ballsTotal && lives >= 1)
			Application.LoadLevel(Application.loadedLevel + 1);
		if(lives < 1)
			Application.LoadLevel(Application.loadedLevel);
		if(Input.GetKeyDown(KeyCode.Space)) {
			if(rigidbody.velocity.magnitude < 0.1f && AllBallsVelocityIsZero()) {
				shootPower = 0;
				aim1 = aim3.position;
				charging = true;
				spr1.enabled = true;
				spr2.enabled = true;
				// The offset is set on the shared material, so it is reset to 0 at each charge
				// start, or the bar would continue from the last shot.
				Vector2 v2 = spr1.sharedMaterial.mainTextureOffset;
				v2.x = 0;
				spr1.sharedMaterial.mainTextureOffset = v2;
				InvokeRepeating("ShootPowerIncrease", 0.0F, 0.015F);
			}
		}
		// The charging flag allows only a charge begun at rest with Space to fire; at 0.1 every
		// 0.015 s, power passes the cap of 30 after about 4.5 seconds.
		if(Input.GetKeyUp(KeyCode.Space) || shootPower > 30) {
			if(charging && rigidbody.velocity.magnitude < 0.1f && AllBallsVelocityIsZero()) {
				// Launch volume scales with power, reaching 1 at the cap of 30.
				audio.volume = shootPower / 30;
				audio.Play();
				dir = aim1 - transform.position;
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
		// Falling below NearPlane costs a life and drops the player 3 units above the last resting
		// point with its velocity cleared.
		if(transform.position.y < nearPlane.position.y) {
			lives--;
			transform.position = respawn + new Vector3(0, 3, 0);
			rigidbody.velocity = Vector3.zero;
		}
	}
	public virtual void ShootPowerIncrease() {
		shootPower += 0.1f;
		// Each tick moves the bar texture 0.00156 along x, about 0.47 over a full charge to 30.
		Vector2 v2 = spr1.sharedMaterial.mainTextureOffset;
		v2.x = spr1.sharedMaterial.mainTextureOffset.x + 0.00156f;
		spr1.sharedMaterial.mainTextureOffset = v2;
	}
	/// <summary>
	/// At 0.01 of alpha every 0.1 s, the label fades from 1 to below 0.1 in about 9 seconds, then
	/// snaps fully transparent and stops.
	/// </summary>
	public virtual void HideTextLives() {
		lt1.color = new Color(0.0f, 0.54f, 1.0f, ta);
		ta -= 0.01f;
		if(ta < 0.1f) {
			lt1.color = new Color(0.0f, 0.54f, 1.0f, 0.0f);
			CancelInvoke("HideTextLives");
		}
	}
	public virtual void HideTextLivesChangeMinus() {
		lt2.color = new Color(1.0f, 0.0f, 0.0f, ta2);
		ta2 -= 0.01f;
		Vector3 lt2Pos = lt2.transform.position;
		// The loss label drifts toward +x and the gain label toward -x, by twice the current
		// frame's deltaTime on each tick.
		lt2Pos.x += Time.deltaTime * 2;
		lt2.transform.position = lt2Pos;
		if(ta2 < 0.1f) {
			lt2.color = new Color(1.0f, 0.0f, 0.0f, 0.0f);
			CancelInvoke("HideTextLivesChangeMinus");
		}
	}
	public virtual void HideTextLivesChangePlus() {
		lt2.color = new Color(0.0f, 1.0f, 0.0f, ta2);
		ta2 -= 0.01f;
		Vector3 lt2Pos = lt2.transform.position;
		lt2Pos.x -= Time.deltaTime * 2;
		lt2.transform.position = lt2Pos;
		if(ta2 < 0.1f) {
			lt2.color = new Color(0.0f, 1.0f, 0.0f, 0.0f);
			CancelInvoke("HideTextLivesChangePlus");
		}
	}
	public virtual void OnGUI() {
		GUI.Label(new Rect(10, 10, 100, 100), shootPower.ToString());
		GUI.Label(new Rect(10, 50, 100, 100), lives.ToString());
		GUI.Label(new Rect(10, 150, 100, 100), light.intensity.ToString());
	}
	/// <summary>
	/// Returns false as soon as any non-kinematic ball moves faster than 0.1; kinematic balls are
	/// ignored, and an empty ball list counts as at rest.
	/// </summary>
	public virtual bool AllBallsVelocityIsZero() {
		for(int i = 0; i < ballsTotal; i++) {
			if(balls[i].velocity.magnitude > 0.1f && !balls[i].isKinematic)
				return false;
		}
		return true;
	}
	public virtual void OnCollisionEnter(Collision col) {
		// A Mine is destroyed on contact, and the player loses a life and returns to its last
		// resting point without the 3-unit lift used for falls.
		if(col.transform.name == "Mine") {
			Destroy(col.gameObject);
			lives--;
			transform.position = respawn;
			rigidbody.velocity = Vector3.zero;
		}
		if(col.transform.tag == "stolStenka") {
			// Wall-hit volume follows impact speed, with 30 units per second giving full volume.
			colWithWallSnd.volume = rigidbody.velocity.magnitude / 30;
			colWithWallSnd.Play();
		}
	}
}
