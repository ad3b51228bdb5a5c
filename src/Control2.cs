/*
 * Runs one player-controlled ball: A/D and W/S orbit the Aim and arrow objects around it, and
 * while it and every tagged ball are at rest, DrawPoints raycasts a bouncing 20-unit aiming line.
 * Holding Space charges shootPower through a repeating invoke; releasing it, or passing 20,
 * launches the ball toward the aim point captured at key-down. The twenty PointShotLine markers
 * are hidden on launch and shown again once everything settles. The level reloads when ballsIn
 * equals the number of tagged balls.
 */
using UnityEngine;

[System.Serializable]
public class Control2 : MonoBehaviour {

	/// <summary>
	/// The twenty PointShotLine objects, looked up by name in Start; Update only switches their
	/// renderers on and off as a group.
	/// </summary>
	private Transform psl1;
	private Transform psl2;
	private Transform psl3;
	private Transform psl4;
	private Transform psl5;
	private Transform psl6;
	private Transform psl7;
	private Transform psl8;
	private Transform psl9;
	private Transform psl10;
	private Transform psl11;
	private Transform psl12;
	private Transform psl13;
	private Transform psl14;
	private Transform psl15;
	private Transform psl16;
	private Transform psl17;
	private Transform psl18;
	private Transform psl19;
	private Transform psl20;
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
	private int f;
	private Transform aim3;
	private Transform arrow;
	private LineRenderer line;
	/// <summary>
	/// Total length of the aiming polyline, summed over all bounce segments in DrawPoints.
	/// </summary>
	private float lineLen = 20;
	private float currentLineLen;
	private int lineVertCnt;
	private int lastlineVertCnt;

	// Use this for initialization
	public virtual void Start () {
		// Each GameObject.Find must succeed, or the GetComponent call that follows throws, so
		// every named object has to exist in the scene.
		psl1 = GameObject.Find("PointShotLine1").GetComponent<Transform>();
		psl2 = GameObject.Find("PointShotLine2").GetComponent<Transform>();
		psl3 = GameObject.Find("PointShotLine3").GetComponent<Transform>();
		psl4 = GameObject.Find("PointShotLine4").GetComponent<Transform>();
		psl5 = GameObject.Find("PointShotLine5").GetComponent<Transform>();
		psl6 = GameObject.Find("PointShotLine6").GetComponent<Transform>();
		psl7 = GameObject.Find("PointShotLine7").GetComponent<Transform>();
		psl8 = GameObject.Find("PointShotLine8").GetComponent<Transform>();
		psl9 = GameObject.Find("PointShotLine9").GetComponent<Transform>();
		psl10 = GameObject.Find("PointShotLine10").GetComponent<Transform>();
		psl11 = GameObject.Find("PointShotLine11").GetComponent<Transform>();
		psl12 = GameObject.Find("PointShotLine12").GetComponent<Transform>();
		psl13 = GameObject.Find("PointShotLine13").GetComponent<Transform>();
		psl14 = GameObject.Find("PointShotLine14").GetComponent<Transform>();
		psl15 = GameObject.Find("PointShotLine15").GetComponent<Transform>();
		psl16 = GameObject.Find("PointShotLine16").GetComponent<Transform>();
		psl17 = GameObject.Find("PointShotLine17").GetComponent<Transform>();
		psl18 = GameObject.Find("PointShotLine18").GetComponent<Transform>();
		psl19 = GameObject.Find("PointShotLine19").GetComponent<Transform>();
		psl20 = GameObject.Find("PointShotLine20").GetComponent<Transform>();
		cam = Camera.main;
		camYPos = cam.transform.position.y;
		// The balls are captured once here, so balls tagged "ball" later are never checked by
		// AllBallsVelocityIsZero.
		ballsGO = GameObject.FindGameObjectsWithTag("ball");
		ballsTotal = ballsGO.Length;
		balls = new Rigidbody[ballsTotal];
		for(int i = 0; i < ballsTotal; i++)
			balls[i] = ballsGO[i].rigidbody;
		// The aim marker starts 7 units ahead of the player along +z, at the player's height.
		aim3 = GameObject.Find("Aim").GetComponent<Transform>();
		Vector3 aimPos = aim3.position;
		aimPos.x = transform.position.x;
		aimPos.y = transform.position.y;
		aimPos.z = transform.position.z + 7;
		aim3.position = aimPos;
		arrow = GameObject.Find("arrow").GetComponent<Transform>();
		line = GameObject.Find("line").GetComponent<LineRenderer>();
	}
	
