/*
 * Drives the player ball of a top-down table game: the player aims by rotating a marker around the
 * ball, charges power while Space is held and releases to shoot. When the ball and every tagged
 * ball have come to rest, it redraws a reflected aim line and settles the last shot, costing a
 * life if no new ball was pocketed and loading the next level once all are in. Lives change here
 * through misses, falls and mines, and a fading counter and a +/- popup show each change. Delayed
 * Invoke calls, sharing the fade-quad target alpha, handle pause, hold-to-restart and
 * hold-to-quit. Start must run before Update because it caches every scene object the other
 * methods use, found by name or tag.
 */
using System;
using UnityEngine;

[Serializable]
public class Control6 : MonoBehaviour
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
    private GameObject[] ballsGO;
    private Rigidbody[] balls;
    /// <summary>
    /// Number of pocketed balls; Update compares it with ballsInLate, the count at the last settled
    /// shot, to decide whether the shot scored.
    /// </summary>
    public int ballsIn;
    public int ballsInLate;
    private int f;
    private Transform aim3;
    private LineRenderer line;
    /// <summary>
    /// Largest total length, in world units, of the predicted path that DrawPoints draws.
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
    public int lives = 6;
    /// <summary>
    /// Lives at the last settled shot; lives minus this value is the change shown in the lt2 popup.
    /// </summary>
    private int livesLate;
    private bool isShot;
    private bool charging;
    private Vector3 respawn;
    private TextMesh lt1;
    private TextMesh lt2;
    /// <summary>
    /// Alpha values of the lives text and the change popup; the fade methods lower them by 0.01 on
    /// each 0.1 s tick.
    /// </summary>
    private float ta = 1f;
    private float ta2 = 1f;
    private AudioSource colWithWallSnd;
    private Transform nearPlane;
    private Light lt;
    public float newLtInt;
    public float startLtInt;
    /// <summary>
    /// When true, Update leaves newLtInt unchanged above nearPlaneDecLt and moves the light toward
    /// it at rate 3 instead of 0.7.
    /// </summary>
    public bool inTrig;
    private Transform nearPlaneDecLt;
    /// <summary>
    /// Chooses where a fallen ball reappears: on an object tagged "plita" if one exists, otherwise
    /// at the last rest position.
    /// </summary>
    public bool plitiInScene;
    private Renderer hideQuad;
    private float hideQuadStartA = 1f;
    /// <summary>
    /// Target alpha for the black full-screen quad; setting it to 1 fades the screen out before a
    /// reload, next level or quit.
    /// </summary>
    private float hideQuadNewA;
    public bool pause;
    /// <summary>
    /// Set once quitting is scheduled, so Escape can no longer toggle pause.
    /// </summary>
    private bool quiting;
    public Texture pauseTex;
    public Transform mineExp;
    private AudioSource mineSnd;
    public float SFXVol = 1f;


    public virtual void Start()
    {
        cam = Camera.main;
        camYPos = cam.transform.position.y;
        ballsGO = GameObject.FindGameObjectsWithTag("ball");
        ballsTotal = ballsGO.Length;
        balls = new Rigidbody[ballsTotal];
        // Rigidbodies are cached once, so ballsTotal and this array keep the balls present at
        // start.
        for (int i = 0; i < ballsTotal; i++)
            balls[i] = ballsGO[i].rigidbody;
        aim3 = (Transform) GameObject.Find("Aim").GetComponent(typeof (Transform));
        aim3.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + 7);
        line = (LineRenderer) GameObject.Find("line").GetComponent(typeof (LineRenderer));
        // The line fades from opaque blue at the ball to transparent at its end; lineCol3 makes
        // the whole line invisible while the ball moves.
        lineCol1 = new Color(0f, 0f, 255f, 255f);
        lineCol2 = new Color(0f, 0f, 255f, 0f);
        lineCol3 = new Color(0f, 0f, 0f, 0f);
        spr1 =
              (Renderer)
              GameObject.Find("Plane_000").GetComponent(typeof (Renderer));
        spr2 =
             (Renderer)
             GameObject.Find("Plane_001").GetComponent(typeof (Renderer));
        spr1.transform.position = new Vector3(cam.transform.position.x + 5, cam.transform.position.y - 25, cam.transform.position.z - 3);
        spr2.transform.position = spr1.transform.position;
        // The second power-bar plane sits 0.01 below the first, so the two planes are not at the
        // same height.
        spr2.transform.position = new Vector3(spr2.transform.position.x, spr2.transform.position.y - 0.01f, spr2.transform.position.z);
        respawn = transform.position;
        Application.targetFrameRate = 60;
        lt1 = (TextMesh)GameObject.Find("livesText1").GetComponent(typeof(TextMesh));
        lt2 = (TextMesh)GameObject.Find("livesText2").GetComponent(typeof(TextMesh));
        // Both texts start fully transparent; HideTextLives then fades lt1 from ta = 1.
        lt1.color = new Color(0, 255, 255, 0);
        lt2.color = new Color(0, 255, 255, 0);
        livesLate = lives;
        ta = 1;
        lt1.text = lives.ToString();
        lt1.transform.position = new Vector3(transform.position.x - 1.407906f, transform.position.y, transform.position.z + 0.4288788f);
        InvokeRepeating("HideTextLives", 0, 0.1f);
        colWithWallSnd = (AudioSource)transform.Find("CollideWithWallSnd").GetComponent(typeof(AudioSource));
        nearPlane = (Transform)GameObject.Find("NearPlane").GetComponent(typeof(Transform));
        lt = light;
        newLtInt = lt.intensity;
        startLtInt = lt.intensity;
        nearPlaneDecLt = (Transform)GameObject.Find("NearPlaneDecLt").GetComponent(typeof(Transform));
        // The light starts dark, and Update lerps it toward startLtInt, so it fades in.
        lt.intensity = 0;
        hideQuad = (Renderer)GameObject.Find("HideQuad").GetComponent(typeof(Renderer));
        // sharedMaterial changes the material asset, so every renderer using it fades along with
        // the quad.
        hideQuad.sharedMaterial.color = new Color(0, 0, 0, hideQuadStartA);
        mineSnd = (AudioSource)GameObject.Find("MineSnd").GetComponent(typeof(AudioSource));
        // Saved so unpausing can put the camera back after the pause view moves it.
        camStartPos = cam.transform.position;
        Screen.showCursor = false;
        // SFX volume comes from saved preferences; when "SFXV" was never saved it stays at 1.
        if (PlayerPrefs.HasKey("SFXV"))
            SFXVol = PlayerPrefs.GetFloat("SFXV");
    }

    /// <summary>
    /// Predicts the shot path from dir, which Update sets, by chaining raycasts and reflecting at
    /// each hit. The vertex buffer is sized to 100 and trimmed to the points used at the end.
    /// </summary>
    public virtual void DrawPoints()
    {
        line.SetVertexCount(100);
        currentLineLen = 0;
        lineVertCnt = 1;
        line.SetPosition(0, transform.position);
        ray.origin = transform.position;
        startPos = transform.position;
        dir.y = 0;
        ray.direction = dir;
        Ray prevRay = new Ray();
        for (;;)
        {
            if (Physics.Raycast(ray, out hit, 100))
            {
                ray.origin = hit.point;
                // The next direction is the incoming segment mirrored about the surface normal,
                // then flattened to the table plane.
                ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
                Vector3 flatDir = ray.direction;
                flatDir.y = 0;
                ray.direction = flatDir;
                if (currentLineLen + Vector3.Distance(hit.point, startPos) <= lineLen)
                {
                    currentLineLen += Vector3.Distance(hit.point, startPos);
                    prevRay = ray;
                    line.SetPosition(lineVertCnt, hit.point);
                    lineVertCnt++;
                    startPos = hit.point;
                    // The path stops at a pocket or at a surface tagged StopRay.
                    if (((hit.transform.tag == "lunka") || (hit.transform.tag == "StopRay")))
                        break;
                }
                else
                {
                    currentLineLen += Vector3.Distance(hit.point, startPos);
                    // If even the first hit lies beyond lineLen, draw one straight segment of
                    // length lineLen along the aim.
                    if (lineVertCnt < 2)
                    {
                        ray.origin = transform.position;
                        ray.direction = dir;
                        line.SetPosition(lineVertCnt, ray.GetPoint(lineLen));
                        lineVertCnt++;
                        break;
                    }
                    // prevRay starts at the last accepted hit, so this point cuts off the
                    // overshoot on the last segment.
                    line.SetPosition(lineVertCnt, prevRay.GetPoint(Vector3.Distance(hit.point, startPos) - (currentLineLen - lineLen)));
                    lineVertCnt++;
                    break;
                }
            }
            else
            {
                // No surface within 100 units: draw to 100 units along the current ray and stop.
                line.SetPosition(lineVertCnt, ray.GetPoint(100));
                lineVertCnt++;
                break;
            }
            // Keeps the vertex index below the 100 vertices allocated above.
            if (lineVertCnt > 95)
                break;

        }
        line.SetVertexCount(lineVertCnt);
    }

    public virtual void Update()
    {
        // A short Escape press toggles pause; cancelling Rest2e stops that press from also
        // counting toward the hold-to-quit below.
        if (!quiting && Input.GetKeyUp(KeyCode.Escape))
        {
            CancelInvoke("Rest2e");
            if (!pause)
            {
                // With timeScale 0, physics and scaled-time Invoke timers stop while paused.
                Time.timeScale = 0;
                cam.transform.position = new Vector3(20, 1, -10);
                cam.transform.rotation = Quaternion.Euler(0, 0, 0);
                cam.fieldOfView = 60;
                pause = true;
            }
            else
            {
                pause = false;
                cam.transform.position = camStartPos;
                cam.transform.rotation = Quaternion.Euler(90, 270, 0);
                cam.fieldOfView = 40;
                Time.timeScale = 1;
            }
        }
        if (!pause)
        {
            // A and D turn the aim at 60 degrees per second around the ball; W and S turn it
            // finely at 5.
            if (Input.GetKey("d"))
                aim3.RotateAround(transform.position, Vector3.up, 60 * Time.deltaTime);
            if (Input.GetKey("a"))
                aim3.RotateAround(transform.position, Vector3.up, -60 * Time.deltaTime);
            if (Input.GetKey("s"))
                aim3.RotateAround(transform.position, Vector3.up, 5 * Time.deltaTime);
            if (Input.GetKey("w"))
                aim3.RotateAround(transform.position, Vector3.up, -5 * Time.deltaTime);
            // Runs only while the player ball and all balls are at rest and Space is not held. It
            // records the rest position for respawns and redraws the aim line.
            if ((((rigidbody.velocity.magnitude < 0.1f) && !Input.GetKey(KeyCode.Space)) && AllBallsVelocityIsZero()))
            {
                respawn = transform.position;
                rigidbody.velocity = Vector3.zero;
                aim = aim3.position;
                dir = aim - transform.position;
                dir.y = 0;
                dir.Normalize();
                DrawPoints();
                // isShot makes the outcome of a shot settle exactly once, on the first frame of
                // rest after it.
                if (isShot)
                {
                    isShot = false;
                    // A shot that pocketed no new ball costs one life.
                    if (ballsInLate == ballsIn)
                        lives--;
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
                    ta = 1;
                    lt1.renderer.enabled = true;
                    lt1.text = lives.ToString();
                    // Falls and mines take 2 lives, so lives can drop below zero; the display
                    // stops at 0.
                    if (lives < 0)
                        lt1.text = "0";
                    lt1.transform.position = new Vector3(transform.position.x - 1.407906f,
                                                transform.position.y,
                                                transform.position.z + 0.4288788f);
                    // Cancelling first keeps a single fade repeater running, restarted from ta =
                    // 1.
                    CancelInvoke("HideTextLives");
                    InvokeRepeating("HideTextLives", 0, 0.1f);
                    // Example: livesLate 6, a mine (-2) and a miss (-1) leave lives at 3, so the
                    // popup shows "-3" in red and drifts right.
                    if (lives < livesLate)
                    {
                        ta2 = 1;
                        lt2.renderer.enabled = true;
                        lt2.text = (lives - livesLate).ToString();
                        lt2.transform.position = new Vector3(transform.position.x - 1.407906f,
                                                        transform.position.y,
                                                        transform.position.z + 0.4288788f);
                        // Both popup fades use lt2 and ta2, so the other one is cancelled before
                        // starting this one.
                        CancelInvoke("HideTextLivesChangeMinus");
                        CancelInvoke("HideTextLivesChangePlus");
                        InvokeRepeating("HideTextLivesChangeMinus", 0, 0.1f);
                    }
                    if (lives > livesLate)
                    {
                        ta2 = 1;
                        lt2.renderer.enabled = true;
                        lt2.text = "+" + (lives - livesLate).ToString();
                        lt2.transform.position = new Vector3(transform.position.x - 1.407906f,
                                                        transform.position.y,
                                                        transform.position.z + 0.4288788f);
                        CancelInvoke("HideTextLivesChangePlus");
                        CancelInvoke("HideTextLivesChangeMinus");
                        InvokeRepeating("HideTextLivesChangePlus", 0, 0.1f);
                    }
                    ballsInLate = ballsIn;
                    livesLate = lives;
                }
            }
            // Shows the aim line again after the shot hid it.
            if ((((rigidbody.velocity.magnitude < 0.1f) && !Input.GetKey(KeyCode.Space)) && AllBallsVelocityIsZero()))
                line.SetColors(lineCol1, lineCol2);
            // Charging can only start at rest; it resets power and shrinks the power bar to its
            // starting height.
            if (Input.GetKeyDown(KeyCode.Space))
                if ((rigidbody.velocity.magnitude < 0.1f) && AllBallsVelocityIsZero())
                {
                    shootPower = 0;
                    aim1 = aim3.position;
                    charging = true;
                    spr1.enabled = true;
                    spr2.enabled = true;
                    Vector3 scale = spr1.transform.localScale;
                    scale.y = 0.03f;
                    spr1.transform.localScale = scale;
                    // Power grows 0.1 every 0.015 s, so it passes 30 after about 300 ticks (about
                    // 4.5 s) and fires even if Space is still held.
                    InvokeRepeating("ShootPowerIncrease", 0.015f, 0.015f);
                }
            if (Input.GetKeyUp(KeyCode.Space) || (shootPower > 30))
                if (charging && (rigidbody.velocity.magnitude < 0.1f) && AllBallsVelocityIsZero())
                {
                    // Shot volume scales with power: full power 30 gives SFXVol.
                    audio.volume = (shootPower / 30f) * SFXVol;
                    audio.Play();
                    // Uses aim1, taken when charging began, so turning the aim during the charge
                    // does not change the shot.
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
            // Falling below nearPlane costs 2 lives. The ball returns just above its last rest
            // position, or onto the plita object when one is present.
            if (transform.position.y < nearPlane.position.y)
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
            // Below nearPlaneDecLt the light heads to dark; otherwise it returns to its start
            // level unless inTrig is set.
            if (transform.position.y < nearPlaneDecLt.position.y)
                newLtInt = 0;
            else if (inTrig == false)
                newLtInt = startLtInt;
            if (inTrig == false)
                lt.intensity = Mathf.Lerp(lt.intensity, newLtInt, Time.deltaTime * 0.7f);
            else lt.intensity = Mathf.Lerp(lt.intensity, newLtInt, Time.deltaTime * 3);
            // The fade quad moves toward hideQuadNewA by a deltaTime fraction each frame.
            hideQuad.sharedMaterial.color = Color.Lerp(hideQuad.sharedMaterial.color, new Color(0, 0, 0, hideQuadNewA), Time.deltaTime);
            // Holding R for one second restarts the level; releasing it sooner cancels that.
            if (Input.GetKeyDown("r"))
                Invoke("Rest2", 1);
            if (Input.GetKeyUp("r"))
                CancelInvoke("Rest2");

            // Holding Escape for one second quits; releasing sooner cancels that and toggles pause
            // instead.
            if (Input.GetKeyDown(KeyCode.Escape))
                Invoke("Rest2e", 1);
            if (Input.GetKeyUp(KeyCode.Escape))
                CancelInvoke("Rest2e");
        }
    }

    /// <summary>
    /// Called by InvokeRepeating while charging. The bar grows 0.00316 per tick, from 0.03 to about
    /// 0.98 when power reaches 30.
    /// </summary>
    public virtual void ShootPowerIncrease()
    {
        shootPower += 0.1f;
        float newScaleY = spr1.transform.localScale.y + 0.00316f;
        Vector3 scale = spr1.transform.localScale;
        scale.y = newScaleY;
        spr1.transform.localScale = scale;
    }

    /// <summary>
    /// Each 0.1 s tick lowers ta by 0.01, so the counter disappears after about 91 ticks (about 9
    /// s) and the repeater stops itself.
    /// </summary>
    public virtual void HideTextLives()
    {
        lt1.color = new Color(0, 0.54f, 1, ta);
        ta -= 0.01f;
        if (ta < 0.1f)
        {
            lt1.color = new Color(0, 0.54f, 1, 0);
            lt1.renderer.enabled = false;
            CancelInvoke("HideTextLives");
        }
    }
    /// <summary>
    /// Red popup for lost lives; it fades like HideTextLives and drifts toward +x by 2 times that
    /// frame's deltaTime per tick.
    /// </summary>
    public virtual void HideTextLivesChangeMinus()
    {
        lt2.color = new Color(1, 0, 0, ta2);
        ta2 -= 0.01f;
        float newX = lt2.transform.position.x + Time.deltaTime * 2;
        Vector3 pos = lt2.transform.position;
        pos.x = newX;
        lt2.transform.position = pos;
        if (ta2 < 0.1f)
        {
            lt2.color = new Color(1, 0, 0, 0);
            lt2.renderer.enabled = false;
            CancelInvoke("HideTextLivesChangeMinus");
        }
    }
    /// <summary>
    /// Green popup for gained lives; it fades the same way but drifts toward -x.
    /// </summary>
    public virtual void HideTextLivesChangePlus()
    {
        lt2.color = new Color(0, 1, 0, ta2);
        ta2 -= 0.01f;
        float newX = lt2.transform.position.x - Time.deltaTime * 2;
        Vector3 pos = lt2.transform.position;
        pos.x = newX;
        lt2.transform.position = pos;
        if (ta2 < 0.1f)
        {
            lt2.color = new Color(0, 1, 0, 0);
            lt2.renderer.enabled = false;
            CancelInvoke("HideTextLivesChangePlus");
        }
    }

    public virtual void OnGUI()
    {
        // Draws the pause texture only while paused.
        if (pause)
            GUI.DrawTexture(new Rect(0, -80, 256, 256), pauseTex, ScaleMode.ScaleToFit, true, 0);
    }

    /// <summary>
    /// Kinematic balls are skipped, and 0.1 is the rest threshold; with no balls the result is
    /// true.
    /// </summary>
    public virtual bool AllBallsVelocityIsZero()
    {
        for (int i = 0; i < ballsTotal; i++)
            if ((balls[i].velocity.magnitude > 0.1f) && !balls[i].isKinematic)
                return false;
        return true;
    }

    public virtual void OnCollisionEnter(Collision col)
    {
        if (col.transform.name == "Mine")
        {
            // A mine collision spawns the explosion 1 unit above the mine, plays its sound there
            // and destroys the mine.
            Instantiate(mineExp, col.transform.position + new Vector3(0, 1f, 0), Quaternion.identity);
            mineSnd.transform.position = col.transform.position;
            mineSnd.Play();
            Destroy(col.gameObject);
            lives -= 2;
            // The integer overload of Random.Range excludes its maximum, so each horizontal
            // component is between -10 and 9.
            rigidbody.velocity = new Vector3(UnityEngine.Random.Range(-10, 10), 0, UnityEngine.Random.Range(-10, 10));
        }
        if ((col.transform.tag == "stolStenka") || (col.transform.tag == "StopRay"))
        {
            // Hit volume scales with speed, reaching SFXVol at 30.
            colWithWallSnd.volume = rigidbody.velocity.magnitude / 30f * SFXVol;
            colWithWallSnd.Play();
        }
    }
	
	/// <summary>
	/// Leaving a "plita" object casts 1 unit down; if the ball now rests on a differently named
	/// object, the plita loses its constraints and its tag, so it is no longer a respawn target.
	/// </summary>
	public virtual void OnCollisionExit (Collision col)
	{
		if (col.transform.tag == "plita")
		{
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(transform.position, -Vector3.up, out hit, 1))
			    if (col.transform.name != hit.transform.name)
				{
				    col.rigidbody.constraints = RigidbodyConstraints.None;
                    col.transform.tag = "Untagged";
                }
		}
	}

    /// <summary>
    /// Reloads the current level.
    /// </summary>
    public virtual void Rest() =>Application.LoadLevel(Application.loadedLevel);

    /// <summary>
    /// Fades the screen out, then reloads after 2 seconds.
    /// </summary>
    public virtual void Rest2()
    {
        hideQuadNewA = 1;
        Invoke("Rest", 2);
    }

    public virtual void Reste()=> Application.Quit();

    /// <summary>
    /// Fades out, blocks pause toggling and quits after 2 seconds.
    /// </summary>
    public virtual void Rest2e()
    {
        hideQuadNewA = 1;
        quiting = true;
        Invoke("Reste", 2);
    }

    /// <summary>
    /// Loads the next level by build index.
    /// </summary>
    public virtual void NewLev()=> Application.LoadLevel(Application.loadedLevel + 1);
}
