/*
 * Lets the player aim and shoot this object's rigidbody across a flat plane toward a rotating aim
 * marker, while a chain of twenty marker objects previews the path with bounces off colliders.
 * Start caches the scene objects by name and every object tagged "ball". Each frame, Update turns
 * the marker and arrow around this object and, while everything is at rest, redraws the preview
 * through DrawPoints. Holding Space charges power with InvokeRepeating, and releasing it launches
 * the shot. AllBallsVelocityIsZero gates aiming and shooting so nothing fires while tagged balls
 * still roll, and the level reloads once the public ballsIn count equals the number of tagged
 * balls.
 */
using System;
using UnityEngine;

[Serializable]
public class Control1 : MonoBehaviour
{
	/// <summary>
	/// psl1 to psl20 are the preview markers in path order, bound in Start to "PointShotLine1"
	/// through "PointShotLine20" and moved only by DrawPoints.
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
	
	/// <summary>
	/// Spacing between consecutive markers, and also the raycast length of each segment. At 0.5
	/// with no hits, the twenty markers cover 19 steps, or 9.5 units.
	/// </summary>
	public float step;
	
	/// <summary>
	/// Horizontal travel direction. Update sets it from the aim marker, DrawPoints carries it from
	/// segment to segment, and the shot uses it as the launch direction.
	/// </summary>
	private Vector3 dir;
	
	/// <summary>
	/// hit and ray are reused by every segment of DrawPoints instead of being made fresh each time.
	/// </summary>
	private RaycastHit hit;
	
	private Ray ray;
	
	/// <summary>
	/// Position of the previous marker, used to form the incoming vector when a segment bounces.
	/// </summary>
	private Vector3 startPos;
	
	private Vector3 aim;
	
	/// <summary>
	/// Aim marker position captured when Space is pressed, so the shot follows the aim at press
	/// time even if a/d/s/w keep turning the marker during the charge.
	/// </summary>
	private Vector3 aim1;
	
	private Camera cam;
	
	/// <summary>
	/// Charge built by ShootPowerIncrease; reset to 0 on press and on release.
	/// </summary>
	private float shootPower;
	
	private float camYPos;
	
	private bool canShot;
	
	/// <summary>
	/// Tag count taken once in Start, so objects tagged "ball" afterwards are not tracked.
	/// </summary>
	private int ballsTotal;
	
	private GameObject[] ballsGO;
	
	/// <summary>
	/// Parallel to ballsGO, index for index.
	/// </summary>
	private Rigidbody[] balls;
	
	public int ballsIn;
	
	private int f;
	
	/// <summary>
	/// The "Aim" marker, which Update rotates around this object at a fixed radius.
	/// </summary>
	private Transform aim3;
	
	private Transform arrow;
	
	/// <summary>
	/// Public step can be overridden by serialized Inspector values after this default is set.
	/// </summary>
	public Control1()
	{
		step = 0.5f;
		canShot = true;
	}
	
