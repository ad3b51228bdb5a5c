/*
 * Drives the player ball in a table game: aiming, a traced shot line, a charged shot, and the
 * result of each shot. Each frame, Update reads input and, once the player ball and every tagged
 * ball have settled, redraws the aim line through DrawPoints and scores the last shot a single
 * time through the isShot flag. Holding Space starts ShootPowerIncrease on a repeating timer, and
 * the shot fires when Space is released or the power passes 30. Lives change through shots, falls
 * and mines, and timed Invoke calls fade the screen and then reload, advance or quit. The CAMUP,
 * SFXV and LEVCUR keys are kept in PlayerPrefs.
 */
using System;
using UnityEngine;

[Serializable]
public class Control9 : MonoBehaviour
{
    public float step;
    /// <summary>
    /// Flat, normalized aim direction shared by DrawPoints and the shot; its y is always set to 0
    /// before use.
    /// </summary>
    private Vector3 dir;
    /// <summary>
    /// ray and hit are reused across DrawPoints iterations, so they hold the last traced segment
    /// between calls.
    /// </summary>
    private RaycastHit hit;
    private Ray ray;
    private Vector3 startPos;
    private Vector3 aim;
    /// <summary>
    /// Aim point captured when Space is pressed, so turning the aim while charging does not change
    /// where the shot goes.
    /// </summary>
    private Vector3 aim1;
    private Camera cam;
    /// <summary>
    /// Camera position restored on unpause; F5 and F6 update it so the raised or lowered view
    /// survives a pause.
    /// </summary>
    private Vector3 camStartPos;
    /// <summary>
    /// Mirrors the CAMUP preference: when true the camera sits 8 units higher.
    /// </summary>
    private bool camup;
    private float shootPower;
    private float camYPos;
    private bool canShot;
    private int ballsTotal;
    private GameObject[] ballsGO;
    private Rigidbody[] balls;
    public int ballsIn;
    /// <summary>
    /// ballsIn as it stood at the previous shot evaluation; a shot that leaves ballsIn equal to it
    /// costs a life.
    /// </summary>
    public int ballsInLate;
    private int f;
    private Transform aim3;
    private LineRenderer line;
    /// <summary>
    /// Maximum drawn length of the aim line, summed over all reflected segments.
    /// </summary>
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
    /// <summary>
    /// lives at the previous shot evaluation, used to show the signed change since then.
    /// </summary>
    private int livesLate;
    /// <summary>
    /// Set when a shot is fired and cleared when the balls settle, so each shot is scored only
    /// once.
    /// </summary>
    private bool isShot;
    private bool charging;
    private Vector3 respawn;
    private TextMesh lt1;
    private TextMesh lt2;
    /// <summary>
    /// Alpha values counted down by the text fade timers: ta for the lives count, ta2 for the
    /// change.
    /// </summary>
    private float ta;
    private float ta2;
    private AudioSource colWithWallSnd;
    private Transform nearPlane;
    private Light lt;
    /// <summary>
    /// Target light intensity that Update lerps toward; startLtInt keeps the value the light had in
    /// the scene.
    /// </summary>
    public float newLtInt;
    public float startLtInt;
    public bool inTrig;
    private Transform nearPlaneDecLt;
    public bool plitiInScene;
    private Renderer hideQuad;
    /// <summary>
    /// The full-screen quad fades from alpha 1 toward hideQuadNewA: 0 reveals the scene and 1
    /// blacks it out before a level load or quit.
    /// </summary>
    private float hideQuadStartA;
    private float hideQuadNewA;
    public bool pause;
    /// <summary>
    /// Once set by Rest2e, Escape no longer toggles pause while the quit is pending.
    /// </summary>
    private bool quiting;
    public Texture pauseTex;
    public Transform mineExp;
    private AudioSource mineSnd;
    public float SFXVol;
    private bool isFog;
    private Color camBC;
    private Quaternion camSR;
    /// <summary>
    /// Sets the defaults; public fields may still be replaced by values serialized on the
    /// component.
    /// </summary>
    public Control9()
    {
        step = 0.5f;
        canShot = true;
        lineLen = 20;
        lastlineVertCnt = 0;
        lives = 6;
        livesLate = 0;
        isShot = false;
        respawn = new Vector3(0f, 0f, 0f);
        ta = 1;
        ta2 = 1;
        inTrig = false;
        plitiInScene = false;
        hideQuadStartA = 1;
        hideQuadNewA = 0f;
        pause = false;
        quiting = false;
        SFXVol = 1;
    }