	public virtual void DrawPoints() {
		// Room for 100 vertices is reserved up front and trimmed at the end to the number actually
		// used.
		line.SetVertexCount(100);
		currentLineLen = 0;
		lineVertCnt = 1;
		line.SetPosition(0, transform.position);
		ray.origin = transform.position;
		startPos = transform.position;
		// The trace stays in the horizontal plane: y is cleared here, and again on each reflected
		// direction below.
		dir.y = 0;
		ray.direction = dir;
		Ray lastRay = new Ray();
		while(true) {
			if(Physics.Raycast(ray, out hit, 100)) {
				ray.origin = hit.point;
				// The next direction is the incoming segment (hit point minus previous start)
				// mirrored about the surface normal.
				ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
				Vector3 rayDir = ray.direction;
				rayDir.y = 0;
				ray.direction = rayDir;
				// A bounce is kept only while the running length stays within lineLen.
				if(currentLineLen + Vector3.Distance(hit.point, startPos) <= lineLen) {
					currentLineLen += Vector3.Distance(hit.point, startPos);
					lastRay = ray;
					line.SetPosition(lineVertCnt, hit.point);	
					lineVertCnt++;
					startPos = hit.point;
				} else {
					currentLineLen += Vector3.Distance(hit.point, startPos);
					// If even the first segment is longer than lineLen, the line becomes one
					// straight 20-unit segment along dir.
					if(lineVertCnt < 2) {
						ray.origin = transform.position;
						ray.direction = dir;
						line.SetPosition(lineVertCnt, ray.GetPoint(lineLen));
						lineVertCnt++;
						break;
					} else {
						// This clips the last segment so the total is exactly lineLen: with 15
						// used and an 8-unit segment, currentLineLen becomes 23, and the endpoint
						// lies 8 - 3 = 5 units along lastRay, which starts at the previous hit and
						// points toward this one.
						line.SetPosition(lineVertCnt, lastRay.GetPoint(Vector3.Distance(hit.point, startPos) - (currentLineLen - lineLen)));
						lineVertCnt++;
						break;
					}
				}
			} else {
				// With nothing hit within 100 units, the line ends 100 units along the current
				// ray.
				line.SetPosition(lineVertCnt, ray.GetPoint(100));
				lineVertCnt++;
				break;
			}
			// Stopping above 95 keeps every SetPosition index under the 100 vertices reserved.
			if(lineVertCnt > 95) {
				break;
			}
		}
		line.SetVertexCount(lineVertCnt);
	}
	
