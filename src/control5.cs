/*
 * Runs a ball-rolling game from the player's ball. The player turns an aim marker around the ball,
 * holds Space to charge power and releases it to launch the ball's rigidbody flat along the aim.
 * Whenever every ball is at rest, DrawPoints raycasts a bouncing preview path into a LineRenderer.
 * The first rest after a shot compares ballsIn with its last snapshot to take a life, shows fading
 * lives text through repeating invokes, and schedules a reload or the next level behind a fading
 * quad. Falls, mines, the light level and held R or Escape keys change the same lives, light and
 * fade fields that Update and the invoked methods share.
 */
using System;
using UnityEngine;
[Serializable]
public class Control5 : MonoBehaviour
{
    public float step;

    private Vector3 dir;

    private RaycastHit hit;

    private Ray ray;

    private Vector3 startPos;

    private Vector3 aim;

    private Vector3 aim1;

    private Camera cam;

    private float shootPower;

    private float camYPos;

    private bool canShot;

    /// <summary>
    /// Count of "ball"-tagged objects found in Start; it sizes the balls array and bounds
    /// AllBallsVelocityIsZero.
    /// </summary>
    private int ballsTotal;

    private GameObject[] ballsGO;

    private Rigidbody[] balls;

    public int ballsIn;

    /// <summary>
    /// Value of ballsIn at the last settled shot; if ballsIn still equals it at the next settle, a
    /// life is lost.
    /// </summary>
    public int ballsInLate;

    private int f;

    private Transform aim3;

    private LineRenderer line;

    /// <summary>
    /// Longest total length of the preview path in DrawPoints.
    /// </summary>
    private float lineLen;

    private float currentLineLen;

    /// <summary>
    /// Next free vertex index in the LineRenderer while DrawPoints builds it, and the final vertex
    /// count afterwards.
    /// </summary>
    private int lineVertCnt;

    private int lastlineVertCnt;

    private Color lineCol1;

    private Color lineCol2;

    private Color lineCol3;

    private Renderer spr1;

    private Renderer spr2;

    public int lives = 6;

    /// <summary>
    /// Lives at the last settle, so the floating text can show the change, such as "-2".
    /// </summary>
    private int livesLate;

    /// <summary>
    /// Set at launch and cleared on the first settled frame, so the scoring in Update runs once per
    /// shot.
    /// </summary>
    private bool isShot;
    /// <summary>
    /// True only between a Space press at rest and the launch, so a Space release without a charge
    /// does nothing.
    /// </summary>
    private bool charging;

    /// <summary>
    /// Last resting position of the ball, used after a fall or a mine.
    /// </summary>
    private Vector3 respawn;

    private TextMesh lt1;

    private TextMesh lt2;

    /// <summary>
    /// Alpha of the lives text; HideTextLives lowers it until the text hides.
    /// </summary>
    private float ta = 1;

    private float ta2 = 1;

    private AudioSource colWithWallSnd;

    private Transform nearPlane;

    private Light lt;

    public float newLtInt;

    public float startLtInt;

    /// <summary>
    /// When true, Update keeps its light target and the light follows it at the faster rate.
    /// </summary>
    public bool inTrig;

    private Transform nearPlaneDecLt;

    public bool plitiInScene;

    private Renderer hideQuad;

    private float hideQuadStartA = 1;

    /// <summary>
    /// Target alpha for the fade quad; it starts at 0, so the opaque quad set in Start clears, and
    /// setting it to 1 darkens the screen before a reload or quit.
    /// </summary>
    private float hideQuadNewA;

    private bool pause;

    /// <summary>
    /// Once set by Rest2e, Escape no longer toggles pause while the quit fade runs.
    /// </summary>
    private bool quiting;

    public Texture pauseTex;

    public Transform mineExp;

    private AudioSource mineSnd;

