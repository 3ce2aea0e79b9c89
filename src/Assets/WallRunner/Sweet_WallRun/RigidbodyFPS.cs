/*
 * Drives a first-person player body through a Rigidbody, using a state machine (STANDING, WALKING,
 * JUMPING, CROUCHING, CROUCHWALKING) that Update runs on InControl action input. Update picks the
 * state, the speed and the jumps, and shapes the collider and camera height. FixedUpdate turns the
 * stick input and the chosen speed into velocity changes and applies its own gravity. Ground
 * contact arrives from outside through setGrounded and SetJumpAssistTimer. These end jumps and
 * open a short window in which a jump is still allowed after leaving the ground.
 */
using InControl;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(Rigidbody), typeof(CapsuleCollider))]
public class RigidbodyFPS : MonoBehaviour
{

	[Header("= Movement =")]
	public float startSpeed;
	public float maxSpeed = 10;
	public float gravity = 10.0f;
	public float maxVelocityChange = 10.0f;
	public float jumpHeight = 2.0f;
	public int maxJumpHeight = 4;

	bool grounded = false;
	float jumpAssistTimer = 0f;

	float speed;
	float sprintSpeed;
	float autoSprintTimer;
	public float autoSprintMax = 6f;

	bool jumping = false;

	bool jumpCancelled = false;
	float jumpTimer = 0f;
	bool forwardJump = false;
	float crouchTime = 0f;

	Vector3 jumpVec;

	float crouchSpeed;
	float moveSpeed;
	float lastMoveHoriz;
	float lastMoveVert;
	Vector3 lastCamForward;
	float lastLookHoriz;

	[Header("= Bobbing/Crouching =")]
	public Camera FPSCamera;
	public float bobbingSpeed = 0.4f;
	public float bobbingSpeedSlow = 0.2f;
	public float bobbingAmount = 0.05f;
	public bool crouchToggle;

	[Header("= Physics =")]
	public LayerMask checkLayers;
	public CapsuleCollider thisCollider;
	public Rigidbody thisRB;

	float cameraDefaultY;
	float cameraCrouchY;

	float crouchAmount = 0.5f;
	float crouchOffset = 0;
	float bobbingOffset = 0;
	float bobTimer = 0f;

	Vector3 jumpDir;

	public States currState;
	public States prevState;

	public GameObject baseCollider;
	float airborneTimer;

	[Header("= Audio =")]
	public AudioSource soundSource;
	public AudioClip jumpSound;

	[Header("= Debug =")]
	public bool debugMode;
	public bool forceSpawn;
	public string forceSpawnName;
	public LayerMask phyObjLinecastLayers;


	void Start()
	{
		prevState = States.STANDING;
		currState = States.STANDING;
		thisRB.freezeRotation = true;
		thisRB.useGravity = false;

		// Speed grows linearly with the level's move modifier. For example, startSpeed 5, maxSpeed
		// 10, modIncr 5 and modMove 2 give 5 + 2 * (5 / 5) = 7, so sprint is 14 and crouch is 3.5.
		// Update recomputes all three every frame.
		moveSpeed = startSpeed + LevelManager.modMove * ((maxSpeed - startSpeed) / LevelManager.modIncr);
		sprintSpeed = moveSpeed * 2;
		crouchSpeed = moveSpeed / 2;

		speed = moveSpeed;

		cameraDefaultY = FPSCamera.transform.localPosition.y;
		cameraCrouchY = -0.5f;
		crouchOffset = 0;
		bobbingOffset = 0;
		crouchToggle = PlayerPrefs.GetInt("CrouchToggle", 0) == 1 ? true : false;

		lastCamForward = FPSCamera.transform.forward;
		lastLookHoriz = ControlManager.currActions.LookHoriz.Value;
	}

