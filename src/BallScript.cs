using System;
using UnityEngine;

[Serializable]
public class BallScript : MonoBehaviour
{
	private Control mb;

	private bool ballOut;

	private AudioSource colWithWallSnd;

	private Transform nearPlane;

	private Light lt;

	public float newLtInt;

	public float startLtInt;

	public bool inTrig;

	private Transform nearPlaneDecLt;

	public bool inLunka;

	public Transform mineExp;

	private AudioSource mineSnd;

	public virtual void Start()
	{
		mb = (Control)GameObject.Find("BallMain").GetComponent(typeof(Control));
		colWithWallSnd = (AudioSource)transform.Find("CollideWithWallSnd").GetComponent(typeof(AudioSource));
		// TestY runs at once and then every second, so a ball dropping below the near plane is
		// noticed up to a second late.
		InvokeRepeating("TestY", 0, 1);
		nearPlane = (Transform)GameObject.Find("NearPlane").GetComponent(typeof(Transform));
		lt = light;
		newLtInt = lt.intensity;
		startLtInt = lt.intensity;
		nearPlaneDecLt = (Transform)GameObject.Find("NearPlaneDecLt").GetComponent(typeof(Transform));
		mineSnd = (AudioSource)GameObject.Find("MineSnd").GetComponent(typeof(AudioSource));
	}

	public virtual void FixedUpdate()
	{
		if (!rigidbody.isKinematic)
		{
			// Only speeds strictly between 0.001 and 0.1 are replaced: 0.05 becomes a downward
			// push of 0.1, while 0.001 or less is left alone.
			if (!(rigidbody.velocity.magnitude >= 0.1f))
			{
				if (!(rigidbody.velocity.magnitude <= 0.001f))
				{
					rigidbody.velocity = new Vector3(0, -0.1f, 0);
				}
			}
			// Nothing raises newLtInt again, so once the ball is below nearPlaneDecLt its light
			// keeps fading toward zero.
			if (!(transform.position.y >= nearPlaneDecLt.position.y))
			{
				newLtInt = 0;
			}
			// With a 0.02 s step, each call closes 1.4% of the remaining gap, so the fade is
			// gradual.
			lt.intensity = Mathf.Lerp(lt.intensity, newLtInt, Time.deltaTime * 0.7f);
		}
	}

	public virtual void TestY()
	{
		// ballOut latches, so ballsIn and lives change only once per ball, whether it drops out
		// here or hits a mine.
		if (!ballOut)
		{
			if (!(transform.position.y >= nearPlane.position.y))
			{
				ballOut = true;
				mb.ballsIn = mb.ballsIn + 1;
				// A ball with inLunka set gains one life, and any other ball costs two.
				if (inLunka)
				{
					mb.lives = mb.lives + 1;
				}
				else
				{
					mb.lives = mb.lives - 2;
				}
				rigidbody.velocity = Vector3.zero;
				// Once the body is kinematic, FixedUpdate skips its velocity and light steps.
				rigidbody.isKinematic = true;
				renderer.enabled = false;
				light.enabled = false;
			}
		}
	}

	public virtual void OnCollisionEnter(Collision col)
	{
		if (!(transform.position.y <= -7))
		{
			if (col.transform.tag == "ball")
			{
				// Skipped when the other ball's own source is already playing.
				if (!col.transform.audio.isPlaying)
				{
					// Volume grows with speed: at speed 15 and SFXVol 1 it is 0.5.
					audio.volume = rigidbody.velocity.magnitude / 30 * mb.SFXVol;
					audio.Play();
				}
			}
			else
			{
				if (col.transform.tag == "ballMain")
				{
					audio.volume = rigidbody.velocity.magnitude / 30 * mb.SFXVol;
					audio.Play();
				}
			}
		}
		if (!ballOut)
		{
			// A mine hit takes the ball out with the same counter changes as a missed ball, after
			// destroying the mine.
			if (col.transform.name == "Mine")
			{
				UnityEngine.Object.Instantiate(mineExp, col.transform.position + new Vector3(0, 1, 0), Quaternion.identity);
				mineSnd.transform.position = col.transform.position;
				mineSnd.volume = mb.SFXVol;
				mineSnd.Play();
				UnityEngine.Object.Destroy(col.gameObject);
				Vector3 pos = transform.position;
				pos.y = transform.position.y - 10;
				transform.position = pos;
				ballOut = true;
				mb.ballsIn = mb.ballsIn + 1;
				mb.lives = mb.lives - 2;
				rigidbody.velocity = Vector3.zero;
				rigidbody.isKinematic = true;
				renderer.enabled = false;
				light.enabled = false;
			}
		}
		if (col.transform.tag == "stolStenka")
		{
			colWithWallSnd.volume = rigidbody.velocity.magnitude / 30 * mb.SFXVol;
			colWithWallSnd.Play();
		}
		else
		{
			if (col.transform.tag == "StopRay")
			{
				colWithWallSnd.volume = rigidbody.velocity.magnitude / 30 * mb.SFXVol;
				colWithWallSnd.Play();
			}
		}
	}
}
