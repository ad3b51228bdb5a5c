/*
 * Drives the player's ball in a top-down billiards-style level. Each frame it turns an aim marker
 * around the ball and, while every ball rests, redraws a reflected preview path with a
 * LineRenderer. Holding Space charges power, and releasing it or passing a cap launches the ball.
 * When all balls stop after a shot, the turn is settled: lives drop if ballsIn did not change, the
 * next level or a reload is scheduled, and fading life counters are shown. Start must run before
 * Update, because it finds every scene object that later code reads without checks.
 */
using UnityEngine;

[System.Serializable]
public class Control : MonoBehaviour {

	public float step = 0.5f;
	private Vector3 dir;
	private RaycastHit hit;
	private Ray ray;
	private Vector3 startPos;
	private Vector3 aim;  // aim - точка куда мы целимся 
	private Vector3 aim1;
	private Camera cam;
	private Vector3 camStartPos;
	private bool camup;

	private float shootPower;
	private float camYPos;

	private bool canShot = true;


	private int ballsTotal;
	private GameObject[] ballsGO;
	private Rigidbody[] balls;


	/// <summary>
	/// ballsIn is compared with ballsInLate when a turn settles; a turn in which it stayed the same
	/// costs one life.
	/// </summary>
	public int ballsIn;
	public int ballsInLate;

	private int f;
	private Transform aim3;


	// линия

	private LineRenderer line;

	/// <summary>
	/// Maximum total length, in world units, of the preview path summed over all its bounces.
	/// </summary>
	private float lineLen = 20;
	private float currentLineLen;
	private int lineVertCnt;
	private int lastlineVertCnt;

	private Color lineCol1;
	private Color lineCol2;
	private Color lineCol3; //прозрачный 100%

	private Renderer spr1;
	private Renderer spr2;
	public int lives = 6;
	private int livesLate;

	private bool isShot = false;
	private bool charging;

	private Vector3 respawn;

	private TextMesh lt1;
	private TextMesh lt2;
	/// <summary>
	/// Alpha values for the two life texts; each fade tick lowers them by 0.01.
	/// </summary>
	private float ta = 1;
	private float ta2 = 1;

	private AudioSource colWithWallSnd;
	private Transform nearPlane;
	private Light lt;
	/// <summary>
	/// Target intensity that Update eases the light toward; inTrig makes that easing faster and
	/// stops Update resetting the target to startLtInt.
	/// </summary>
	public float newLtInt;
	public float startLtInt;
	public bool inTrig;
	private Transform nearPlaneDecLt;

	public bool plitiInScene;

	private Renderer hideQuad;
	private float hideQuadStartA = 1;
	/// <summary>
	/// Target alpha for the covering quad; it starts at 0 so the scene fades in from black, and it
	/// is set to 1 before any reload, level change or quit.
	/// </summary>
	private float hideQuadNewA;

	public bool pause;

	private bool quiting = false;

	public Texture pauseTex;

	public Transform mineExp;

	private AudioSource mineSnd;

	public float SFXVol = 1;

	private bool isFog;
	private Color camBC;
	private Quaternion camSR;


	/// <summary>
	/// Creates the CAMUP preference with 0 if it is missing, so the read below always finds a
	/// stored value.
	/// </summary>
	public void Awake () {

		if(!PlayerPrefs.HasKey("CAMUP")){

			PlayerPrefs.SetInt("CAMUP",0);
			PlayerPrefs.Save();
		}

		if(PlayerPrefs.GetInt("CAMUP")==0) camup = false;
		else camup = true;

	}