    /// <summary>
    /// Sets the starting values, including canShot and lineLen, which have no field initializer.
    /// </summary>
    public Control5()
    {
        step = 0.5f;
        canShot = true;
        lineLen = 20;
        lives = 6;
        ta = 1;
        ta2 = 1;
        hideQuadStartA = 1;
    }

    /// <summary>
    /// Caches scene objects by name or tag and places the aim marker, power bar and lives text
    /// relative to the ball and camera. The balls array is filled once here, so a ball created
    /// later is not checked by AllBallsVelocityIsZero. The aim marker goes 7 units along +z at ball
    /// height, so the first aim points along +z. The camera rises 8 units when height divided by
    /// width is below 1.5; a 1920 by 1080 landscape screen gives 0.5625 and takes that branch. The
    /// light starts at 0 and Update raises it toward startLtInt. livesLate starts equal to lives,
    /// so no change text appears before lives actually change.
    /// </summary>
    public virtual void Start()
    {
        cam = Camera.main;
        camYPos = cam.transform.position.y;
        ballsGO = GameObject.FindGameObjectsWithTag("ball");
        ballsTotal = ballsGO.Length;
        balls = new Rigidbody[ballsTotal];
        for (int i = 0; (i < ballsTotal); i++)
        {
            balls[i] = ballsGO[i].rigidbody;
        }
        aim3 = (Transform)GameObject.Find("Aim").GetComponent(typeof(Transform));
        Vector3 position = aim3.position;
        position.x = transform.position.x;
        aim3.position = position;
        position = aim3.position;
        position.y = transform.position.y;
        aim3.position = position;
        position = aim3.position;
        position.z = transform.position.z + 7;
        aim3.position = position;
        line = (LineRenderer)GameObject.Find("line").GetComponent(typeof(LineRenderer));
        lineCol1 = new Color(0, 0, 255, 255);
        lineCol2 = new Color(0, 0, 255, 0);
        lineCol3 = new Color(0, 0, 0, 0);
        spr1 = (Renderer)GameObject.Find("Plane_000").GetComponent(typeof(Renderer));
        spr2 = (Renderer)GameObject.Find("Plane_001").GetComponent(typeof(Renderer));
        position = spr1.transform.position;
        position.z = cam.transform.position.z;
        spr1.transform.position = position;
        position = spr1.transform.position;
        position.y = cam.transform.position.y - 25;
        spr1.transform.position = position;
        position = spr1.transform.position;
        position.x = cam.transform.position.x + 5;
        spr1.transform.position = position;
        spr2.transform.position = spr1.transform.position;
        position = spr2.transform.position;
        position.y = spr2.transform.position.y - 0.01f;
        spr2.transform.position = position;
        respawn = transform.position;
        if (!(((float)Screen.height / Screen.width) >= 1.5f))
        {
            position = cam.transform.position;
            position.y = cam.transform.position.y + 8;
            cam.transform.position = position;
        }
        Application.targetFrameRate = 60;
        lt1 = (TextMesh)GameObject.Find("livesText1").GetComponent(typeof(TextMesh));
        lt2 = (TextMesh)GameObject.Find("livesText2").GetComponent(typeof(TextMesh));
        lt1.color = new Color(0, 255, 255, 0);
        lt2.color = new Color(0, 255, 255, 0);
        livesLate = lives;
        ta = 1;
        lt1.text = lives.ToString();
        lt1.transform.position = new Vector3(((transform.position.x - 1.407906F)), transform.position.y, ((transform.position.z + 0.4288788F)));
        InvokeRepeating("HideTextLives", 0, 0.1F);
        colWithWallSnd = (AudioSource)transform.Find("CollideWithWallSnd").GetComponent(typeof(AudioSource));
        nearPlane = (Transform)GameObject.Find("NearPlane").GetComponent(typeof(Transform));
        lt = light;
        newLtInt = lt.intensity;
        startLtInt = lt.intensity;
        nearPlaneDecLt = (Transform)GameObject.Find("NearPlaneDecLt").GetComponent(typeof(Transform));
        lt.intensity = 0;
        hideQuad = (Renderer)GameObject.Find("HideQuad").GetComponent(typeof(Renderer));
        hideQuad.sharedMaterial.color = new Color(0, 0, 0, hideQuadStartA);
        mineSnd = (AudioSource)GameObject.Find("MineSnd").GetComponent(typeof(AudioSource));
    }

