/*
 * Flies a helicopter from a throttle slider and an on-screen joystick. Each frame, Update eases a
 * throttle factor fwd toward the slider value, reads altitude from a downward raycast, writes
 * speed and altitude text, tilts the mesh with iTween and moves the transform. Collision and
 * trigger callbacks end the level: a hit on a missile, ground, building or water fails it, and a
 * slow entry into a landing trigger completes it. levelEndCount lets only the first ending run.
 * Brake-point triggers show the direction and handbrake buttons, whose UI callbacks set Brake and
 * flip forwardDirection.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HeliScript : MonoBehaviour {

	public Transform HeliObject, HeliMesh;
	public Slider accel;
	public AudioSource ExplosionSound;
	public AudioSource levelFailedSound;
	public AudioSource levelCompletedSound;
	public AudioSource aeroSound;
	public GameObject warningPanel;
	public GameObject moveJoystickObject;
	public GameObject explosion;
	public Text fwdRevText;
	private bool forwardDirection;
	public Text altitudeText;
	public Text speedText;

	private Joystick moveJoystick;
	/// <summary>
	/// This public static value changes meaning within a frame: partway through Update it holds the
	/// displayed kph, and at the end it holds fwd*10, the distance moved along local z.
	/// </summary>
	public static float speed;
	private bool grounded;
	private float distanceToGround;
	RaycastHit hit;
	private float fwd;
	public GameObject HandBrakeButton;
	public GameObject FwdRevButton;
	private bool Brake;
	private bool brakePoint;
	private float verticalSpeed;
	private int score;
	private int levelNo;
	float sp;

	/// <summary>
	/// Every ending path checks that this is zero and then increments it, so at most one
	/// LevelFailed or LevelCompleted coroutine starts.
	/// </summary>
	int levelEndCount;
	// Use this for initialization
	void Start () {

		grounded = false;

		speed = 0;
		Time.timeScale = 1f;

		moveJoystick = moveJoystickObject.GetComponent<Joystick>();

		forwardDirection = true;

		aeroSound.Play();
		Application.targetFrameRate = 100;
	}
	
	// Update is called once per frame
	void Update () {

		// The Lerp targets 1 rather than the slider value, so fwd can overshoot the slider. For
		// example, a slider of 0.5 at dt 0.01 gives t = 0.001, so fwd moves a thousandth of the
		// way to 1. The else branch then pulls fwd back toward 0.3 only while it exceeds the
		// slider.
		if(fwd < accel.value && !Brake)
		{
			fwd = Mathf.Lerp(fwd, 1, accel.value*Time.deltaTime*0.2f);
			if(!(brakePoint) || distanceToGround>1f)
			{
				FwdRevButton.SetActive(false);
				HandBrakeButton.SetActive(false);
			}
		}
		else
		{
			if(!Brake  && !brakePoint)
			{
				FwdRevButton.SetActive(false);
				HandBrakeButton.SetActive(false);
				if(fwd>accel.value)
				{
					fwd = Mathf.Lerp(fwd, 0.3f, Time.deltaTime);
				}
			}
		}
		// This runs after the hiding above, so inside a brake-point zone the buttons stay visible
		// whatever branch ran.
		if(brakePoint)
		{
			FwdRevButton.SetActive(true);
			HandBrakeButton.SetActive(true);
		}
		// While Brake is set, the first branch is skipped, so the slider cannot raise fwd and it
		// decays toward zero.
		if(Brake)
		{
			fwd = Mathf.Lerp(fwd, 0, Time.deltaTime);
		}

		// If the ray hits nothing, distanceToGround keeps last frame's value.
		if(Physics.Raycast(transform.position, -Vector3.up, out hit))
		{
			Debug.DrawRay(transform.localPosition, hit.point, Color.red);
			
			distanceToGround = hit.distance;
			distanceToGround = distanceToGround - 26.21f;
			
			grounded = true;
		}
		
		// Rounding then flooring keeps whole metres, so 12.87 shows as 12.
		distanceToGround = (float)Math.Round(distanceToGround,2);
		distanceToGround = Mathf.Floor(distanceToGround);
		
		speed = (float)Math.Round(speed,2);
		// Rounded to two decimals then scaled by 100 and floored, so a raw 0.437 shows as 43; this
		// overwrites the static speed until the end of Update recomputes it from fwd.
		speed = speed*100;
		speed = Mathf.Floor(speed);

		Debug.Log("distanceToGround : "+distanceToGround+"Speed "+ speed*100);
		speedText.text = speed.ToString()+" kph";
		altitudeText.text = distanceToGround.ToString()+" m";
		
		// The absolute values only test whether the stick is off centre in either axis.
		Vector2 push= new Vector2(Mathf.Abs(moveJoystick.GetPosition().x),Mathf.Abs(moveJoystick.GetPosition().y));
		
		if (push.x != 0 || push.y != 0)
		{
			// Turning needs fwd above 0.2, which also keeps the 5*x/fwd yaw term bounded, and
			// turning slows as speed rises. For example, x = -0.5 and fwd = 0.25 give Lerp(0, -10,
			// 0.01), about -0.1 degrees per frame. Above 10 m the mesh rolls; lower down it yaws.
			if(moveJoystick.GetPosition().x < -0.3f && fwd>0.2f)
			{
				if(distanceToGround>10)
				{
					iTween.RotateTo(HeliMesh.gameObject, iTween.Hash("z",10, "time",4, "easetype",iTween.EaseType.easeOutExpo,"islocal",true));
				}else
				{
					iTween.RotateTo(HeliMesh.gameObject, iTween.Hash("y",-5, "time",4, "easetype",iTween.EaseType.easeOutExpo,"islocal",true));
				}
				transform.Rotate(0, Mathf.Lerp(0,5 * moveJoystick.GetPosition().x/fwd, Time.deltaTime), 0);
			}else if(moveJoystick.GetPosition().x > 0.1f && fwd>0.2f)
			{
				if(distanceToGround>10)
				{
					iTween.RotateTo(HeliMesh.gameObject, iTween.Hash("z",-10, "time",4,"easetype",iTween.EaseType.easeOutExpo,"islocal",true));
				}else
				{
					iTween.RotateTo(HeliMesh.gameObject, iTween.Hash("y",5, "time",4, "easetype",iTween.EaseType.easeOutExpo,"islocal",true));
				}
				transform.Rotate(0, Mathf.Lerp(0, 5 * moveJoystick.GetPosition().x/fwd, Time.deltaTime), 0);
			}else
			{
				iTween.RotateTo(HeliMesh.gameObject, iTween.Hash("z",0, "time", 2f,"easetype",iTween.EaseType.easeOutExpo,"islocal",true));
				iTween.RotateTo(HeliMesh.gameObject, iTween.Hash("y",0, "time", 2f,"easetype",iTween.EaseType.easeOutExpo,"islocal",true));
			}

			// Pushing up eases verticalSpeed toward -1.7 and moves the transform that far down
			// local y each frame. Above 200 m the body also noses over 25 degrees; otherwise it
			// levels.
			if(moveJoystick.GetPosition().y > 0.3f && !brakePoint && forwardDirection)
			{
				if(distanceToGround>200)
				{
					iTween.RotateTo(HeliObject.gameObject, iTween.Hash("x", 25, "time",4f,"easetype",iTween.EaseType.easeInOutQuad,"islocal",true));
				}else
				{
					iTween.RotateTo(HeliMesh.gameObject, iTween.Hash("z",0, "time",1.6f, "easetype",iTween.EaseType.linear,"islocal",true));
					iTween.RotateTo(HeliObject.gameObject, iTween.Hash("x", 0, "time",1.6f,"easetype",iTween.EaseType.linear,"islocal",true));
				}
				verticalSpeed = Mathf.Lerp(verticalSpeed, -1.7f, Time.deltaTime);
				transform.Translate(0, verticalSpeed, 0);
			}else if(moveJoystick.GetPosition().y < -0.3f && (distanceToGround >1 || speed>500) && forwardDirection && accel.value!=0)
		   {
					iTween.RotateTo(HeliObject.gameObject,
					                iTween.Hash("x", -25, "time", 4f, "easetype", iTween.EaseType.easeInOutQuad,"islocal",true));
					verticalSpeed = Mathf.Lerp(verticalSpeed, 1.7f, Time.deltaTime);
				
					transform.Translate(0, verticalSpeed, 0);
		   }else
				{
					iTween.RotateTo(HeliObject.gameObject, iTween.Hash("x", 0, "time", 2f,"easetype",iTween.EaseType.easeInOutQuad,"islocal",true));
				}
			
			// Q and E slide the transform sideways while rolling the mesh 20 degrees.
			if(Input.GetKey(KeyCode.Q))
			{
				iTween.RotateTo(HeliMesh.gameObject, iTween.Hash("z",20, "time",2, "easetype",iTween.EaseType.easeOutExpo,"islocal",true));
				transform.Translate(Mathf.Lerp(0,-0.09f,Time.time), 0, 0);
			}else if(Input.GetKey(KeyCode.E))
			{
				iTween.RotateTo(HeliMesh.gameObject, iTween.Hash("z",-20, "time",2, "easetype",iTween.EaseType.easeOutExpo,"islocal",true));
				transform.Translate(Mathf.Lerp(0,0.09f,Time.time), 0, 0);
			}
		}else
		{
			iTween.RotateTo(HeliMesh.gameObject, iTween.Hash("z",0 , "time",2f, "easetype",iTween.EaseType.linear,"islocal",true));
			iTween.RotateTo(HeliObject.gameObject, iTween.Hash("x", 0, "time",2f,"easetype",iTween.EaseType.linear,"islocal",true));
		}

		speed = fwd * 10;
		
		// Reverse moves at a fifth of the forward step.
		if(forwardDirection)
		{
			transform.Translate(0, 0, speed);
		}
		else
		{
			transform.Translate(0, 0, -speed*0.2f);
		}

		// Pitch tracks fwd, so the engine sound falls while braking.
		aeroSound.pitch = fwd;
		// sp keeps this frame's speed in the shown kph (fwd*1000), the unit of the landing check's 50.
		sp = speed*100;
	}

	public void HandBrakePressed()
	{
		Brake = true;
	}

	public void HandBrakeReleased()
	{
		Brake = false;
	}
	void OnCollisionEnter(Collision other)
	{
		Debug.Log (other.gameObject.name);
		// The missile branch also makes the rigidbody kinematic, which stops physics from moving
		// it.
		if(other.gameObject.CompareTag("Missile") && levelEndCount==0)
		{
			ExplosionSound.Play();
			Debug.Log("Missile lag gya");
					StartCoroutine("LevelFailed");
			levelEndCount++;
			rigidbody.isKinematic = true;
		}
		if ((other.gameObject.name == "Plane" || other.gameObject.tag == "Building") && levelEndCount==0)
		{
			// An explosion is spawned at every contact point before the level fails.
			foreach(ContactPoint contact in other.contacts)
			{
				print (contact.thisCollider.name + " hits " + contact.otherCollider.name);
				Debug.DrawRay(contact.point, contact.normal, Color.white);

				Instantiate(explosion, contact.point, Quaternion.identity);
			}
			StartCoroutine("LevelFailed");
			levelEndCount++;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.name == "Daylight Simple Water" && levelEndCount==0)
		{
			StartCoroutine("LevelFailed");
			levelEndCount++;
		}

		// brakePoint stays set until OnTriggerExit sees the same tag.
		if(other.gameObject.tag == "BrakePoint")
		{
			brakePoint = true;
		}
		// Completes only when the last frame's speed is under 50 kph, i.e. fwd below 0.05.
		if (other.gameObject.tag == "LandingPoint" && sp<50)
		{
			// Brake is set even when Complete ignores the call because the level has already
			// ended.
			Brake = true;
			levelNo = PlayerPrefs.GetInt("levelNumber");
			Complete();
		}
	}

	void Complete()
	{
		if(levelEndCount==0)
		{
			levelCompletedSound.Play();
							Debug.Log("completed");
				StartCoroutine("LevelCompleted");
			levelEndCount++;
		}
	}
	void OnTriggerExit(Collider other)
	{
		if (other.gameObject.tag == "BrakePoint")
		{
			brakePoint = false;
		}
	}
	
	IEnumerator LevelFailed()
	{
		levelFailedSound.Play();
		// The wait lets the failure sound play before the shared flag is set.
		yield return new WaitForSeconds(1f);
			GamePlayValues.isLevelFailed = true;
	}
	
	IEnumerator LevelCompleted()
	{
		yield return new WaitForSeconds(1f);
			GamePlayValues.islevelCompleted = true;
	}

	/// <summary>
	/// Update reads forwardDirection to pick forward or reverse movement and to gate climbing and
	/// descending.
	/// </summary>
	public void FwdRevSwitching()
	{
		forwardDirection = !forwardDirection;
		if (forwardDirection)
		{
			fwdRevText.text = "R"; 
		}
		else
		{
			fwdRevText.text = "D"; 
		}
	}
	/// <summary>
	/// Shows the warning panel for 3 seconds after a 1 second delay.
	/// </summary>
	IEnumerator ShowIndication()
	{
		yield return new WaitForSeconds (1f);

		warningPanel.SetActive (true);
		yield return new WaitForSeconds (3f);
		warningPanel.SetActive (false);
	}
}