	public void Start () {
			//ставим главную камеру
			cam= Camera.main;
			camYPos = cam.transform.position.y;

			ballsGO = GameObject.FindGameObjectsWithTag("ball");
			ballsTotal = ballsGO.Length;
			balls = new Rigidbody[ballsTotal];
		// AllBallsVelocityIsZero reads these cached bodies by index, so the array length must
		// match ballsTotal.
		for(int i=0; i<ballsTotal; i++)
			balls[i] = ballsGO[i].rigidbody;

		aim3 = GameObject.Find("Aim").GetComponent<Transform>();
		// These three steps put the Aim marker on the ball, 7 units ahead in +z; RotateAround in
		// Update then keeps it at that radius.
		aim3.position = new Vector3(transform.position.x, aim3.position.y, aim3.position.z);
		aim3.position = new Vector3(aim3.position.x, transform.position.y, aim3.position.z);
		aim3.position = new Vector3(aim3.position.x, aim3.position.y, transform.position.z+7);
		

		line = GameObject.Find("line").GetComponent<LineRenderer>();

			//создаем цвета
			lineCol1 = new Color(0, 0, 255, 255); //фиолетовый 100%
			lineCol2 = new Color(0,0,255,0); // фиолетовый 0%
			lineCol3 = new Color(0, 0, 0, 0); //прозрачный 100%

		spr1 = GameObject.Find("Plane_000").GetComponent<Renderer>();
		// двигаем на камеру спрайт1
		spr1.transform.position = new Vector3(spr1.transform.position.x, spr1.transform.position.y, cam.transform.position.z - 3);
		spr1.transform.position = new Vector3(spr1.transform.position.x, cam.transform.position.y - 25, spr1.transform.position.z);
		spr1.transform.position = new Vector3(cam.transform.position.x + 5, spr1.transform.position.y, spr1.transform.position.z);

		// ставим под спрайт1 спрайт2
		spr2 = GameObject.Find("Plane_001").GetComponent<Renderer>();
		// The second sprite sits 0.01 units below the first, which is the power bar that
		// ShootPowerIncrease stretches.
		spr2.transform.position = spr1.transform.position;
		spr2.transform.position = new Vector3(spr2.transform.position.x, spr2.transform.position.y-0.01f, spr2.transform.position.z);


		if((Application.loadedLevel==15)||(Application.loadedLevel==20)) {
			
			spr1.transform.position = new Vector3(spr1.transform.position.x-2, spr1.transform.position.y, spr1.transform.position.z);//двигаем спрайт от игрока,так-как там получаеться полоска отбрасываемая шаром
			spr2.transform.position = new Vector3(spr2.transform.position.x-2, spr2.transform.position.y, spr2.transform.position.z);
		}






		// Fallback respawn point until the ball first comes to rest.
		respawn = transform.position;
		if(camup) {
		cam.transform.position = new Vector3(cam.transform.position.x, cam.transform.position.y+8, cam.transform.position.z);
		}
		Application.targetFrameRate=60;

		lt1 = GameObject.Find("livesText1").GetComponent<TextMesh>();
		lt2 = GameObject.Find("livesText2").GetComponent<TextMesh>();
		lt1.color = new Color(0,255,255,0);
		lt2.color = new Color(0,255,255,0);
		livesLate = lives;
		ta = 1;
		lt1.text = lives.ToString();
		lt1.transform.position = new Vector3(transform.position.x-1.407906f,transform.position.y,transform.position.z+0.4288788f);
		InvokeRepeating("HideTextLives",0,0.1f);

		colWithWallSnd = transform.Find("CollideWithWallSnd").GetComponent<AudioSource>();
		nearPlane = GameObject.Find("NearPlane").GetComponent<Transform>();
		lt = light;
		newLtInt=lt.intensity;
		startLtInt=lt.intensity;
		nearPlaneDecLt = GameObject.Find("NearPlaneDecLt").GetComponent<Transform>();
		// The light starts dark, and Update eases it up to startLtInt.
		lt.intensity = 0;

		hideQuad = GameObject.Find("HideQuad").GetComponent<Renderer>();
		hideQuad.sharedMaterial.color = new Color(0,0,0,hideQuadStartA);

		mineSnd = GameObject.Find("MineSnd").GetComponent<AudioSource>();

		// Captured after the optional +8 offset, so leaving pause returns the camera to the chosen
		// height.
		camStartPos = cam.transform.position;

		Screen.showCursor = false;

		if(PlayerPrefs.HasKey("SFXV")) SFXVol = PlayerPrefs.GetFloat("SFXV");

		isFog = RenderSettings.fog;

		camBC = cam.backgroundColor;
		camSR = cam.transform.rotation;

	// Stores the highest level index reached; GetInt yields 0 when the key is absent.
	if(Application.loadedLevel>PlayerPrefs.GetInt("LEVCUR")){
		PlayerPrefs.SetInt("LEVCUR",Application.loadedLevel);
		PlayerPrefs.Save();
	}


	}