	void Update()
	{
		// Clears pitch, then roll, so the body only ever yaws. Pitch belongs to the camera.
		Quaternion rot = transform.rotation; 
		Vector3 euler = rot.eulerAngles; 
		euler.x = 0; 
		rot.eulerAngles = euler; 
		transform.rotation = rot;

		rot = transform.rotation;
		euler = rot.eulerAngles;
		euler.z = 0;
		rot.eulerAngles = euler;
		transform.rotation = rot;

		// Gamepad input always uses toggle crouch. Keyboard and mouse fall back to the saved
		// preference.
		if (ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource")
			crouchToggle = true;
		else if (ControlManager.currActions.LastInputType.ToString() == "KeyBindingSource" || ControlManager.currActions.LastInputType.ToString() == "MouseBindingSource")
			crouchToggle = PlayerPrefs.GetInt("CrouchToggle", 0) == 1 ? true : false;

		moveSpeed = startSpeed + LevelManager.modMove * ((maxSpeed - startSpeed) / LevelManager.modIncr);
		sprintSpeed = moveSpeed * 2;
		crouchSpeed = moveSpeed / 2;
		bobbingSpeed = moveSpeed * 2;
		bobbingSpeedSlow = bobbingSpeed / 2;

		// Scales with the physics gravity, so it stays positive while Physics.gravity.y is
		// negative. FixedUpdate applies it by hand because Start turns off the Rigidbody's own
		// gravity.
		gravity = Physics.gravity.y * -3.058104f;

		// Equals 2.5 at the default -9.81, and grows as gravity weakens.
		jumpHeight = 2.5f * (-9.81f /Physics.gravity.y);

		if (!LevelManager.roomManager.paused)
		{
			//START OF INPUT CONTROLLER
			if (!grounded && jumpAssistTimer == 0 && currState != States.JUMPING)
			{
				crouchTime = 0;
				prevState = currState;
				currState = States.JUMPING;
			}

			switch (currState)
			{
				#region standing
				case States.STANDING:
					// Auto-sprint decays at five times real time while standing. Only WALKING
					// builds it up.
					if (!(autoSprintTimer <= 0))
						autoSprintTimer -= 5.0f * Time.deltaTime;
					else
						autoSprintTimer = 0;

					CrouchPlayer(1);

					if (ControlManager.currActions.MoveHoriz.Value != 0f || ControlManager.currActions.MoveVert.Value != 0f)
					{
						speed = moveSpeed;
						prevState = currState;
						currState = States.WALKING;
					}
					else if (ControlManager.currActions.Crouch.WasPressed)
					{
						speed = crouchSpeed;
						crouchTime = 0;
						prevState = currState;
						currState = States.CROUCHING;
					}
					else if(grounded || !(jumpAssistTimer <= 0f))
						if (ControlManager.currActions.Jump.WasPressed && !jumping)
							Jump(new Vector3(0, CalculateJumpVerticalSpeed(), 0));

					break;
				#endregion
				#region walking
				case States.WALKING:
					// MoveVert is negated when it becomes forward velocity, so a value below -0.9
					// with little sideways input means pushing almost straight ahead. That charges
					// auto-sprint up to autoSprintMax.
					if (ControlManager.currActions.MoveVert.Value < -0.9f && ControlManager.currActions.MoveHoriz.Value > -0.5f && ControlManager.currActions.MoveHoriz.Value < 0.5f)
						autoSprintTimer = Mathf.Min(autoSprintTimer + Time.deltaTime, autoSprintMax);
					else if (!(autoSprintTimer <= 0))
						autoSprintTimer -= 5.0f * Time.deltaTime;
					else
						autoSprintTimer = 0;

					CrouchPlayer(1);

					if(ControlManager.currActions.MoveHoriz.Value == 0f && ControlManager.currActions.MoveVert.Value == 0f)
					{
						prevState = currState;
						currState = States.STANDING;
					}
					else
					{
						if(grounded || !(jumpAssistTimer <= 0f))
							if (ControlManager.currActions.Jump.WasPressed && !jumping)
							{
								// The horizontal push follows the camera, not the body, and the
								// vertical speed depends on camera pitch through
								// CalculateJumpVerticalSpeed.
								jumpVec = new Vector3(FPSCamera.transform.forward.x * 10, CalculateJumpVerticalSpeed(), FPSCamera.transform.forward.z * 10);
								Jump(jumpVec);
								// Negative MoveVert means forward. FixedUpdate then boosts
								// horizontal target velocity by 1.5 until landing.
								forwardJump = ControlManager.currActions.MoveVert.Value < 0 ? true : false;
							}
							else if (ControlManager.currActions.Crouch.WasPressed)
							{
								speed = crouchSpeed;
								crouchTime = 0;
								prevState = currState;
								currState = States.CROUCHWALKING;
							}
					}

					break;
				#endregion
				#region jumping
				case States.JUMPING:
					CrouchPlayer(1);

					if (jumping)
						jumpTimer += Time.deltaTime;

					airborneTimer += Time.deltaTime;

					// Variable jump height: once a jump has lasted past 0.12 s, letting go of Jump
					// halves the current vertical velocity. jumpCancelled makes this happen at
					// most once per jump, and setGrounded clears it.
					if (!jumpCancelled && !(jumpTimer <= 0.12f))
					{
						if (!ControlManager.currActions.Jump.IsPressed)
						{
							thisRB.velocity = new Vector3(thisRB.velocity.x, thisRB.velocity.y / 2, thisRB.velocity.z);
							jumpCancelled = true;
							jumpTimer = 0f;
						}
					}

					break;
				#endregion
				#region crouching
				case States.CROUCHING:
					autoSprintTimer = 0;
					CrouchPlayer(-1);

					if ((!crouchToggle && ControlManager.currActions.Crouch.WasReleased) || (crouchToggle && ControlManager.currActions.Crouch.WasPressed) || (!crouchToggle && !ControlManager.currActions.Crouch.IsPressed))
						if (!Physics.Raycast(transform.TransformPoint(thisCollider.center), Vector3.up, Mathf.Abs(thisCollider.center.y) + (thisCollider.height / 2), checkLayers))
						{
							crouchTime = 0;
							prevState = currState;
							currState = States.STANDING;
							// Leaves the switch at once, so no move or jump input is handled on
							// the frame crouching ends.
							break;
						}

					if (ControlManager.currActions.MoveHoriz.Value != 0 || ControlManager.currActions.MoveVert.Value != 0)
					{
						prevState = currState;
						currState = States.CROUCHWALKING;
					}
					else
					{
						if(grounded || !(jumpAssistTimer <= 0f))
							if (ControlManager.currActions.Jump.WasPressed && !jumping)
							{
								jumpVec = new Vector3(FPSCamera.transform.forward.x * 10, CalculateJumpVerticalSpeed(), FPSCamera.transform.forward.z * 10);
								Jump(jumpVec);
								forwardJump = ControlManager.currActions.MoveHoriz.Value < 0 ? true : false;
							}
							else
								crouchTime = Mathf.Min(crouchTime + Time.deltaTime, 1.0f);
					}

					break;
				#endregion
				#region crouchwalking
				case States.CROUCHWALKING:
					if (!(autoSprintTimer <= 0))
						autoSprintTimer -= 5.0f * Time.deltaTime;
					else
						autoSprintTimer = 0;

					CrouchPlayer(-1);

					// Stopping returns to CROUCHING, but the stand-up check below still runs this
					// frame and can override it with WALKING.
					if (ControlManager.currActions.MoveHoriz.Value == 0f && ControlManager.currActions.MoveVert.Value == 0f)
					{
						prevState = currState;
						currState = States.CROUCHING;
					}

					if ((!crouchToggle && ControlManager.currActions.Crouch.WasReleased) || (crouchToggle && ControlManager.currActions.Crouch.WasPressed) || (!crouchToggle && !ControlManager.currActions.Crouch.IsPressed))
						if (!Physics.Raycast(transform.TransformPoint(thisCollider.center), Vector3.up, Mathf.Abs(thisCollider.center.y) + (thisCollider.height / 2), checkLayers))
						{
							speed = moveSpeed;
							crouchTime = 0;
							prevState = currState;
							currState = States.WALKING;
							break;
						}

					// A crouched jump needs the same headroom check as standing up, and it
					// launches straight up without forward push.
					if (grounded || !(jumpAssistTimer <= 0f))
						if (ControlManager.currActions.Jump.WasPressed && !jumping)
							if (!Physics.Raycast(transform.TransformPoint(thisCollider.center), Vector3.up, Mathf.Abs(thisCollider.center.y) + (thisCollider.height / 2), checkLayers))
								Jump(new Vector3(0, CalculateJumpVerticalSpeed(), 0));

					break;
					#endregion
			}

			if (currState != States.JUMPING)
				BobCamera();

			UpdateCamera();
		}

		// Runs every frame once three seconds of JUMPING pass outside a tutorial. The airborne
		// timer only resets on landing, so the saved stat flag keeps the notification and random
		// unlock to once. The platform unlock is guarded separately by its own achieved flag.
		if (airborneTimer >= 3f && LevelManager.roomManager != null && !LevelManager.roomManager.isTutorial)
		{
			if (GameManager.saveData.statInts["A_AIRBORNE_3_SECONDS"] == 0)
			{
				GameManager.saveData.statInts["A_AIRBORNE_3_SECONDS"] = 1;
				GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[24]);
				GameManager.UnlockRandomCat();
			}

			if (SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[24].achievementAchieved)
				SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[24]);
		}