    /// <summary>
    /// Builds the aim preview. From the ball it casts a flat ray, and at each hit it reflects the
    /// direction from the last point to the hit off the surface normal, flattened to y = 0. It
    /// stops at a "lunka" hit, at a miss (a 100-unit tail), near the 100-vertex buffer (index 95)
    /// or once lineLen is used up. When the length would be exceeded, the last vertex is cut back
    /// along the ray leaving the previous hit. For example, lineLen 20 with 12 used and a 10-unit
    /// next segment gives 22, so the point lies at 10 − 2 = 8 along previousRay. If the first
    /// segment is already too long, a straight line of lineLen from the ball is drawn instead.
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
        Ray previousRay = default(Ray);
        while (true)
        {
            if (Physics.Raycast(ray, out hit, 100))
            {
                ray.origin = hit.point;
                ray.direction = Vector3.Reflect((hit.point - startPos), hit.normal).normalized;
                Vector3 direction = ray.direction;
                direction.y = 0;
                ray.direction = direction;
                if (!((currentLineLen + Vector3.Distance(hit.point, startPos)) <= lineLen))
                {
                    currentLineLen += Vector3.Distance(hit.point, startPos);
                    if (lineVertCnt < 2)
                    {
                        ray.origin = transform.position;
                        ray.direction = dir;
                        line.SetPosition(lineVertCnt, ray.GetPoint(lineLen));
                        lineVertCnt++;
                        break;
                    }
                    line.SetPosition(lineVertCnt, previousRay.GetPoint((Vector3.Distance(hit.point, startPos) - (currentLineLen - lineLen))));
                    lineVertCnt++;
                    break;
                }
                else
                {
                    currentLineLen += Vector3.Distance(hit.point, startPos);
                    previousRay = ray;
                    line.SetPosition(lineVertCnt, hit.point);
                    lineVertCnt++;
                    startPos = hit.point;
                    if (hit.transform.tag == "lunka")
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
        // Trims the 100-vertex buffer to the vertices actually placed.
        line.SetVertexCount(lineVertCnt);
    }

    public virtual void Update()
    {
        // A quick Escape press toggles pause through timeScale. Cancelling Rest2e here stops the
        // one-second hold timer set below from quitting.
        if ((!quiting && Input.GetKeyUp(KeyCode.Escape)))
        {
            CancelInvoke("Rest2e");
            if (!pause)
            {
                Time.timeScale = 0;
                pause = true;
            }
            else
            {
                pause = false;
                Time.timeScale = 1;
            }
        }
        if (!pause)
        {
            // A and D turn the aim at 60 degrees per second around the ball's vertical axis; S and
            // W make fine 5 degree per second turns.
            if (Input.GetKey("d"))
            {
                aim3.RotateAround(transform.position, Vector3.up, (60 * Time.deltaTime));
            }
            if (Input.GetKey("a"))
            {
                aim3.RotateAround(transform.position, Vector3.up, (-60 * Time.deltaTime));
            }
            if (Input.GetKey("s"))
            {
                aim3.RotateAround(transform.position, Vector3.up, (5 * Time.deltaTime));
            }
            if (Input.GetKey("w"))
            {
                aim3.RotateAround(transform.position, Vector3.up, (-5 * Time.deltaTime));
            }
            // Settled state: the ball is slower than 0.1, Space is not held, and every ball has
            // stopped. Each such frame stores the respawn point, recomputes the aim direction and
            // redraws the preview.
            if ((!(rigidbody.velocity.magnitude >= 0.1F) && !Input.GetKey(KeyCode.Space) && AllBallsVelocityIsZero()))
            {
                respawn = transform.position;
                rigidbody.velocity = Vector3.zero;
                aim = aim3.position;
                dir = (aim - transform.position);
                dir.y = 0;
                dir.Normalize();
                DrawPoints();
                if (isShot)
                {
                    isShot = false;
                    // Nothing new pocketed since the last settle costs one life.
                    if (ballsInLate == ballsIn)
                    {
                        lives--;
                    }
                    // When both could pass on the same settle, only Rest is scheduled; either
                    // fades the screen for two seconds first.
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
                    lt1.transform.position = new Vector3(((transform.position.x - 1.407906F)), transform.position.y, ((transform.position.z + 0.4288788F)));
                    CancelInvoke("HideTextLives");
                    InvokeRepeating("HideTextLives", 0, 0.1F);
                    if (lives < livesLate)
                    {
                        ta2 = 1;
                        lt2.renderer.enabled = true;
                        // For example, 6 lives, a fall (−2) and nothing pocketed (−1) show "-3" as
                        // red text drifting right.
                        lt2.text = (lives - livesLate).ToString();
                        lt2.transform.position = new Vector3(((transform.position.x - 1.407906F)), transform.position.y, ((transform.position.z + 0.4288788F)));
                        CancelInvoke("HideTextLivesChangeMinus");
                        CancelInvoke("HideTextLivesChangePlus");
                        InvokeRepeating("HideTextLivesChangeMinus", 0, 0.1F);
                    }
                    if (lives > livesLate)
                    {
                        ta2 = 1;
                        lt2.renderer.enabled = true;
                        // A positive int has no sign from ToString, so "+" is added for a green
                        // gain drifting left.
                        lt2.text = "+" + (lives - livesLate).ToString();
                        lt2.transform.position = new Vector3(((transform.position.x - 1.407906F)), transform.position.y, ((transform.position.z + 0.4288788F)));
                        CancelInvoke("HideTextLivesChangePlus");
                        CancelInvoke("HideTextLivesChangeMinus");
                        InvokeRepeating("HideTextLivesChangePlus", 0, 0.1F);
                    }
                    // Snapshots for the next shot's comparisons.
                    ballsInLate = ballsIn;
                    livesLate = lives;
                }
            }
            if ((!(rigidbody.velocity.magnitude >= 0.1F) && !Input.GetKey(KeyCode.Space) && AllBallsVelocityIsZero()))
            {
                line.SetColors(lineCol1, lineCol2);
            }
            if (Input.GetKeyDown(KeyCode.Space))
            {
                // Charging starts only at rest. It resets the power bar texture offset and adds
                // power every 0.015 s, about 6.7 units per second.
                if ((!(rigidbody.velocity.magnitude >= 0.1F) && AllBallsVelocityIsZero()))
                {
                    shootPower = 0;
                    aim1 = aim3.position;
                    charging = true;
                    spr1.enabled = true;
                    spr2.enabled = true;
                    Vector2 offset = spr1.sharedMaterial.mainTextureOffset;
                    offset.x = 0;
                    spr1.sharedMaterial.mainTextureOffset = offset;
                    InvokeRepeating("ShootPowerIncrease", 0, 0.015F);
                }
            }
            // Releasing Space launches the ball, and so does passing 30 power (about 300 ticks,
            // roughly 4.5 s). Volume shootPower / 30 maps power onto 0 to 1. The direction uses
            // aim1 captured at the press, so turning the aim while charging has no effect.
            if ((Input.GetKeyUp(KeyCode.Space) || shootPower > 30))
            {
                if (charging && (!(rigidbody.velocity.magnitude >= 0.1F) && AllBallsVelocityIsZero()))
                {
                    audio.volume = (shootPower / 30);
                    audio.Play();
                    dir = (aim1 - transform.position);
                    dir.y = 0;
                    dir.Normalize();
                    rigidbody.velocity = (dir * shootPower);
                    shootPower = 0;
                    CancelInvoke("ShootPowerIncrease");
                    charging = false;
                    line.SetColors(lineCol3, lineCol3);
                    spr1.enabled = false;
                    spr2.enabled = false;
                    isShot = true;
                }
            }
            // Dropping below NearPlane costs two lives. The ball returns just above its respawn
            // point, or onto a "plita"-tagged object when plitiInScene is set and one still
            // exists.
            if ((!(transform.position.y >= nearPlane.position.y)))
            {
                if (!plitiInScene || GameObject.FindWithTag("plita") == null)
                {
                    lives = (lives - 2);
                    transform.position = (respawn + new Vector3(0, 0.1F, 0));
                    rigidbody.velocity = Vector3.zero;
                }
                else
                {
                    lives = (lives - 2);
                    transform.position = (GameObject.FindWithTag("plita").transform.position + new Vector3(0, 0.5F, 0));
                    rigidbody.velocity = Vector3.zero;
                }
            }
            // Below NearPlaneDecLt the light fades to 0. Above it, the start intensity comes back
            // unless inTrig holds the target.
            if (!(transform.position.y >= nearPlaneDecLt.position.y))
            {
                newLtInt = 0;
            }
            else
            {
                if (!inTrig)
                {
                    newLtInt = startLtInt;
                }
            }
            if (!inTrig)
            {
                lt.intensity = Mathf.Lerp(lt.intensity, newLtInt, (Time.deltaTime * 0.7F));
            }
            else
            {
                lt.intensity = Mathf.Lerp(lt.intensity, newLtInt, (Time.deltaTime * 3));
            }
            // The fade quad eases toward hideQuadNewA each frame.
            hideQuad.sharedMaterial.color = Color.Lerp(hideQuad.sharedMaterial.color, new Color(0, 0, 0, hideQuadNewA), Time.deltaTime);
            // Holding R for one second starts Rest2; releasing sooner cancels it. Escape works the
            // same way with Rest2e.
            if (Input.GetKeyDown("r"))
            {
                Invoke("Rest2", 1);
            }
            if (Input.GetKeyUp("r"))
            {
                CancelInvoke("Rest2");
            }
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Invoke("Rest2e", 1);
            }
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                CancelInvoke("Rest2e");
            }
        }
    }