  /// <summary>
  /// Builds the preview path. It casts along dir, and at each hit it reflects the incoming segment
  /// (hit.point minus startPos) about the normal and flattens it to the XZ plane. The loop stops at
  /// a "lunka" or "StopRay" hit, at 96 vertices, on a miss, or when the length would pass lineLen.
  /// Example: lineLen 20, first hit at 12, second 12 further on gives 24. The last vertex is then
  /// 12-(24-20)=8 along ray2 from the first hit, for exactly 20.
  /// </summary>
  public void DrawPoints () {
	  // Allocates the full buffer so SetPosition indices up to 96 stay valid; the count is trimmed
	  // at the end.
	  line.SetVertexCount(100);
	 
	  currentLineLen = 0;
	  lineVertCnt = 1;
	  line.SetPosition(0, transform.position);
	  ray.origin = transform.position;
	  startPos = transform.position;
	  dir.y = 0;
	  ray.direction = dir;
	  Ray ray2 = default(Ray);

	  while(true){
		  if(Physics.Raycast(ray, out hit, 100)) {
			 
			  ray.origin = hit.point;
			  ray.direction = Vector3.Reflect(hit.point-startPos,hit.normal).normalized;
			  Vector3 rayDir = ray.direction;
			  rayDir.y = 0;
			  ray.direction = rayDir;

			  if(  currentLineLen+Vector3.Distance(hit.point,startPos) <= lineLen) {
				  currentLineLen+=Vector3.Distance(hit.point,startPos); 
				  ray2 = ray; 
				  line.SetPosition(lineVertCnt, hit.point);
				  lineVertCnt++;
				  startPos=hit.point;

				  if((hit.transform.tag=="lunka")||(hit.transform.tag=="StopRay")) break;

				} else {

				  currentLineLen+=Vector3.Distance(hit.point,startPos);

				  	// The first segment alone is already too long, so the path is cut at lineLen
				  	// along the original aim.
				  	if(lineVertCnt<2) {

					 	 ray.origin = transform.position;
						  ray.direction = dir;
						  line.SetPosition(lineVertCnt, ray.GetPoint(lineLen));
						  lineVertCnt++;
						  break;
					  }
				   line.SetPosition(lineVertCnt, ray2.GetPoint(Vector3.Distance(hit.point,startPos)-(currentLineLen-lineLen)));
				   lineVertCnt++;
				   break;
		  	  } 

			
			} else {
			// Nothing was hit within 100 units, so the path ends 100 units along the current ray.
			line.SetPosition(lineVertCnt, ray.GetPoint(100));
			lineVertCnt++;
			break;
		  }
		  if(lineVertCnt>95) break;
	  }
	  line.SetVertexCount(lineVertCnt);

  }

