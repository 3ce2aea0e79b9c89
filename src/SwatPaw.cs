using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class SwatPaw : MonoBehaviour {
	
	public int swatArc = 160;			//the size of the arc it swipes through
	public int startSwatSpeed = 400;	//how fast it swings through its arc
	public int maxSwatSpeed = 1200;
	public float startSwatPower = 1;		//how powerful the walloping blow is
	public float maxSwatPower = 2;
	
	public Mesh rightPawMesh, leftPawMesh;	//paw meshes
	public Mesh rightPawOutlineMesh, leftPawOutlineMesh;	//outline paw meshes
	public GameObject outlineObj;			//the coloured outline paw object
	public BoxCollider thisBC;				//how we detect hits
	public soundClips swatAudios = new soundClips();			//the soundclips
		
	private int swatSpeed;					//how fast it swings through its arc
	private float swatPower;					//how powerful the walloping blow is
	
	private int defaultAng;		//the angle at which the paw swings
	private int startAng;		//start and end of the swatting arc
	private int endAng;
	private float startPosZ;		//z pos where paw can swat at prey
	private float rightPosX; 	//x pos for right and left side swings
	private float leftPosX; 
	private Vector3 defaultPos;	//original position where the paw rests
	
	private float posOffsetX;	//slide the forward swat to the side

	private int swatting = 0;	//1 if swatting left, 2 if swatting right, 3 if swatting forward
	private float pokeRot;		//paw rotation for next forward swat
	private int lastSwat = 2;	//1 if last swatted left, 2 if right	
	private List<GameObject> swattedObjs = new List<GameObject>();	//swatted prey objects (no doubling)
	private List<GameObject> swattedDmgObjs = new List<GameObject>();	//swatted breakable objects (no doubling)
	private int pawLayer;		//the paw layer
		
	private MeshRenderer thisMeshRenderer;		//references to MeshRenderers and MeshFilters
	private MeshFilter thisMeshFilter;
	private Transform thisTransform;		//reference to this transform
	public Rigidbody thisRigidbody;		//same as thisTransform, but for the Rigidbody
	public Collider thisCollider;		//this is used to reference collision
	
	private MeshFilter outlineMeshFilter;
	private MeshRenderer outlineMeshRenderer;
	
	private RoomManager roomManager;
	private AudioClip[] swatAudioList = new AudioClip[3];//list of audios stored here for convenience
	private AudioSource swatSound;		//access to audiosource
		
	private int sensitivityX;	//mouse acceleration horizontal sensitivity
	
	private bool triggerLDown = false;	//to prevent trigger from holding down
	private bool triggerRDown = false;	//to prevent trigger from holding down
	
	[HideInInspector] public bool pawsSwatted;		//this will override hints to not display

	// Use this for initialization
	public void Start () {
		
		swatSpeed = startSwatSpeed;
		swatPower = startSwatPower;
		
		defaultAng = (int)thisRigidbody.transform.localRotation.eulerAngles.y;
		// The arc is centred on the resting angle, so a rest of 180 with an arc of 160 gives a
		// start of 260 and an end of 100.
		startAng = defaultAng + (swatArc/2);
		endAng = defaultAng - (swatArc/2);
		
		defaultPos = thisRigidbody.transform.localPosition;
		startPosZ = -1;
		rightPosX = defaultPos.x;
		// The left side mirrors the right resting x across the parent's centre.
		leftPosX = -defaultPos.x;
		
		posOffsetX = 0.2f;
		
		pokeRot = 285;
		lastSwat = 2;
		
		pawLayer = LayerMask.NameToLayer("Paw");	
		
		thisMeshRenderer = (MeshRenderer)GetComponent(typeof(MeshRenderer));
		thisMeshFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
		thisTransform = transform;
		
		outlineMeshFilter = outlineObj.GetComponent(typeof(MeshFilter)) as MeshFilter;
		outlineMeshRenderer = outlineObj.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
		
		roomManager = LevelManager.roomManager;
		swatSound = GetComponent(typeof(AudioSource)) as AudioSource;
		
		//audio clips have been made public, stick them now in a list
		swatAudioList[0] = swatAudios.swatAudio1;
		swatAudioList[1] = swatAudios.swatAudio2;
		swatAudioList[2] = swatAudios.swatAudio3;
		
		// Defaults to 60 when no sensitivity has been saved.
		sensitivityX = PlayerPrefs.GetInt("Sensitivity",60);
		
		// The paw starts hidden with its collider off, so nothing can be hit before the first
		// swat.
		togglePaw(false);	//to prevent state when it first appears
		
	}
	
	// Update is called once per frame
	public void Update () {
	
		//every frame, update speeds
		swatSpeed = startSwatSpeed + LevelManager.modSSpeed * ((maxSwatSpeed - startSwatSpeed) / LevelManager.modIncr);
		swatPower = startSwatPower + LevelManager.modSPower * ((maxSwatPower - startSwatPower) / LevelManager.modIncr);
		// While timeScale is 0 the paw neither reads swat input nor moves.
		if (Time.timeScale != 0) {
		
		//if not swatting, check for input
		if (swatting == 0 && !roomManager.gameOver) {
		
			// triggerLDown stops a held trigger from starting swat after swat, and it clears only
			// once the button is released.
			if (ControlManager.currActions.SwatLeft.WasPressed && !triggerLDown) {
				// A left swat starts at endAng and rotates up toward startAng.
				thisRigidbody.transform.localRotation = Quaternion.Euler(0, endAng, 0);
				setPawPosX(leftPosX);
				thisMeshFilter.mesh = leftPawMesh;
				outlineMeshFilter.mesh = leftPawOutlineMesh;
				pokeRot = 75;
				swatting = 1;
				lastSwat = 1;
				togglePaw(true);
				// Picks one of the three clips at random, since the integer Random.Range excludes
				// its upper bound.
				swatSound.PlayOneShot(swatAudioList[UnityEngine.Random.Range(0, swatAudioList.Length)]);
				triggerLDown = true;
				pawsSwatted = true;
			} else if (ControlManager.currActions.SwatRight.WasPressed && !triggerRDown) {
				// A right swat starts at startAng and rotates down toward endAng.
				thisRigidbody.transform.localRotation = Quaternion.Euler(0, startAng, 0);
				setPawPosX(rightPosX);
				thisMeshFilter.mesh = rightPawMesh;
				outlineMeshFilter.mesh = rightPawOutlineMesh;
				pokeRot = 285;
				swatting = 2;
				lastSwat = 2;
				togglePaw(true);
				swatSound.PlayOneShot(swatAudioList[UnityEngine.Random.Range(0, swatAudioList.Length)]);
				triggerRDown = true;
				pawsSwatted = true;
			} else if ((ControlManager.currActions.SwatForward.WasPressed) || (ControlManager.currActions.SwatForwardL.WasPressed) || (ControlManager.currActions.SwatForwardR.WasPressed)) {
				if (ControlManager.currActions.SwatForwardL.WasPressed) {
					setPawPosX(leftPosX);
					thisMeshFilter.mesh = leftPawMesh;
					outlineMeshFilter.mesh = leftPawOutlineMesh;
					lastSwat = 1;
					pokeRot = 75;
				} else if (ControlManager.currActions.SwatForwardR.WasPressed) {
					setPawPosX(rightPosX);
					thisMeshFilter.mesh = rightPawMesh;
					outlineMeshFilter.mesh = rightPawOutlineMesh;
					lastSwat = 2;
					pokeRot = 285;
				}
				thisRigidbody.transform.localRotation = Quaternion.Euler(pokeRot, defaultAng, 0);
				setPawPosZ(startPosZ);
				// (-2 * lastSwat + 3) is +1 after a left swat and -1 after a right one, so the paw
				// slides posOffsetX in opposite directions for each side.
				setPawPosX(thisRigidbody.transform.localPosition.x + (-2 * lastSwat + 3) * posOffsetX);
				swatting = 3;
				togglePaw(true);
				pawsSwatted = true;
				swatSound.PlayOneShot(swatAudioList[UnityEngine.Random.Range(0, swatAudioList.Length)]);
			}
			
		} else if (Time.timeScale != 0) {
		
		switch (swatting) {
		
			//swat to the left
			case 1:
				// The swing stops once the next step would pass startAng, and the paw then snaps
				// back to rest.
				if (thisRigidbody.transform.localRotation.eulerAngles.y + swatSpeed*Time.deltaTime < startAng) {
					thisRigidbody.transform.Rotate(Vector3.up, swatSpeed*Time.deltaTime);
				} else {
					
					thisRigidbody.transform.localRotation = Quaternion.Euler(0, defaultAng, 0);
					swatting = 0;
					
					swattedObjs.Clear();	//empty the list after swatting
					ClearPlayObjList();		//reset the can be hit countdown
					
					togglePaw(false);
					
				}
			
			break;
			
			//swat to the right
			case 2:
				if (thisRigidbody.transform.localRotation.eulerAngles.y + -swatSpeed*Time.deltaTime > endAng) {
					thisRigidbody.transform.Rotate(Vector3.up, -swatSpeed*Time.deltaTime);
				} else {
				
					thisRigidbody.transform.localRotation = Quaternion.Euler(0, defaultAng, 0);
					swatting = 0;
					
					swattedObjs.Clear();	//empty the list after swatting
					ClearPlayObjList();		//reset the can be hit countdown
					
					togglePaw(false);
					
				}
			
			break;
		
			//swat forward
			case 3:
				swattedObjs.Clear();	//always reset the swatted list, since we can hit as long as we're forward
				// The paw extends until it is 0.25 past its rest z, and each step is capped at the
				// distance left to 0.26 past rest so it cannot overshoot far.
				if (thisRigidbody.transform.localPosition.z < defaultPos.z + 0.25f) {
					thisRigidbody.transform.Translate(new Vector3(-Mathf.Min(swatSpeed/100 * Time.deltaTime, Mathf.Abs(thisRigidbody.transform.localPosition.z - (defaultPos.z + 0.26f))), 0, 0));
				} else {
						//incorporate mouse movement
					if (lastSwat == 1) {
						// Only positive look input turns a left paw from 75 toward 0, and
						// sensitivityX sets how little input it takes to reach 0.
						float endRot = Mathf.Max(75 - 150*sensitivityX*Mathf.Max(ControlManager.currActions.LookHoriz.Value,0), 0);
						// Each frame eases pokeRot toward endRot by 10 * deltaTime of the gap,
						// which is about a sixth of it at 60 fps.
						pokeRot = pokeRot + (endRot - pokeRot)*Time.deltaTime * 10;
						thisRigidbody.transform.localRotation = Quaternion.Euler(pokeRot, defaultAng, 0);
					} else if (lastSwat == 2) {
						// This mirrors the left side: negative look input turns a right paw from
						// 285 toward 360.
						float endRot = Mathf.Min(285 - 150*sensitivityX*Mathf.Min(ControlManager.currActions.LookHoriz.Value,0), 360);
						pokeRot = pokeRot + (endRot - pokeRot)*Time.deltaTime * 10;
						thisRigidbody.transform.localRotation = Quaternion.Euler(pokeRot, defaultAng, 0);
					} 
					
					// The forward swat is held while any forward button is down, and releasing all
					// of them returns the paw to rest.
					if ( !((ControlManager.currActions.SwatForward.IsPressed) || (ControlManager.currActions.SwatForwardL.IsPressed) || (ControlManager.currActions.SwatForwardR.IsPressed) )) {
						
						thisRigidbody.transform.localRotation = Quaternion.Euler(0, defaultAng, 0);
						
						setPawPosZ(defaultPos.z);
						
						if (lastSwat == 1) {
							pokeRot = 75;
							setPawPosX(leftPosX);
						} else if (lastSwat == 2) {
							pokeRot = 285;
							setPawPosX(rightPosX);
						}
						
						swatting = 0;
						swattedObjs.Clear();	//empty the list after swatting
						ClearPlayObjList();		//reset the can be hit countdown
						
						togglePaw(false);
					}
				} 
				
			break;
			
			default: break;
		
		}
		}
		
		// These clear even during a swat, so a release mid-swat lets the next press start a new
		// swat.
		if (!ControlManager.currActions.SwatLeft.IsPressed) triggerLDown = false;
		if (!ControlManager.currActions.SwatRight.IsPressed) triggerRDown = false;
		}
		
	}
	
	//when the collider we swing becomes salient
	public void OnTriggerEnter (Collider col) {
		
		
		//if we hit a breakable vase or otherwise damageable object 
		//object CANT be used for flatmates
		//we pass all breakable objects hit through this function; since damage function doubles, 
		//get around doubling by referencing a separate list
		//this list stores the objects, permanently
		if (swatting != 0)  {
			// Breakable objects are recorded once per swat, and ClearPlayObjList later sets their
			// canBeHit back to true.
			if (col.gameObject.CompareTag("DamageableObject")) {
				if (col.attachedRigidbody != null) {
					if (!swattedDmgObjs.Contains(col.attachedRigidbody.gameObject)) {
						swattedDmgObjs.Add(col.attachedRigidbody.gameObject);
					}
				}			

			}
		}
		
		//both damageableobject and flatmate can't be damaged repeatedly when this swat occurs
		//use the prey list instead
		
		//only valid prey/flatmate objects - not in the foreground already
		if (swatting != 0) {
			if ((col.gameObject.layer == (int)AltetiaLayers.MOVABLE_ITEMS) || (col.gameObject.layer == (int)AltetiaLayers.REACTABLE_OBJECTS)) {			
				if (col.attachedRigidbody != null) {	//some objects have nonscaled colliders, ie the fish plant tank (exclude those)
					if (!swattedObjs.Contains(col.attachedRigidbody.gameObject)) {			//the object was not hit already
						// A hit counts only when nothing in physLayerMask lies between the object
						// and the paw's parent.
						if (!Physics.Linecast(col.transform.position, transform.parent.position, roomManager.physLayerMask)) {	//the object is not obscured by anything else
						
		
							var objMass = col.attachedRigidbody.mass;
							// A mass of 1 gives 6.316 + 3.684 = 10 times swatPower, and each extra
							// unit of mass adds 3.684.
							var objSPower = swatPower * (6.316f + objMass * 3.684f);		//proportional increase in swallop based on mass
							
							//forward swipe direction, flattened to the ground plane
							var objVec = new Vector3(thisTransform.parent.forward.x, 0, thisTransform.parent.forward.z);
							
							//thought: make spinning wool balls extremely hittable
							if (col.CompareTag("SpinnerBall")) objSPower *= 5;
							
							// The body is recorded before any force is added, so several of its
							// colliders cannot push it twice in one swat.
							swattedObjs.Add(col.attachedRigidbody.gameObject);
							
							//make physics objects nonkinematic
							if (col.gameObject.CompareTag("PhysObj")) {
								// Kinematic bodies ignore AddForce, so PhysObj bodies are released
								// first.
								col.attachedRigidbody.isKinematic = false;
							}
							
							//switch the swatforce based on the swat
							switch (swatting) {
							
							//swat left
							case 1:
								// The upward impulse equals the mass clamped to 0..20, which gives
								// about one unit of upward speed for bodies up to mass 20.
								col.attachedRigidbody.AddForce((thisTransform.parent.right * objSPower) + (Vector3.up * Mathf.Clamp(objMass, 0, 20)), ForceMode.Impulse);
							break;
							
							//swat right
							case 2:
								col.attachedRigidbody.AddForce((-thisTransform.parent.right * objSPower) + (Vector3.up * Mathf.Clamp(objMass, 0, 20)), ForceMode.Impulse);
							break;
							
							//swat forwards
							case 3:
								//apply the force once fully in an arc, not while sweeping forward
								if (thisRigidbody.transform.localPosition.z < defaultPos.z) {
									// While the paw is still extending, the hit goes straight
									// along the flattened forward direction.
									col.attachedRigidbody.AddForce(objVec * objSPower, ForceMode.Impulse);
								} else {
									//force; max out at slightly less than 180 degrees
									//use a quarter for direction in x, use horizontal analog movements for the x direction, use vertical mvmts for z
									col.attachedRigidbody.AddForce(
										((Mathf.Clamp(ControlManager.currActions.LookHoriz.Value, -2, 2) * ((objSPower * 0.75f) / 2)) + (ControlManager.currActions.MoveHoriz.Value * (objSPower * 0.25f))) * thisTransform.parent.gameObject.transform.right, ForceMode.Impulse
									);
									// Only forward move input adds push, because backward input is
									// clamped to zero.
									col.attachedRigidbody.AddForce(Mathf.Clamp(ControlManager.currActions.MoveVert.Value, 0, 1) * (objSPower / 2) * objVec, ForceMode.Impulse);
									//pull forward slightly based on the look up/down axis
									col.attachedRigidbody.AddForce(Mathf.Clamp(ControlManager.currActions.LookVert.Value, -2, 2) * (objSPower / 4) * thisTransform.parent.gameObject.transform.up, ForceMode.Impulse);
								}
							break;
							
							default:
							break;
							
							}
						
						}				
					}
				}
				
				
			}
		}
		
		
	}
	
	//set the x axis of the paw's local position
	private void setPawPosX(float x) {
		Vector3 pos = thisRigidbody.transform.localPosition;
		pos.x = x;
		thisRigidbody.transform.localPosition = pos;
	}
	
	//set the z axis of the paw's local position
	private void setPawPosZ(float z) {
		Vector3 pos = thisRigidbody.transform.localPosition;
		pos.z = z;
		thisRigidbody.transform.localPosition = pos;
	}
	
	//turn on and off paw visibility and collider
	public void togglePaw(bool on) {

		thisMeshRenderer.enabled = on;
		outlineMeshRenderer.enabled = on;
		thisBC.enabled = on;
	}
	
	//this will empty and reset the can be hit countdown
	public void ClearPlayObjList() {
		// Null entries are skipped, since destroyed objects compare equal to null in Unity.
		for (int i = 0; i < swattedDmgObjs.Count; i++) {
			if (swattedDmgObjs[i] != null) {
				if ((DamageableObject)swattedDmgObjs[i].GetComponent(typeof(DamageableObject)) != null) {
					((DamageableObject)swattedDmgObjs[i].GetComponent(typeof(DamageableObject))).canBeHit = true;
				}
			}
		}	//onto the next swat
		// The list is emptied so the next swat can record the same objects again.
		swattedDmgObjs.Clear();	
	}
}