    /// <summary>
    /// Each tick adds 0.1 power and shifts the power bar texture right by 0.00156.
    /// </summary>
    public virtual void ShootPowerIncrease()
    {
        shootPower += 0.1F;
        Vector2 offset = spr1.sharedMaterial.mainTextureOffset;
        offset.x = spr1.sharedMaterial.mainTextureOffset.x + 0.00156F;
        spr1.sharedMaterial.mainTextureOffset = offset;
    }

    /// <summary>
    /// Called every 0.1 s; alpha drops 0.01 a call, so from 1 it passes below 0.1 after about 91
    /// calls, roughly nine seconds. Then the text is hidden and the repeat cancelled.
    /// </summary>
    public virtual void HideTextLives()
    {
        lt1.color = new Color(0, 0.54f, 1, ta);
        ta -= 0.01F;
        if (!(ta >= 0.1F))
        {
            lt1.color = new Color(0, 0.54f, 1, 0);
            lt1.renderer.enabled = false;
            CancelInvoke("HideTextLives");
        }
    }

    /// <summary>
    /// Same fade as HideTextLives for the red loss text, with an x drift scaled by the last frame's
    /// deltaTime.
    /// </summary>
    public virtual void HideTextLivesChangeMinus()
    {
        lt2.color = new Color(1, 0, 0, ta2);
        ta2 -= 0.01F;
        Vector3 position = lt2.transform.position;
        position.x = lt2.transform.position.x + (Time.deltaTime * 2);
        lt2.transform.position = position;
        if (!(ta2 >= 0.1F))
        {
            lt2.color = new Color(1, 0, 0, 0);
            lt2.renderer.enabled = false;
            CancelInvoke("HideTextLivesChangeMinus");
        }
    }