  public void Update () {
	  // An Escape release toggles pause. The camera moves to a fixed view and timeScale drops to
	  // 0, and unpausing restores the saved position, rotation, fog and background. Cancelling
	  // Rest2e here means a short tap pauses, while holding Escape for 1 s (set up below) starts
	  // quitting and sets quiting, so the release no longer toggles.
	  if((quiting==false)&&(Input.GetKeyUp(KeyCode.Escape))){
	   	CancelInvoke("Rest2e");
	  	if(!pause){
		  	Time.timeScale = 0;
			cam.transform.position = new Vector3(20,1,-10);
			cam.transform.rotation = Quaternion.Euler(0,0,0);
			cam.fieldOfView = 60;
			pause = true;
			if(isFog) RenderSettings.fog=false;
			cam.backgroundColor = Color.black;
			} else {
			 	
			 	pause=false;
					cam.transform.position = camStartPos;
					cam.transform.rotation = camSR;
			 	cam.fieldOfView = 40;
			 	Time.timeScale = 1;
			 	if(isFog) RenderSettings.fog = true;
			 	cam.backgroundColor = camBC;
			}
		}

		if(!pause){
		// F5 and F6 lower or raise the camera by the same 8 units used in Start and store the
		// choice.
		if(Input.GetKeyDown(KeyCode.F5)&&camup) {
		 	cam.transform.position = new Vector3(cam.transform.position.x, cam.transform.position.y-8, cam.transform.position.z);
		 	camStartPos = cam.transform.position;
		 	camup = false;
		 	PlayerPrefs.SetInt("CAMUP",0);
		 	PlayerPrefs.Save();
		}
		if(Input.GetKeyDown(KeyCode.F6)&&!camup){
		 	cam.transform.position = new Vector3(cam.transform.position.x, cam.transform.position.y+8, cam.transform.position.z);
		 	camStartPos = cam.transform.position;
		 	camup = true;
		 	PlayerPrefs.SetInt("CAMUP",1);
		 	PlayerPrefs.Save();
		}

	  // A/D turn the aim at 60 degrees per second, and S/W fine-tune it at 5.
	  if(Input.GetKey("d")||Input.GetKey(KeyCode.RightArrow)) aim3.RotateAround(transform.position,Vector3.up,60*Time.deltaTime);
	  if(Input.GetKey("a")||Input.GetKey(KeyCode.LeftArrow)) aim3.RotateAround(transform.position,Vector3.up,-60*Time.deltaTime);

	  if(Input.GetKey("s")||Input.GetKey(KeyCode.DownArrow)) aim3.RotateAround(transform.position,Vector3.up,5*Time.deltaTime);
	  if(Input.GetKey("w")||Input.GetKey(KeyCode.UpArrow)) aim3.RotateAround(transform.position,Vector3.up,-5*Time.deltaTime);



	  // The rest state needs the ball under 0.1 speed, Space not held, and all other balls still.
	  // While resting, every frame refreshes respawn and redraws the path, and isShot makes the
	  // turn settle only once per shot.
	  if((rigidbody.velocity.magnitude<0.1f)&&(!Input.GetKey(KeyCode.Space))&&AllBallsVelocityIsZero()){
		 
		  respawn = transform.position;
		  rigidbody.velocity = Vector3.zero;
		  aim = aim3.position;
		  dir = aim - transform.position;
		  dir.y = 0;
		  dir.Normalize();
		  DrawPoints();
		if(isShot) {

		isShot=false;

			if(ballsInLate==ballsIn)
			lives--;

		// When the last ball goes in on the turn that the lives run out, the level restarts.
		if(ballsIn==ballsTotal&&lives>=1){
			hideQuadNewA = 1;
			Invoke("NewLev",2);
		}

		if(lives<1) {
			hideQuadNewA = 1;
			Invoke("Rest",2);
		}

		 	ta = 1;
		 	lt1.renderer.enabled=true;
			lt1.text = lives.ToString();
			// Falls and mines remove 2 lives, so lives can go below zero; the display clamps it to
			// 0.
			if(lives<0) lt1.text = "0";
			lt1.transform.position = new Vector3(transform.position.x-1.407906f,transform.position.y,transform.position.z+0.4288788f);
			

		CancelInvoke("HideTextLives");	
		InvokeRepeating("HideTextLives",0,0.1f);
	
			// The shown change covers everything since the last settlement. Example: a miss plus a
			// fall takes 6 to 3 and shows "-3" in red.
			if(lives<livesLate){
				ta2 = 1;
		 		lt2.renderer.enabled=true;
				lt2.text = (lives - livesLate).ToString();
				lt2.transform.position = new Vector3(transform.position.x-1.407906f,transform.position.y,transform.position.z+0.4288788f);
				

			CancelInvoke("HideTextLivesChangeMinus");
			CancelInvoke("HideTextLivesChangePlus");	
			InvokeRepeating("HideTextLivesChangeMinus",0,0.1f);
			}
			if(lives>livesLate){
				ta2 = 1;
		 		lt2.renderer.enabled=true;
				lt2.text = "+" + (lives - livesLate).ToString();
				lt2.transform.position = new Vector3(transform.position.x-1.407906f,transform.position.y,transform.position.z+0.4288788f);
				
		CancelInvoke("HideTextLivesChangePlus");	
		CancelInvoke("HideTextLivesChangeMinus");		
			InvokeRepeating("HideTextLivesChangePlus",0,0.1f);
			}

		ballsInLate = ballsIn; 
		livesLate = lives;
		}
	  }
	  // Restores the visible line colours that the shot below made transparent.
	  if((rigidbody.velocity.magnitude<0.1f)&&(!Input.GetKey(KeyCode.Space))&&AllBallsVelocityIsZero()) line.SetColors(lineCol1,lineCol2);
	  if(Input.GetKeyDown(KeyCode.Space))
	 	 if((rigidbody.velocity.magnitude<0.1f)&&AllBallsVelocityIsZero()) {
		  shootPower = 0;
		  // The aim is frozen into aim1 at charge start, so turning during the charge does not
		  // change the shot.
		  aim1 = aim3.position;
		  charging = true;

		  spr1.enabled=true;
		  spr2.enabled=true;
		  spr1.transform.localScale = new Vector3(spr1.transform.localScale.x, 0.03f, spr1.transform.localScale.z);

		  InvokeRepeating("ShootPowerIncrease",0.015f,0.015f);
		}

	  // Power rises 0.1 every 0.015 s, so it passes 30 after about 300 ticks (about 4.5 s), and
	  // the shot then fires without a release.
	  if((Input.GetKeyUp(KeyCode.Space))||(shootPower>30))
	 	 if(charging&&(rigidbody.velocity.magnitude<0.1f)&&AllBallsVelocityIsZero()) {
		   // Shot sound volume scales with power: at 15 of 30 it plays at half of SFXVol.
		   audio.volume = shootPower/30*SFXVol;
		  audio.Play();  
		  dir = aim1 - transform.position;
		  dir.y = 0;
		  dir.Normalize();
		  rigidbody.velocity = dir*shootPower;
		  shootPower = 0;
		  CancelInvoke("ShootPowerIncrease");
		  charging = false;


		  line.SetColors(lineCol3,lineCol3);
		  spr1.enabled=false;
		  spr2.enabled=false;

		  isShot = true;
	  }
	
	  // проверка не упал ли игрок
	  if(transform.position.y<nearPlane.position.y) {

	  	// With breaking tiles in the scene, the ball respawns on one tile found by the "plita"
	  	// tag. That tag is removed from tiles once they break, so with none left it respawns
	  	// where it last rested.
	  	if(!plitiInScene||GameObject.FindWithTag("plita")==null){
		  lives-=2;
		  transform.position = respawn + new Vector3(0,0.1f,0);
		  rigidbody.velocity = Vector3.zero;
	  } else {
	  	lives-=2;
		transform.position = GameObject.FindWithTag("plita").transform.position + new Vector3(0,0.5f,0);
		rigidbody.velocity = Vector3.zero;
	  }
	  }

	  // Below NearPlaneDecLt the light fades to 0.
	  if(transform.position.y<nearPlaneDecLt.position.y) newLtInt = 0;
	  else if(!inTrig) newLtInt = startLtInt;


	  if(!inTrig) lt.intensity=Mathf.Lerp(lt.intensity,newLtInt,Time.deltaTime*0.7f);
	  else lt.intensity=Mathf.Lerp(lt.intensity,newLtInt,Time.deltaTime*3);

	  // Exponential easing by Time.deltaTime each frame, so the fade speed follows the frame time.
	  hideQuad.sharedMaterial.color = Color.Lerp( hideQuad.sharedMaterial.color ,new Color( 0, 0, 0, hideQuadNewA ), Time.deltaTime);

	  	// Holding R for 1 s calls Rest2, and releasing sooner cancels it; Escape works the same
	  	// way with Rest2e.
	  	if(Input.GetKeyDown("r")) Invoke("Rest2",1);

	  	if(Input.GetKeyUp("r"))   CancelInvoke("Rest2");

	  	if(Input.GetKeyDown(KeyCode.Escape)) Invoke("Rest2e",1);

	  	if(Input.GetKeyUp(KeyCode.Escape))   CancelInvoke("Rest2e");
	  }


  }