	public virtual void Start()
	{
		// Each named object must exist in the scene, because GameObject.Find returns null when
		// nothing matches and the following GetComponent call would then throw.
		psl1 = (Transform)GameObject.Find("PointShotLine1").GetComponent(typeof(Transform));
		psl2 = (Transform)GameObject.Find("PointShotLine2").GetComponent(typeof(Transform));
		psl3 = (Transform)GameObject.Find("PointShotLine3").GetComponent(typeof(Transform));
		psl4 = (Transform)GameObject.Find("PointShotLine4").GetComponent(typeof(Transform));
		psl5 = (Transform)GameObject.Find("PointShotLine5").GetComponent(typeof(Transform));
		psl6 = (Transform)GameObject.Find("PointShotLine6").GetComponent(typeof(Transform));
		psl7 = (Transform)GameObject.Find("PointShotLine7").GetComponent(typeof(Transform));
		psl8 = (Transform)GameObject.Find("PointShotLine8").GetComponent(typeof(Transform));
		psl9 = (Transform)GameObject.Find("PointShotLine9").GetComponent(typeof(Transform));
		psl10 = (Transform)GameObject.Find("PointShotLine10").GetComponent(typeof(Transform));
		psl11 = (Transform)GameObject.Find("PointShotLine11").GetComponent(typeof(Transform));
		psl12 = (Transform)GameObject.Find("PointShotLine12").GetComponent(typeof(Transform));
		psl13 = (Transform)GameObject.Find("PointShotLine13").GetComponent(typeof(Transform));
		psl14 = (Transform)GameObject.Find("PointShotLine14").GetComponent(typeof(Transform));
		psl15 = (Transform)GameObject.Find("PointShotLine15").GetComponent(typeof(Transform));
		psl16 = (Transform)GameObject.Find("PointShotLine16").GetComponent(typeof(Transform));
		psl17 = (Transform)GameObject.Find("PointShotLine17").GetComponent(typeof(Transform));
		psl18 = (Transform)GameObject.Find("PointShotLine18").GetComponent(typeof(Transform));
		psl19 = (Transform)GameObject.Find("PointShotLine19").GetComponent(typeof(Transform));
		psl20 = (Transform)GameObject.Find("PointShotLine20").GetComponent(typeof(Transform));
		cam = Camera.main;
		camYPos = cam.transform.position.y;
		// Every tagged object needs a Rigidbody, since AllBallsVelocityIsZero reads
		// balls[i].velocity without a null check.
		ballsGO = GameObject.FindGameObjectsWithTag("ball");
		ballsTotal = ballsGO.Length;
		balls = new Rigidbody[ballsTotal];
		for (int i = 0; i < ballsTotal; i++)
		{
			balls[i] = ballsGO[i].rigidbody;
		}
		aim3 = (Transform)GameObject.Find("Aim").GetComponent(typeof(Transform));
		// Vector3 is a struct, so each axis is copied, edited and written back. The net effect is
		// to place the marker at this object's x and y, 7 units along +z.
		Vector3 position = aim3.position;
		position.x = transform.position.x;
		aim3.position = position;
		position = aim3.position;
		position.y = transform.position.y;
		aim3.position = position;
		position = aim3.position;
		position.z = transform.position.z + 7f;
		aim3.position = position;
		arrow = (Transform)GameObject.Find("arrow").GetComponent(typeof(Transform));
	}
	