	// Update is called once per frame
	public virtual void Update () {
		// A/D turn the aim at 60 degrees per second for coarse aiming; S/W turn it at 5 degrees
		// per second for fine adjustment.
		if (Input.GetKey("d"))
		{
			aim3.RotateAround(transform.position, Vector3.up, 60 * Time.deltaTime);
			arrow.RotateAround(transform.position, Vector3.up, 60 * Time.deltaTime);
		}
		if (Input.GetKey("a"))
		{
			aim3.RotateAround(transform.position, Vector3.up, -60 * Time.deltaTime);
			arrow.RotateAround(transform.position, Vector3.up, -60 * Time.deltaTime);
		}
		if (Input.GetKey("s"))
		{
			aim3.RotateAround(transform.position, Vector3.up, 5 * Time.deltaTime);
			arrow.RotateAround(transform.position, Vector3.up, 5 * Time.deltaTime);
		}
		if (Input.GetKey("w"))
		{
			aim3.RotateAround(transform.position, Vector3.up, -5 * Time.deltaTime);
			arrow.RotateAround(transform.position, Vector3.up, -5 * Time.deltaTime);
		}
		// While the player and all balls are at rest and Space isn't held, residual velocity is
		// cleared and the aiming line is redrawn every frame from the current aim position.
		if(rigidbody.velocity.magnitude < 0.1f && !Input.GetKey(KeyCode.Space) && AllBallsVelocityIsZero()) {
			rigidbody.velocity = Vector3.zero;
			aim = aim3.position;
			dir = aim - transform.position;
			dir.y = 0;
			dir.Normalize();
			DrawPoints();
		}
		// Checking psl1 alone stands in for all twenty markers, since they are always switched
		// together.
		if(rigidbody.velocity.magnitude < 0.1f && !psl1.renderer.enabled && !Input.GetKey(KeyCode.Space) && AllBallsVelocityIsZero()) {
			psl1.renderer.enabled = true;
			psl2.renderer.enabled = true;
			psl3.renderer.enabled = true;
			psl4.renderer.enabled = true;
			psl5.renderer.enabled = true;
			psl6.renderer.enabled = true;
			psl7.renderer.enabled = true;
			psl8.renderer.enabled = true;
			psl9.renderer.enabled = true;
			psl10.renderer.enabled = true;
			psl11.renderer.enabled = true;
			psl12.renderer.enabled = true;
			psl13.renderer.enabled = true;
			psl14.renderer.enabled = true;
			psl15.renderer.enabled = true;
			psl16.renderer.enabled = true;
			psl17.renderer.enabled = true;
			psl18.renderer.enabled = true;
			psl19.renderer.enabled = true;
			psl20.renderer.enabled = true;
		}
		if(ballsIn == ballsTotal)
			Application.LoadLevel(Application.loadedLevel);
		// Charging starts only at rest; aim1 fixes the direction at key-down, so turning the aim
		// while charging doesn't change the shot.
		if(Input.GetKeyDown(KeyCode.Space)) {
			if(rigidbody.velocity.magnitude < 0.1f && AllBallsVelocityIsZero()) {
				shootPower = 0;
				aim1 = aim3.position;
				InvokeRepeating("ShootPowerIncrease", 0.0F, 0.03F);
			}
		}
		// At 0.1 every 0.03 s, power passes 20 after about 6 seconds and fires automatically;
		// resetting shootPower to 0 keeps this branch from firing again on the next frame.
		if(Input.GetKeyUp(KeyCode.Space) || shootPower > 20) {
			if(rigidbody.velocity.magnitude < 0.1f && AllBallsVelocityIsZero()) {
				dir = aim1 - transform.position;
				dir.y = 0;
				dir.Normalize();
				rigidbody.velocity = dir * shootPower;
				shootPower = 0;
				CancelInvoke("ShootPowerIncrease");
				psl1.renderer.enabled = false;
				psl2.renderer.enabled = false;
				psl3.renderer.enabled = false;
				psl4.renderer.enabled = false;
				psl5.renderer.enabled = false;
				psl6.renderer.enabled = false;
				psl7.renderer.enabled = false;
				psl8.renderer.enabled = false;
				psl9.renderer.enabled = false;
				psl10.renderer.enabled = false;
				psl11.renderer.enabled = false;
				psl12.renderer.enabled = false;
				psl13.renderer.enabled = false;
				psl14.renderer.enabled = false;
				psl15.renderer.enabled = false;
				psl16.renderer.enabled = false;
				psl17.renderer.enabled = false;
				psl18.renderer.enabled = false;
				psl19.renderer.enabled = false;
				psl20.renderer.enabled = false;
			}
		}
	}
	public virtual void ShootPowerIncrease() {
		shootPower += 0.1f;
	}
	public virtual void OnGUI() {
		GUI.Label(new Rect(10, 10, 100, 100), shootPower.ToString());
		GUI.Label(new Rect(10, 50, 100, 100), currentLineLen.ToString());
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
}