  public void ShootPowerIncrease() {
  shootPower+=0.1f;
  // From 0.03 at charge start, 300 ticks add 0.948, so the bar is near 0.98 when power reaches 30.
  spr1.transform.localScale = new Vector3(spr1.transform.localScale.x, spr1.transform.localScale.y+0.00316f, spr1.transform.localScale.z);

  }
  /// <summary>
  /// Every 0.1 s (scaled time) alpha drops 0.01, so it falls below 0.1 after about 91 ticks (about
  /// 9 s), and the text is then hidden and the repeat cancelled.
  /// </summary>
  public void HideTextLives(){

	  lt1.color = new Color(0,0.54f,1,ta);
	  ta-=0.01f;
	  if(ta<0.1f){
	  lt1.color = new Color(0,0.54f,1,0);
	  lt1.renderer.enabled=false;
	  CancelInvoke("HideTextLives");
	  }

  }

    public void HideTextLivesChangeMinus(){

	  lt2.color = new Color(1,0,0,ta2);
	  ta2-=0.01f;
	  // Drifts right by the current frame's deltaTime times 2 on each tick, so the drift speed
	  // depends on frame rate.
	  lt2.transform.position = new Vector3(lt2.transform.position.x+Time.deltaTime*2, lt2.transform.position.y, lt2.transform.position.z);
	  if(ta2<0.1f){
	  lt2.color = new Color(1,0,0,0);
	  lt2.renderer.enabled=false;
	  CancelInvoke("HideTextLivesChangeMinus");
	  }

  }