	/// <summary>
	/// Builds the preview segment by segment. psl1 sits on this object, and each next marker lies
	/// step units along the current ray. If a raycast of length step hits a collider, the ray
	/// restarts at the hit point, its direction is reflected about the surface normal and flattened
	/// to y = 0, and the next marker lands step beyond the hit point. The direction of each segment
	/// passes to the next through dir, so a caller must set dir first, as Update does.
	/// </summary>
	public virtual void DrawPoints()
	{
		psl1.position = transform.position;
		startPos = psl1.position;
		ray.origin = psl1.position;
		// Zeroing y keeps every segment horizontal, so the markers stay at the object's height.
		dir.y = 0f;
		ray.direction = dir;
		// Casting only as far as step means only colliders inside this segment can bend the path.
		if (!Physics.Raycast(ray, out hit, step))
		{
			psl2.position = ray.GetPoint(step);
		}
		else
		{
			ray.origin = hit.point;
			// The incoming vector runs from the previous marker to the hit point. Moving along +x
			// from x = 0.7 into a wall at x = 1 with normal (-1,0,0), it is (0.3,0,0) and reflects
			// to (-1,0,0) after normalizing, so the next marker lands at x = 0.5.
			ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
			Vector3 direction = ray.direction;
			direction.y = 0f;
			ray.direction = direction;
			// The bounced part of the segment is not raycast again, so at most one reflection
			// happens per segment.
			psl2.position = ray.GetPoint(step);
		}
		// The marker just placed becomes the origin of the next segment, and dir takes the
		// possibly reflected direction so a bounce carries forward.
		startPos = psl2.position;
		dir = ray.direction;
		ray.origin = psl2.position;
		dir.y = 0f;
		ray.direction = dir;
		if (!Physics.Raycast(ray, out hit, step))
		{
			psl3.position = ray.GetPoint(step);
		}
		else
		{
			ray.origin = hit.point;
			ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
			Vector3 direction = ray.direction;
			direction.y = 0f;
			ray.direction = direction;
			psl3.position = ray.GetPoint(step);
		}
		startPos = psl3.position;
		dir = ray.direction;
		ray.origin = psl3.position;
		dir.y = 0f;
		ray.direction = dir;
		if (!Physics.Raycast(ray, out hit, step))
		{
			psl4.position = ray.GetPoint(step);
		}
		else
		{
			ray.origin = hit.point;
			ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
			Vector3 direction = ray.direction;
			direction.y = 0f;
			ray.direction = direction;
			psl4.position = ray.GetPoint(step);
		}
		startPos = psl4.position;
		dir = ray.direction;
		ray.origin = psl4.position;
		dir.y = 0f;
		ray.direction = dir;
		if (!Physics.Raycast(ray, out hit, step))
		{
			psl5.position = ray.GetPoint(step);
		}
		else
		{
			ray.origin = hit.point;
			ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
			Vector3 direction = ray.direction;
			direction.y = 0f;
			ray.direction = direction;
			psl5.position = ray.GetPoint(step);
		}
		startPos = psl5.position;
		dir = ray.direction;
		ray.origin = psl5.position;
		dir.y = 0f;
		ray.direction = dir;
		if (!Physics.Raycast(ray, out hit, step))
		{
			psl6.position = ray.GetPoint(step);
		}
		else
		{
			ray.origin = hit.point;
			ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
			Vector3 direction = ray.direction;
			direction.y = 0f;
			ray.direction = direction;
			psl6.position = ray.GetPoint(step);
		}
		startPos = psl6.position;
		dir = ray.direction;
		ray.origin = psl6.position;
		dir.y = 0f;
		ray.direction = dir;
		if (!Physics.Raycast(ray, out hit, step))
		{
			psl7.position = ray.GetPoint(step);
		}
		else
		{
			ray.origin = hit.point;
			ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
			Vector3 direction = ray.direction;
			direction.y = 0f;
			ray.direction = direction;
			psl7.position = ray.GetPoint(step);
		}
		startPos = psl7.position;
		dir = ray.direction;
		ray.origin = psl7.position;
		dir.y = 0f;
		ray.direction = dir;
		if (!Physics.Raycast(ray, out hit, step))
		{
			psl8.position = ray.GetPoint(step);
		}
		else
		{
			ray.origin = hit.point;
			ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
			Vector3 direction = ray.direction;
			direction.y = 0f;
			ray.direction = direction;
			psl8.position = ray.GetPoint(step);
		}
		startPos = psl8.position;
		dir = ray.direction;
		ray.origin = psl8.position;
		dir.y = 0f;
		ray.direction = dir;
		if (!Physics.Raycast(ray, out hit, step))
		{
			psl9.position = ray.GetPoint(step);
		}
		else
		{
			ray.origin = hit.point;
			ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
			Vector3 direction = ray.direction;
			direction.y = 0f;
			ray.direction = direction;
			psl9.position = ray.GetPoint(step);
		}
		startPos = psl9.position;
		dir = ray.direction;
		ray.origin = psl9.position;
		dir.y = 0f;
		ray.direction = dir;
		if (!Physics.Raycast(ray, out hit, step))
		{
			psl10.position = ray.GetPoint(step);
		}
		else
		{
			ray.origin = hit.point;
			ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
			Vector3 direction = ray.direction;
			direction.y = 0f;
			ray.direction = direction;
			psl10.position = ray.GetPoint(step);
		}
		startPos = psl10.position;
		dir = ray.direction;
		ray.origin = psl10.position;
		dir.y = 0f;
		ray.direction = dir;
		if (!Physics.Raycast(ray, out hit, step))
		{
			psl11.position = ray.GetPoint(step);
		}
		else
		{
			ray.origin = hit.point;
			ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
			Vector3 direction = ray.direction;
			direction.y = 0f;
			ray.direction = direction;
			psl11.position = ray.GetPoint(step);
		}
		startPos = psl11.position;
		dir = ray.direction;
		ray.origin = psl11.position;
		dir.y = 0f;
		ray.direction = dir;
		if (!Physics.Raycast(ray, out hit, step))
		{
			psl12.position = ray.GetPoint(step);
		}
		else
		{
			ray.origin = hit.point;
			ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
			Vector3 direction = ray.direction;
			direction.y = 0f;
			ray.direction = direction;
			psl12.position = ray.GetPoint(step);
		}
		startPos = psl12.position;
		dir = ray.direction;
		ray.origin = psl12.position;
		dir.y = 0f;
		ray.direction = dir;
		if (!Physics.Raycast(ray, out hit, step))
		{
			psl13.position = ray.GetPoint(step);
		}
		else
		{
			ray.origin = hit.point;
			ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
			Vector3 direction = ray.direction;
			direction.y = 0f;
			ray.direction = direction;
			psl13.position = ray.GetPoint(step);
		}
		startPos = psl13.position;
		dir = ray.direction;
		ray.origin = psl13.position;
		dir.y = 0f;
		ray.direction = dir;
		if (!Physics.Raycast(ray, out hit, step))
		{
			psl14.position = ray.GetPoint(step);
		}
		else
		{
			ray.origin = hit.point;
			ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
			Vector3 direction = ray.direction;
			direction.y = 0f;
			ray.direction = direction;
			psl14.position = ray.GetPoint(step);
		}
		startPos = psl14.position;
		dir = ray.direction;
		ray.origin = psl14.position;
		dir.y = 0f;
		ray.direction = dir;
		if (!Physics.Raycast(ray, out hit, step))
		{
			psl15.position = ray.GetPoint(step);
		}
		else
		{
			ray.origin = hit.point;
			ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
			Vector3 direction = ray.direction;
			direction.y = 0f;
			ray.direction = direction;
			psl15.position = ray.GetPoint(step);
		}
		startPos = psl15.position;
		dir = ray.direction;
		ray.origin = psl15.position;
		dir.y = 0f;
		ray.direction = dir;
		if (!Physics.Raycast(ray, out hit, step))
		{
			psl16.position = ray.GetPoint(step);
		}
		else
		{
			ray.origin = hit.point;
			ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
			Vector3 direction = ray.direction;
			direction.y = 0f;
			ray.direction = direction;
			psl16.position = ray.GetPoint(step);
		}
		startPos = psl16.position;
		dir = ray.direction;
		ray.origin = psl16.position;
		dir.y = 0f;
		ray.direction = dir;
		if (!Physics.Raycast(ray, out hit, step))
		{
			psl17.position = ray.GetPoint(step);
		}
		else
		{
			ray.origin = hit.point;
			ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
			Vector3 direction = ray.direction;
			direction.y = 0f;
			ray.direction = direction;
			psl17.position = ray.GetPoint(step);
		}
		startPos = psl17.position;
		dir = ray.direction;
		ray.origin = psl17.position;
		dir.y = 0f;
		ray.direction = dir;
		if (!Physics.Raycast(ray, out hit, step))
		{
			psl18.position = ray.GetPoint(step);
		}
		else
		{
			ray.origin = hit.point;
			ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
			Vector3 direction = ray.direction;
			direction.y = 0f;
			ray.direction = direction;
			psl18.position = ray.GetPoint(step);
		}
		startPos = psl18.position;
		dir = ray.direction;
		ray.origin = psl18.position;
		dir.y = 0f;
		ray.direction = dir;
		if (!Physics.Raycast(ray, out hit, step))
		{
			psl19.position = ray.GetPoint(step);
		}
		else
		{
			ray.origin = hit.point;
			ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
			Vector3 direction = ray.direction;
			direction.y = 0f;
			ray.direction = direction;
			psl19.position = ray.GetPoint(step);
		}
		startPos = psl19.position;
		dir = ray.direction;
		ray.origin = psl19.position;
		dir.y = 0f;
		ray.direction = dir;
		if (!Physics.Raycast(ray, out hit, step))
		{
			psl20.position = ray.GetPoint(step);
		}
		else
		{
			ray.origin = hit.point;
			ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
			Vector3 direction = ray.direction;
			direction.y = 0f;
			ray.direction = direction;
			psl20.position = ray.GetPoint(step);
		}
		// This leaves startPos and dir at the end of the path. Update overwrites dir before the
		// next call.
		startPos = psl20.position;
		dir = ray.direction;
	}
	