    /// <summary>
    /// Same fade for the green gain text, drifting the other way.
    /// </summary>
    public virtual void HideTextLivesChangePlus()
    {
        lt2.color = new Color(0, 1, 0, ta2);
        ta2 -= 0.01F;
        Vector3 position = lt2.transform.position;
        position.x = lt2.transform.position.x - (Time.deltaTime * 2);
        lt2.transform.position = position;
        if (!(ta2 >= 0.1F))
        {
            lt2.color = new Color(0, 1, 0, 0);
            lt2.renderer.enabled = false;
            CancelInvoke("HideTextLivesChangePlus");
        }
    }

    public virtual void OnGUI()
    {
        if (pause)
        {
            // Draws the pause texture in a 256-pixel square at the screen centre.
            GUI.DrawTexture(new Rect((Screen.width / 2 - 128), (Screen.height / 2 - 128), 256, 256), pauseTex, ScaleMode.ScaleToFit, true, 0);
        }
    }

    /// <summary>
    /// A ball counts as moving when its speed is above 0.1 and it is not kinematic, so kinematic
    /// balls never block a shot. With no balls it returns true.
    /// </summary>
    public virtual bool AllBallsVelocityIsZero()
    {
        for (int i = 0; (i < ballsTotal); i++)
        {
            if ((!(balls[i].velocity.magnitude <= 0.1F) && !balls[i].isKinematic))
            {
                return false;
            }
        }
        return true;
    }