  public void HideTextLivesChangePlus(){

	  lt2.color = new Color(0,1,0,ta2);
	  ta2-=0.01f;
	  // The gain text drifts left, mirroring the loss text.
	  lt2.transform.position = new Vector3(lt2.transform.position.x-Time.deltaTime*2, lt2.transform.position.y, lt2.transform.position.z);
	  if(ta2<0.1f){
	  lt2.color = new Color(0,1,0,0);
	  lt2.renderer.enabled=false;
	  CancelInvoke("HideTextLivesChangePlus");
	  }

  }

  public void OnGUI() {
  	if(pause){
  		 // Shown only while paused, when Update has moved the camera to its pause view.
  		 GUI.DrawTexture(new Rect(0,-80,256,256),pauseTex, ScaleMode.ScaleToFit, true, 0);
  	}
  }

  /// <summary>
  /// Returns false as soon as one non-kinematic ball moves faster than 0.1; kinematic balls are
  /// ignored, and an empty ball list yields true.
  /// </summary>
  public bool AllBallsVelocityIsZero() {
  	for(int i=0; i<ballsTotal; i++)
  	if(balls[i].velocity.magnitude>0.1f)
  	if(!balls[i].isKinematic)
  	return false;


  	return true;
  }

  public void OnCollisionEnter(Collision col) {
  	if(col.transform.name=="Mine"){
  		// Spawns the explosion 1 unit above the mine and moves the shared sound source there
  		// before playing.
  		Instantiate(mineExp,col.transform.position + new Vector3(0,1,0),Quaternion.identity);
  		mineSnd.transform.position = col.transform.position;
  		mineSnd.Play();
  		Destroy(col.gameObject);
  		lives-=2;

  		// The int overload of Random.Range excludes the maximum, so each horizontal component is a
  		// whole number from -10 to 9.
  		rigidbody.velocity = new Vector3(Random.Range(-10,10),0,Random.Range(-10,10));
  	}

    if((col.transform.tag=="stolStenka")||(col.transform.tag=="StopRay")){
    	// Impact volume scales with speed: at 30 units per second it plays at full SFXVol.
    	colWithWallSnd.volume=rigidbody.velocity.magnitude/30*SFXVol;
    	colWithWallSnd.Play();
    }
  }

  /// <summary>
  /// When the ball leaves a "plita" object, a 1-unit downward ray checks what it now stands on.
  /// Only if that object has a different name is the tile freed, untagged (which keeps it out of
  /// respawn) and spun. If the ray hits nothing, the tile stays.
  /// </summary>
  public void OnCollisionExit(Collision col){
  	if(col.transform.tag=="plita"){
  		RaycastHit hit;
  		if(Physics.Raycast(transform.position,-Vector3.up,out hit,1))
  		if(col.transform.name!=hit.transform.name){
  			col.rigidbody.constraints = RigidbodyConstraints.None;
  			col.transform.tag = "Untagged";
  			col.rigidbody.AddRelativeTorque(Random.Range(-50,50),Random.Range(-50,50),Random.Range(-50,50));
  		}
  	}
  }

  public void Rest(){
  	// Reloads the current level by build index.
  	Application.LoadLevel(Application.loadedLevel);
  }

  public void Rest2(){
  	// Starts the black fade and reloads 2 s later.
  	hideQuadNewA = 1;
  	Invoke("Rest",2);
  }

  public void Reste(){
  	Application.Quit();
  }

  public void Rest2e(){
  	hideQuadNewA = 1;
  	// Blocks further pause toggling while the fade runs before quitting.
  	quiting=true;
  	Invoke("Reste",2); 
  }

  public void NewLev(){
  	// Loads the next build index.
  	Application.LoadLevel(Application.loadedLevel+1);
  }

}