	/// <summary>
	/// Handles turning the aim, redrawing the preview while at rest, reloading the level and the
	/// charge-and-release shot. Every aim or shoot branch requires this rigidbody to move slower
	/// than 0.1 and all tagged balls to be at rest.
	/// </summary>
	public virtual void Update()
	{
		if (Input.GetKey("d"))
		{
			// 60 degrees per second for a coarse turn; s and w give 5 degrees per second for fine
			// aiming. Each key turns the arrow with the marker.
			aim3.RotateAround(transform.position, Vector3.up, 60f * Time.deltaTime);
			arrow.RotateAround(transform.position, Vector3.up, 60f * Time.deltaTime);
		}
		if (Input.GetKey("a"))
		{
			aim3.RotateAround(transform.position, Vector3.up, -60f * Time.deltaTime);
			arrow.RotateAround(transform.position, Vector3.up, -60f * Time.deltaTime);
		}
		if (Input.GetKey("s"))
		{
			aim3.RotateAround(transform.position, Vector3.up, 5f * Time.deltaTime);
			arrow.RotateAround(transform.position, Vector3.up, 5f * Time.deltaTime);
		}
		if (Input.GetKey("w"))
		{
			aim3.RotateAround(transform.position, Vector3.up, -5f * Time.deltaTime);
			arrow.RotateAround(transform.position, Vector3.up, -5f * Time.deltaTime);
		}
		// While at rest and Space is not held, any leftover drift is zeroed and the preview is
		// rebuilt from the marker. Holding Space skips this, so the preview freezes during a
		// charge.
		if (!(rigidbody.velocity.magnitude >= 0.1f) && !Input.GetKey(KeyCode.Space) && AllBallsVelocityIsZero())
		{
			rigidbody.velocity = Vector3.zero;
			aim = aim3.position;
			dir = aim - transform.position;
			dir.y = 0f;
			dir.Normalize();
			DrawPoints();
		}
		// Markers are shown again only if they are hidden, which is after a shot once everything
		// has stopped.
		if (!(rigidbody.velocity.magnitude >= 0.1f) && !psl1.renderer.enabled && !Input.GetKey(KeyCode.Space) && AllBallsVelocityIsZero())
		{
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
		// With no tagged balls, both counts are 0 and this matches while ballsIn stays 0.
		if (ballsIn == ballsTotal)
		{
			Application.LoadLevel(Application.loadedLevel);
		}
		// GetKeyDown is true only on the frame Space goes down. The repeating call starts at once
		// and then runs every 0.03 s, adding about 3.3 power per second, so passing 20 takes
		// roughly 200 calls, about 6 seconds.
		if (Input.GetKeyDown(KeyCode.Space) && !(rigidbody.velocity.magnitude >= 0.1f) && AllBallsVelocityIsZero())
		{
			shootPower = 0f;
			aim1 = aim3.position;
			InvokeRepeating("ShootPowerIncrease", 0f, 0.03f);
		}
		// Fires on release or once power passes 20, with or without the key still held. Speed in
		// units per second equals the power, so releasing at 5.0 launches at 5 units/s along the
		// flattened direction to aim1. After launch the rigidbody is moving, which blocks both
		// branches until it slows below 0.1.
		if ((Input.GetKeyUp(KeyCode.Space) || shootPower > 20f) && !(rigidbody.velocity.magnitude >= 0.1f) && AllBallsVelocityIsZero())
		{
			dir = aim1 - transform.position;
			dir.y = 0f;
			dir.Normalize();
			rigidbody.velocity = dir * shootPower;
			shootPower = 0f;
			// Stops the charge timer so power does not keep growing after the shot.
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
	
	/// <summary>
	/// Called by name from InvokeRepeating and CancelInvoke, so renaming it breaks those string
	/// references.
	/// </summary>
	public virtual void ShootPowerIncrease()
	{
		shootPower += 0.1f;
	}
	
	/// <summary>
	/// Draws the current power at the top left, with f on a second label 40 pixels lower.
	/// </summary>
	public virtual void OnGUI()
	{
		GUI.Label(new Rect(10f, 10f, 100f, 100f), shootPower.ToString());
		GUI.Label(new Rect(10f, 50f, 100f, 100f), f.ToString());
	}
	
	/// <summary>
	/// Returns false at the first ball moving faster than 0.1 that is not kinematic, so kinematic
	/// balls never block a shot. An empty list returns true. Because the check is &lt;= 0.1 here
	/// and Update tests &gt;= 0.1, a speed of exactly 0.1 counts as rest for the balls but as
	/// moving for this object.
	/// </summary>
	public virtual bool AllBallsVelocityIsZero()
	{
		for (int i = 0; i < ballsTotal; i++)
		{
			if (!(balls[i].velocity.magnitude <= 0.1f) && !balls[i].isKinematic)
			{
				return false;
			}
		}
		return true;
	}
}