    public virtual void OnCollisionEnter(Collision col)
    {
        // A collider named "Mine" spawns the explosion one unit above it, plays the mine sound
        // there and removes it. It costs two lives and returns the ball to the respawn point.
        if (col.transform.name == "Mine")
        {
            Instantiate(mineExp, (col.transform.position + new Vector3(0, 1, 0)), Quaternion.identity);
            mineSnd.transform.position = col.transform.position;
            mineSnd.Play();
            Destroy(col.gameObject);
            lives = (lives - 2);
            transform.position = respawn;
            rigidbody.velocity = Vector3.zero;
        }
        // Wall hit volume uses the same /30 scale as shot power.
        if (col.transform.tag == "stolStenka")
        {
            colWithWallSnd.volume = (rigidbody.velocity.magnitude / 30);
            colWithWallSnd.Play();
        }
    }

    public virtual void OnCollisionExit(Collision col)
    {
        // Leaving a "plita" while standing on something else within one unit below frees its
        // rigidbody constraints and untags it, so it is no longer a respawn target after a fall.
        if (col.transform.tag == "plita")
        {
            RaycastHit hit = default(RaycastHit);
            if ((Physics.Raycast(transform.position, -Vector3.up, out hit, 1) && col.transform.name != hit.transform.name))
            {
                col.rigidbody.constraints = RigidbodyConstraints.None;
                col.transform.tag = "Untagged";
            }
        }
    }

    /// <summary>
    /// Reloads the current scene.
    /// </summary>
    public virtual void Rest()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Starts the two-second fade, then reloads.
    /// </summary>
    public virtual void Rest2()
    {
        hideQuadNewA = 1;
        Invoke("Rest", 2);
    }

    /// <summary>
    /// Exits the application.
    /// </summary>
    public virtual void Reste()
    {
        Application.Quit();
    }

    /// <summary>
    /// Fades, blocks pause toggling, then quits after two seconds.
    /// </summary>
    public virtual void Rest2e()
    {
        hideQuadNewA = 1;
        quiting = true;
        Invoke("Reste", 2);
    }

    /// <summary>
    /// Loads the scene with the next build index.
    /// </summary>
    public virtual void NewLev()
    {
        Application.LoadLevel((Application.loadedLevel + 1));
    }
}