    /// <summary>
    /// Runs before Start, so the stored camera setting is known when Start raises the camera. A
    /// missing key is first written as 0, which means lowered.
    /// </summary>
    public virtual void Awake()
    {
        if (!PlayerPrefs.HasKey("CAMUP"))
        {
            PlayerPrefs.SetInt("CAMUP", 0);
            PlayerPrefs.Save();
        }
        if (PlayerPrefs.GetInt("CAMUP") == 0)
            camup = false;
        else
            camup = true;
    }

    /// <summary>
    /// Caches scene objects found by name and tag, so a missing name makes the matching cast or
    /// member access fail here. Positions the aim, the power bar and the lives text relative to the
    /// ball and camera, and saves camera and fog state so pause can restore it.
    /// </summary>
    public virtual void Start()
    {
        cam = Camera.main;
        camYPos = cam.transform.position.y;
        ballsGO = GameObject.FindGameObjectsWithTag("ball");
        ballsTotal = ballsGO.Length;
        balls = new Rigidbody[ballsTotal];
        {
            int i = 0;
            while (i < ballsTotal)
            {
                balls[i] = ballsGO[i].rigidbody;
                i++;
            }
        }
        // Puts the aim marker at the ball's x and y and 7 units ahead in z; aiming later rotates
        // it around the ball.
        aim3 = (Transform)GameObject.Find("Aim").GetComponent(typeof(Transform));
        Vector3 vec = aim3.position;
        vec.x = transform.position.x;
        aim3.position = vec;
        vec = aim3.position;
        vec.y = transform.position.y;
        aim3.position = vec;
        vec = aim3.position;
        vec.z = transform.position.z + 7;
        aim3.position = vec;
        line = (LineRenderer)GameObject.Find("line").GetComponent(typeof(LineRenderer));
        lineCol1 = new Color(0, 0, 255, 255);
        lineCol2 = new Color(0, 0, 255, 0);
        lineCol3 = new Color(0f / 255, 0f / 255, 0f / 255, 0f / 255);
        spr1 = (Renderer)GameObject.Find("Plane_000").GetComponent(typeof(Renderer));
        spr2 = (Renderer)GameObject.Find("Plane_001").GetComponent(typeof(Renderer));
        // The power bar sits relative to the camera; spr2 is placed 0.01 lower so the two planes
        // do not overlap at the same height.
        vec = spr1.transform.position;
        vec.z = cam.transform.position.z - 3;
        spr1.transform.position = vec;
        vec = spr1.transform.position;
        vec.y = cam.transform.position.y - 25;
        spr1.transform.position = vec;
        vec = spr1.transform.position;
        vec.x = cam.transform.position.x + 5;
        spr1.transform.position = vec;
        spr2.transform.position = spr1.transform.position;
        vec = spr2.transform.position;
        vec.y = spr2.transform.position.y - 0.01f;
        spr2.transform.position = vec;
        // Levels 15 and 20 shift the bar 2 units left.
        if (Application.loadedLevel == 15 || Application.loadedLevel == 20)
        {
            vec = spr1.transform.position;
            vec.x = spr1.transform.position.x - 2;
            spr1.transform.position = vec;
            vec = spr2.transform.position;
            vec.x = spr2.transform.position.x - 2;
            spr2.transform.position = vec;
        }
        respawn = transform.position;
        if (camup)
        {
            vec = cam.transform.position;
            vec.y = cam.transform.position.y + 8;
            cam.transform.position = vec;
        }
        Application.targetFrameRate = 60;
        lt1 = (TextMesh)GameObject.Find("livesText1").GetComponent(typeof(TextMesh));
        lt2 = (TextMesh)GameObject.Find("livesText2").GetComponent(typeof(TextMesh));
        // Starts transparent; HideTextLives runs at once, sets alpha to ta = 1 and fades it over
        // about 91 ticks of 0.1 s, roughly 9 seconds.
        lt1.color = new Color(0, 255, 255, 0);
        lt2.color = new Color(0, 255, 255, 0);
        livesLate = lives;
        ta = 1;
        lt1.text = lives.ToString();
        lt1.transform.position = new Vector3(transform.position.x - 1.407906f, transform.position.y, transform.position.z + 0.4288788f);
        InvokeRepeating("HideTextLives", 0f, 0.1f);
        colWithWallSnd = (AudioSource)transform.Find("CollideWithWallSnd").GetComponent(typeof(AudioSource));
        nearPlane = (Transform)GameObject.Find("NearPlane").GetComponent(typeof(Transform));
        lt = light;
        newLtInt = lt.intensity;
        startLtInt = lt.intensity;
        nearPlaneDecLt = (Transform)GameObject.Find("NearPlaneDecLt").GetComponent(typeof(Transform));
        // The light starts dark, and Update lerps it up to startLtInt.
        lt.intensity = 0f;
        hideQuad = (Renderer)GameObject.Find("HideQuad").GetComponent(typeof(Renderer));
        hideQuad.sharedMaterial.color = new Color(0, 0, 0, hideQuadStartA);
        mineSnd = (AudioSource)GameObject.Find("MineSnd").GetComponent(typeof(AudioSource));
        // Saved after the optional +8 raise, so unpausing returns to the raised view.
        camStartPos = cam.transform.position;
        Screen.showCursor = false;
        if (PlayerPrefs.HasKey("SFXV"))
            SFXVol = PlayerPrefs.GetFloat("SFXV");
        isFog = RenderSettings.fog;
        camBC = cam.backgroundColor;
        camSR = cam.transform.rotation;
        // LEVCUR records the highest level index reached; an absent key reads as 0.
        if (Application.loadedLevel > PlayerPrefs.GetInt("LEVCUR"))
        {
            PlayerPrefs.SetInt("LEVCUR", Application.loadedLevel);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Traces the shot path into the line: vertex 0 is the ball, and each raycast hit adds a vertex
    /// and reflects the incoming segment about the surface normal, flattened to y = 0. Tracing
    /// stops at a hit tagged lunka or StopRay, at a miss (a point 100 units along), past 95
    /// vertices, or when the summed length would exceed lineLen. Finally the vertex count is cut to
    /// the points used.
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
        // Holds the ray that was cast to produce the current hit. It is only read once an earlier
        // hit has been stored, because the first-hit case is handled separately.
        Ray beforeRayD = new Ray();
        while (true)
        {
            if (Physics.Raycast(ray, out hit, 100))
            {
                ray.origin = hit.point;
                ray.direction = Vector3.Reflect(hit.point - startPos, hit.normal).normalized;
                {
                    Vector3 vec = ray.direction;
                    vec.y = 0;
                    ray.direction = vec;
                }
                // The segment would push the total past lineLen, so the line ends partway along
                // it.
                if (!(currentLineLen + Vector3.Distance(hit.point, startPos) <= lineLen))
                {
                    currentLineLen += Vector3.Distance(hit.point, startPos);
                    // First segment already too long: draw straight from the ball along dir for
                    // exactly lineLen.
                    if (lineVertCnt < 2)
                    {
                        ray.origin = transform.position;
                        ray.direction = dir;
                        line.SetPosition(lineVertCnt, ray.GetPoint(lineLen));
                        lineVertCnt++;
                        break;
                    }
                    // Remaining length = segment - overshoot. Example: 15 used and a 8-unit
                    // segment gives 23, so the end point is 8 - 3 = 5 units along the previous
                    // ray.
                    line.SetPosition(lineVertCnt, beforeRayD.GetPoint(Vector3.Distance(hit.point, startPos) - (currentLineLen - lineLen)));
                    lineVertCnt++;
                    break;
                }
                currentLineLen += Vector3.Distance(hit.point, startPos);
                beforeRayD = ray;
                line.SetPosition(lineVertCnt, hit.point);
                lineVertCnt++;
                startPos = hit.point;
                if (hit.transform.tag == "lunka" || hit.transform.tag == "StopRay")
                {
                    break;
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

    /// <summary>
    /// Escape toggles pause on release, while holding it for 1 s starts a quit. Unpaused, it
    /// handles camera height, aiming, shot scoring, charging, firing, falls, light and fade.
    /// </summary>
    public virtual void Update()
    {
        Vector3 vec;
        if (!quiting && Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape down schedules Rest2e after 1 s, so a quick release cancels it and only
            // toggles pause.
            CancelInvoke("Rest2e");
            if (!pause)
            {
                // timeScale 0 stops physics and scaled-time Invokes; the camera moves to a fixed
                // spot for the pause texture.
                Time.timeScale = 0;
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
                Time.timeScale = 1;
                if (isFog)
                    RenderSettings.fog = true;
                cam.backgroundColor = camBC;
            }
        }
        if (!pause)
        {
            if (Input.GetKeyDown(KeyCode.F5) && camup)
            {
                vec = cam.transform.position;
                vec.y = cam.transform.position.y - 8;
                cam.transform.position = vec;
                camStartPos = cam.transform.position;
                camup = false;
                PlayerPrefs.SetInt("CAMUP", 0);
                PlayerPrefs.Save();
            }
            if (Input.GetKeyDown(KeyCode.F6) && !camup)
            {
                vec = cam.transform.position;
                vec.y = cam.transform.position.y + 8;
                cam.transform.position = vec;
                camStartPos = cam.transform.position;
                camup = true;
                PlayerPrefs.SetInt("CAMUP", 1);
                PlayerPrefs.Save();
            }
            // Left and right turn the aim 60 degrees a second; up and down give a fine 5 degrees a
            // second.
            if (Input.GetKey("d") || Input.GetKey(KeyCode.RightArrow))
                aim3.RotateAround(transform.position, Vector3.up, 60 * Time.deltaTime);
            if (Input.GetKey("a") || Input.GetKey(KeyCode.LeftArrow))
                aim3.RotateAround(transform.position, Vector3.up, -60 * Time.deltaTime);
            if (Input.GetKey("s") || Input.GetKey(KeyCode.DownArrow))
                aim3.RotateAround(transform.position, Vector3.up, 5 * Time.deltaTime);
            if (Input.GetKey("w") || Input.GetKey(KeyCode.UpArrow))
                aim3.RotateAround(transform.position, Vector3.up, -5 * Time.deltaTime);
            // Settled state: ball under 0.1 speed, Space not held, every ball still. Each such
            // frame the respawn point, direction and aim line are refreshed.
            if (!(rigidbody.velocity.magnitude >= 0.1f) && !Input.GetKey(KeyCode.Space) && AllBallsVelocityIsZero())
            {
                respawn = transform.position;
                rigidbody.velocity = Vector3.zero;
                aim = aim3.position;
                dir = aim - transform.position;
                dir.y = 0;
                dir.Normalize();
                DrawPoints();
                if (isShot)
                {
                    isShot = false;
                    // No new ball went in since the last evaluation, so this shot costs one life.
                    if (ballsInLate == ballsIn)
                        lives--;
                    // Each check starts the fade and its own level load 2 seconds later; the win
                    // counts only while lives are left.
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
                    if (lives < 0)
                        lt1.text = "0";
                    lt1.transform.position = new Vector3(transform.position.x - 1.407906f, transform.position.y, transform.position.z + 0.4288788f);
                    CancelInvoke("HideTextLives");
                    InvokeRepeating("HideTextLives", 0f, 0.1f);
                    // The change covers every loss since the last evaluation. Example: a fall (-2)
                    // plus a shot with no ball in (-1) going from 6 to 3 shows "-3"; the negative
                    // number supplies its own sign, while gains get an explicit "+".
                    if (lives < livesLate)
                    {
                        ta2 = 1;
                        lt2.renderer.enabled = true;
                        lt2.text = (lives - livesLate).ToString();
                        lt2.transform.position = new Vector3(transform.position.x - 1.407906f, transform.position.y, transform.position.z + 0.4288788f);
                        CancelInvoke("HideTextLivesChangeMinus");
                        CancelInvoke("HideTextLivesChangePlus");
                        InvokeRepeating("HideTextLivesChangeMinus", 0f, 0.1f);
                    }
                    if (lives > livesLate)
                    {
                        ta2 = 1;
                        lt2.renderer.enabled = true;
                        lt2.text = "+" + (lives - livesLate).ToString();
                        lt2.transform.position = new Vector3(transform.position.x - 1.407906f, transform.position.y, transform.position.z + 0.4288788f);
                        CancelInvoke("HideTextLivesChangePlus");
                        CancelInvoke("HideTextLivesChangeMinus");
                        InvokeRepeating("HideTextLivesChangePlus", 0f, 0.1f);
                    }
                    ballsInLate = ballsIn;
                    livesLate = lives;
                }
            }
            if (!(rigidbody.velocity.magnitude >= 0.1f) && !Input.GetKey(KeyCode.Space) && AllBallsVelocityIsZero())
                line.SetColors(lineCol1, lineCol2);
            // Charging starts only from a settled table; the bar resets to 0.03 height, and the
            // repeating timer adds 0.1 power every 0.015 s.
            if (Input.GetKeyDown(KeyCode.Space))
                if (!(rigidbody.velocity.magnitude >= 0.1f) && AllBallsVelocityIsZero())
                {
                    shootPower = 0;
                    aim1 = aim3.position;
                    charging = true;
                    spr1.enabled = true;
                    spr2.enabled = true;
                    vec = spr1.transform.localScale;
                    vec.y = 0.03f;
                    spr1.transform.localScale = vec;
                    InvokeRepeating("ShootPowerIncrease", 0.015f, 0.015f);
                }
            // Fires on release, or on its own once power passes 30, about 4.5 s of holding.
            // charging guards against a release with no charge started.
            if (Input.GetKeyUp(KeyCode.Space) || !(shootPower <= 30))
                if (charging && !(rigidbody.velocity.magnitude >= 0.1f) && AllBallsVelocityIsZero())
                {
                    // Volume and speed both scale with power, so a full shot plays at SFXVol and
                    // moves at about 30 units per second.
                    audio.volume = shootPower / 30 * SFXVol;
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
            // Fell below NearPlane: costs 2 lives and the ball is put back on the last settled
            // position, or above a tagged plate left when plitiInScene is set.
            if (!(transform.position.y >= nearPlane.position.y))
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
            // Below NearPlaneDecLt the light fades to 0; above it the target returns to the start
            // intensity, except inside a trigger, where newLtInt is left as it is.
            if (!(transform.position.y >= nearPlaneDecLt.position.y))
                newLtInt = 0;
            else
                if (!inTrig)
                newLtInt = startLtInt;
            // Inside a trigger the light follows its target about four times faster.
            if (!inTrig)
                lt.intensity = Mathf.Lerp(lt.intensity, newLtInt, Time.deltaTime * 0.7f);
            else
                lt.intensity = Mathf.Lerp(lt.intensity, newLtInt, Time.deltaTime * 3);
            // Lerping by deltaTime each frame gives an eased approach to the target alpha rather
            // than a fixed-length fade.
            hideQuad.sharedMaterial.color = Color.Lerp(hideQuad.sharedMaterial.color, new Color(0, 0, 0, hideQuadNewA), Time.deltaTime);
            // Holding R for 1 s starts Rest2 (fade, then reload); releasing earlier cancels it.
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

    /// <summary>
    /// Called every 0.015 s while charging: 300 ticks take power from 0 to 30 and grow the bar by
    /// about 0.95.
    /// </summary>
    public virtual void ShootPowerIncrease()
    {
        shootPower += 0.1f;
        Vector3 vec = spr1.transform.localScale;
        vec.y = spr1.transform.localScale.y + 0.00316f;
        spr1.transform.localScale = vec;
    }

    /// <summary>
    /// Lowers ta by 0.01 per tick and hides the text once it drops under 0.1. The color set on the
    /// next line makes later fades blue, not the cyan set in Start.
    /// </summary>
    public virtual void HideTextLives()
    {
        lt1.color = new Color(0, 0.54f, 1, ta);
        ta -= 0.01f;
        if (!(ta >= 0.1f))
        {
            lt1.color = new Color(0, 0.54f, 1, 0);
            lt1.renderer.enabled = false;
            CancelInvoke("HideTextLives");
        }
    }

    /// <summary>
    /// Red change text drifting right; it stops its own timer at the same 0.1 alpha floor.
    /// </summary>
    public virtual void HideTextLivesChangeMinus()
    {
        lt2.color = new Color(1, 0f / 255, 0f / 255, ta2);
        ta2 -= 0.01f;
        Vector3 vec = lt2.transform.position;
        vec.x = lt2.transform.position.x + Time.deltaTime * 2;
        lt2.transform.position = vec;
        if (!(ta2 >= 0.1f))
        {
            lt2.color = new Color(1, 0f / 255, 0f / 255, 0f / 255);
            lt2.renderer.enabled = false;
            CancelInvoke("HideTextLivesChangeMinus");
        }
    }

    /// <summary>
    /// Green counterpart that drifts left. Update cancels the other change timer before starting
    /// one, so only one moves lt2.
    /// </summary>
    public virtual void HideTextLivesChangePlus()
    {
        lt2.color = new Color(0f / 255, 1, 0f / 255, ta2);
        ta2 -= 0.01f;
        Vector3 vec = lt2.transform.position;
        vec.x = lt2.transform.position.x - Time.deltaTime * 2;
        lt2.transform.position = vec;
        if (!(ta2 >= 0.1f))
        {
            lt2.color = new Color(0f / 255, 1, 0f / 255, 0f / 255);
            lt2.renderer.enabled = false;
            CancelInvoke("HideTextLivesChangePlus");
        }
    }

    /// <summary>
    /// Draws the pause texture only while paused; timeScale 0 does not stop OnGUI.
    /// </summary>
    public virtual void OnGUI()
    {
        if (pause)
            GUI.DrawTexture(new Rect(0, -80, 256, 256), pauseTex, ScaleMode.ScaleToFit, true, 0);
    }

    /// <summary>
    /// Returns false as soon as a non-kinematic ball moves faster than 0.1, so kinematic balls
    /// never block a shot; with no balls it returns true.
    /// </summary>
    public virtual bool AllBallsVelocityIsZero()
    {
        {
            int i = 0;
            while (i < ballsTotal)
            {
                if (!(balls[i].velocity.magnitude <= 0.1f) && !balls[i].isKinematic)
                {
                    return false;
                }
                i++;
            }
        }
        return true;
    }

    /// <summary>
    /// An object named Mine explodes 1 unit above its position, is destroyed, costs 2 lives and
    /// knocks the ball in a random flat direction. The int Range gives whole components from -10 to
    /// 9.
    /// </summary>
    public virtual void OnCollisionEnter(Collision col)
    {
        if (col.transform.name == "Mine")
        {
            UnityEngine.Object.Instantiate(mineExp, col.transform.position + new Vector3(0, 1, 0), Quaternion.identity);
            mineSnd.transform.position = col.transform.position;
            mineSnd.Play();
            UnityEngine.Object.Destroy(col.gameObject);
            lives -= 2;
            rigidbody.velocity = new Vector3(UnityEngine.Random.Range(-10, 10), 0, UnityEngine.Random.Range(-10, 10));
        }
        // Impact volume follows speed relative to 30, the top shot speed.
        if (col.transform.tag == "stolStenka" || col.transform.tag == "StopRay")
        {
            colWithWallSnd.volume = rigidbody.velocity.magnitude / 30 * SFXVol;
            colWithWallSnd.Play();
        }
    }

    /// <summary>
    /// When the ball leaves a plita, it casts 1 unit down. If it is now over a differently named
    /// object, the plate is freed, untagged so it no longer counts as a respawn plate, and spun so
    /// it drops. If nothing is below, the plate stays.
    /// </summary>
    public virtual void OnCollisionExit(Collision col)
    {
        if (col.transform.tag == "plita")
        {
            RaycastHit hit;
            if (Physics.Raycast(transform.position, -Vector3.up, out hit, 1))
            {
                if (col.transform.name != hit.transform.name)
                {
                    col.rigidbody.constraints = RigidbodyConstraints.None;
                    col.transform.tag = "Untagged";
                    col.rigidbody.AddRelativeTorque(UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(-50, 50));
                }
            }
        }
    }

    public virtual void Rest()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Fades to black, then reloads the level 2 seconds later.
    /// </summary>
    public virtual void Rest2()
    {
        hideQuadNewA = 1;
        Invoke("Rest", 2);
    }

    public virtual void Reste()
    {
        Application.Quit();
    }

    /// <summary>
    /// Blocks the Escape pause toggle, fades out, then quits after 2 seconds.
    /// </summary>
    public virtual void Rest2e()
    {
        hideQuadNewA = 1;
        quiting = true;
        Invoke("Reste", 2);
    }

    /// <summary>
    /// Loads the next build index; nothing here checks that it exists.
    /// </summary>
    public virtual void NewLev()
    {
        Application.LoadLevel(Application.loadedLevel + 1);
    }
}