		// Counts the jump-assist window down. If it steps below zero, the next frame snaps it to
		// exactly 0, which the JUMPING check at the top of Update compares against.
		if (!(jumpAssistTimer <= 0))
			jumpAssistTimer -= Time.deltaTime;
		else
			jumpAssistTimer = 0;

		//END OF INPUT CONTROLLER
	}

	void FixedUpdate()
	{
		// Turning the view more than 10 degrees horizontally between physics steps cancels
		// auto-sprint.
		if (Vector3.Angle(new Vector3(lastCamForward.x, 0, lastCamForward.z), new Vector3(FPSCamera.transform.forward.x, 0, FPSCamera.transform.forward.z)) > 10)
			autoSprintTimer = 0;

		// Input is averaged with the previous step's values to soften sudden changes. MoveVert is
		// negated onto local z.
		Vector3 targetVelocity = new Vector3(Mathf.Lerp(lastMoveHoriz, ControlManager.currActions.MoveHoriz.Value, 0.5f), 0, -Mathf.Lerp(lastMoveVert, ControlManager.currActions.MoveVert.Value, 0.5f));

		if (targetVelocity.magnitude > 1)
			targetVelocity.Normalize();

		targetVelocity = transform.TransformDirection(targetVelocity);
		// Auto-sprint scales speed up to double, capped at maxSpeed - 1. For example, speed 7 with
		// a full timer gives 14, capped at 9 when maxSpeed is 10.
		targetVelocity *= Mathf.Min((speed * (1 + autoSprintTimer / autoSprintMax)), maxSpeed - 1);

		if (forwardJump)
		{
			targetVelocity.x = targetVelocity.x * 1.5f;
			targetVelocity.z = targetVelocity.z * 1.5f;
		}

		Vector3 currentVelocity = thisRB.velocity;

		Vector3 velocityChange = targetVelocity - currentVelocity;
		velocityChange.x = Mathf.Clamp(velocityChange.x, -maxVelocityChange, maxVelocityChange);
		velocityChange.z = Mathf.Clamp(velocityChange.z, -maxVelocityChange, maxVelocityChange);
		// Only horizontal velocity is steered. Vertical motion is left to jumps and the manual
		// gravity force.
		velocityChange.y = 0;

		if (targetVelocity.magnitude > 0)
			thisRB.AddForce(velocityChange, ForceMode.VelocityChange);
		else if (currentVelocity.magnitude > 1)
			thisRB.AddForce(velocityChange * (autoSprintMax - autoSprintTimer), ForceMode.Impulse);
		else
			thisRB.AddForce(velocityChange, ForceMode.VelocityChange);

		thisRB.AddForce(new Vector3(0, -gravity * thisRB.mass, 0));

		lastMoveVert = ControlManager.currActions.MoveVert.Value;
		lastMoveHoriz = ControlManager.currActions.MoveHoriz.Value;
		lastCamForward = FPSCamera.transform.forward;
		lastLookHoriz = ControlManager.currActions.LookHoriz.Value;
	}

	public virtual void Jump(Vector3 jForce)
	{
		// The base collider is disabled for 0.1 s so it does not hold the body down at take-off.
		// ReactivateBase turns it back on.
		baseCollider.SetActive(false);
		StartCoroutine(ReactivateBase());
		// Vertical velocity is zeroed first, so jump height does not depend on falling or rising
		// speed at the moment of the jump.
		thisRB.velocity = new Vector3(thisRB.velocity.x, 0, thisRB.velocity.z);
		thisRB.AddForce(jForce, ForceMode.VelocityChange);
		soundSource.PlayOneShot(jumpSound);
		prevState = currState;
		currState = States.JUMPING;
		jumping = true;
		// Jumping ends the coyote window, and SetJumpAssistTimer ignores new windows until
		// setGrounded clears jumping.
		jumpAssistTimer = 0f;
		grounded = false;
	}

	public System.Collections.IEnumerator ReactivateBase()
	{
		yield return new WaitForSeconds(0.1f);
		baseCollider.SetActive(true);
	}

	public virtual float CalculateJumpVerticalSpeed()
	{
		float newJumpHeight = jumpHeight + LevelManager.modJump * ((maxJumpHeight - jumpHeight) / LevelManager.modIncr);
		// v = sqrt(3 * (height + pitch bonus) * gravity). The bonus is 2.25 * forward.y squared
		// when looking up, and never below 0.3. At default gravity (about 30) and level look:
		// sqrt(3 * 2.8 * 30) ≈ 15.9; looking straight up: sqrt(3 * 4.75 * 30) ≈ 20.7.
		return Mathf.Sqrt(3f * (newJumpHeight + Mathf.Max(0.3f, Mathf.Sign(FPSCamera.transform.forward.y) * 2.25f * Mathf.Pow(FPSCamera.transform.forward.y, 2f))) * gravity);
	}

	public void setGrounded(bool val)
	{
		// Only changes matter. A landing while JUMPING resets all per-jump state and returns to
		// STANDING.
		if (grounded == val)
			return;

		if (currState == States.JUMPING)
		{
			if (val && !grounded)
			{
				crouchTime = 0;
				prevState = currState;
				currState = States.STANDING;
				jumpCancelled = false;
				jumpTimer = 0f;
				forwardJump = false;
				airborneTimer = 0;
				jumping = false;
			}
		}

		grounded = val;
	}

	public void SetJumpAssistTimer(float dur)
	{
		if (!jumping)
			jumpAssistTimer = dur;
	}

	public virtual void CrouchPlayer(int dir)
	{
		if (dir == -1)
		{
			// The collider switches between exactly 1 and crouchAmount (0.5) by equality tests, so
			// it must start at height 1. Moving the centre down by half the change keeps the
			// capsule's bottom in place.
			if (thisCollider.height == 1f)
			{
				thisCollider.height = thisCollider.height - crouchAmount;
				thisCollider.center = thisCollider.center - new Vector3(0, crouchAmount * 1f / 2f, 0);
			}

			if (!(crouchOffset <= cameraCrouchY))
				crouchOffset = Mathf.Max(cameraCrouchY, crouchOffset - (crouchAmount * Time.deltaTime * 8));
		}
		else if (dir == 1)
			if (!Physics.Raycast(transform.TransformPoint(thisCollider.center), Vector3.up, Mathf.Abs(thisCollider.center.y) + (thisCollider.height / 2), checkLayers))
			{
				if (thisCollider.height == crouchAmount)
				{
					thisCollider.height = thisCollider.height + crouchAmount;
					thisCollider.center = thisCollider.center + new Vector3(0, crouchAmount * 1f / 2f, 0);
				}

				if (!(crouchOffset >= 0))
					crouchOffset = Mathf.Min(0, crouchOffset + (crouchAmount * Time.deltaTime * 8));
			}
	}

	public virtual void BobCamera()
	{
		float waveSlice = 0;

		float moveHorizontal = ControlManager.currActions.MoveHoriz.Value;
		float moveVertical = -ControlManager.currActions.MoveVert.Value;

		// Crouch-walking bobs at half speed. Update derives both speeds from moveSpeed every
		// frame, overwriting inspector values.
		float bobSpeed = currState != States.CROUCHWALKING ? bobbingSpeed : bobbingSpeedSlow;

		if (Mathf.Abs(moveHorizontal) == 0 && Mathf.Abs(moveVertical) == 0)
			bobTimer = 0;
		else
		{
			// The sine is sampled before advancing, and the timer wraps at 2π. With no input the
			// timer resets to 0, so bobbing restarts from the middle of the wave.
			waveSlice = Mathf.Sin(bobTimer);
			bobTimer += bobSpeed * Time.deltaTime;

			if (bobTimer > Mathf.PI * 2)
				bobTimer = bobTimer - (Mathf.PI * 2);
		}

		if (waveSlice != 0)
		{
			float translateChange = waveSlice * bobbingAmount;
			// Bob amplitude follows input strength, capped at full bobbingAmount even on
			// diagonals.
			float totalAxes = Mathf.Abs(moveHorizontal) + Mathf.Abs(moveVertical);
			totalAxes = Mathf.Clamp(totalAxes, 0f, 1f);
			translateChange = totalAxes * translateChange;
			bobbingOffset = translateChange;
		}
		else
			bobbingOffset = 0;
	}

	public virtual void UpdateCamera()
	{
		// The crouch and bob offsets are separate fields added to the resting height, so neither
		// effect overwrites the other.
		float targetY = cameraDefaultY + crouchOffset + bobbingOffset;
		FPSCamera.transform.localPosition = new Vector3(FPSCamera.transform.localPosition.x, targetY, FPSCamera.transform.localPosition.z);
	}

	void OnCollisionEnter(Collision col)
	{
		bool colPointsHigh = true;

		foreach (ContactPoint p in col.contacts)
			if(p.point.y < (transform.position - (thisCollider.bounds.extents.y * Vector3.up)).y + 0.1f)
				colPointsHigh = false;

		// Any contact with layer 14 cancels auto-sprint. Layer 10 cancels it only when every
		// contact is high, so ordinary floor contacts on that layer do not.
		if (col.gameObject.layer == 14 || ( col.gameObject.layer == 10 && colPointsHigh == true))
			autoSprintTimer = 0;
	}

	public virtual void OnTriggerStay() { }
}
