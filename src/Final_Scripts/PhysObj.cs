/*
 * Drives a scoreable physics prop. It stops being kinematic when touched, can shatter into pieces
 * on a hard impact, and reports itself to the room manager when it lands on the floor or on a
 * counted prop near the floor. Start caches values and starts Init, which waits for the room
 * manager and then calls SetRenderers every second. SetRenderers hides props more than 70 units
 * away in the horizontal plane. CountObject plays a random clip, handles photo unlocks and sends
 * the points; hasBeenCounted makes it report once per prop.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Three sounds for counting, one of them picked at random, and one hit sound, grouped for the
/// inspector.
/// </summary>
[System.Serializable]
public class audioClips {
	public AudioClip audio1;
	public AudioClip audio2;
	public AudioClip audio3;
	public AudioClip hitAudio1;
}

[System.Serializable]
public class PhysObj : MonoBehaviour {
	
	public bool overrideName;
	public string objNameOR = null;
	
	string objName;
	
	/// <summary>
	/// Copied into pointValue in Start; CountObject multiplies pointValue.
	/// </summary>
	[HideInInspector]
	public int basePointValue = 100;
	[HideInInspector]
	public int pointValue;
	public int dollarValue;
	/// <summary>
	/// Start turns 0 into 1.
	/// </summary>
	public int numValue = 1;
	public ObjectManager.objTypes objType;
	[HideInInspector]
	public string objTypeStr;
	public bool isBreakable;
	public GameObject breakPieces;
	GameObject tempBreakPieces;
	
	/// <summary>
	/// Prevents a second break once shattering has begun.
	/// </summary>
	bool broken = false;
	
	/// <summary>
	/// The minimum relative collision speed that can break the prop.
	/// </summary>
	public float breakForce = 7;
	
	public audioClips audios = new audioClips();
	public AudioClip breakSound;
	
	public Vector3 massCenter;
	
	public Rigidbody thisRB;
	
	AudioClip[] audioList = new AudioClip[3];
	
	/// <summary>
	/// Set by CountObject so a prop reports its points once. A counted prop also lets other props
	/// that land on it be counted.
	/// </summary>
	[HideInInspector]
	public bool hasBeenCounted = false;

	/// <summary>
	/// The spawn position. A prop must have moved at least 1.5 units from it to be counted by
	/// landing on another prop.
	/// </summary>
	[HideInInspector]
	Vector3 startPos;
	
	public bool isPhoto;
	public PhotoFrame photoScript;
	
	public GameObject interactParticles;
	public Material colorMat;
	public Material transparentMat;
	
	public Material outlineMat;
	public Material transparentOutlineMat;
	
	/// <summary>
	/// Horizontal distance beyond which renderers are hidden; Start sets it to 70.
	/// </summary>
	float visDist;
	int visState;
	
	public MeshRenderer thisRend;
	public MeshRenderer outlineRend;
	
	Transform playerTransform;
	Transform playerCamTransform;
	Camera playerCam;
	LayerMask linecastLayers;
	
	Component[] renderers;
	Vector3[] meshBoundPts = new Vector3[8];
	
	Transform thisTransform;
	
	public GameObject dummyObj;
	bool dummyScaling;
	
	float ocTimer;
	
	float currDist;
	bool isVisible = true;
	
	/// <summary>
	/// Stays -1 until assigned; SetRenderers does nothing while it is below 0.
	/// </summary>
	[HideInInspector]
	public int roomNum = -1;

	/// <summary>
	/// Set by Init outside the tutorial; SetRenderers checks it.
	/// </summary>
	bool initialized = false;
	
	
	void Start() {
		if(overrideName)
			objName = objNameOR;
		else
			objName = gameObject.name;
		objTypeStr = objType.ToString();
		startPos = transform.position;
		if(thisRB != null)
			thisRB.centerOfMass = massCenter;
		pointValue = basePointValue;
		if(numValue == 0)
			numValue = 1;
		audioList[0] = audios.audio1;
		audioList[1] = audios.audio2;
		audioList[2] = audios.audio3;
		visDist = 70;
		thisTransform = transform;
		// Init runs as a coroutine because the room manager may not exist yet.
		StartCoroutine(Init());
	}
	
	public virtual IEnumerator Init(){
		// Waits until the room manager exists and reports preInitialized.
		while(LevelManager.roomManager == null || !LevelManager.roomManager.preInitialized)
			yield return null;
		// In the tutorial, neither the repeating call nor the initialized flag is set, so
		// renderers are never culled.
		if(!LevelManager.roomManager.isTutorial){
			float startDelay = 0;
			
			// Staggers the one-second checks by height tier. Example: with tiers (2,5), a prop at
			// y 1 starts at once, a prop at y 3 after a third of a second, and a prop at y 6 after
			// two thirds.
			if(thisTransform.position.y < LevelManager.roomManager.objHeightTiers.x)
				startDelay = 0;
			else if(thisTransform.position.y >= LevelManager.roomManager.objHeightTiers.x && thisTransform.position.y <= LevelManager.roomManager.objHeightTiers.y)
				startDelay = 0.33333334F;
			else if(thisTransform.position.y > LevelManager.roomManager.objHeightTiers.y)
				startDelay = 0.66666667F;
			
			InvokeRepeating("SetRenderers",startDelay,1);
			initialized = true;
		}
	}
	
	public virtual void SetRenderers(){
		if(!LevelManager.roomManager.gameOver){
			// Runs only for initialized props that have a renderer and sit in a room marked
			// active.
			if(initialized && thisRend != null && roomNum >= 0 && LevelManager.roomsActive[roomNum]){
				// Measures to the player while a player exists, and to the spawn object otherwise;
				// height is ignored.
				if(LevelManager.roomManager.playerObj)
					currDist = Vector2.Distance(new Vector2(thisTransform.position.x,thisTransform.position.z), new Vector2(LevelManager.roomManager.playerPos.x,LevelManager.roomManager.playerPos.z));
				else
					currDist = Vector2.Distance(new Vector2(thisTransform.position.x,thisTransform.position.z), new Vector2(LevelManager.spawnObj.transform.position.x,LevelManager.spawnObj.transform.position.z));
				// Renderers are switched only when the distance crosses visDist.
				if(thisRend.enabled == true && currDist > visDist){
					thisRend.enabled = false;
					outlineRend.enabled = false;
				} else if(thisRend.enabled == false && currDist <= visDist){
					thisRend.enabled = true;
					outlineRend.enabled = true;
				}
			}
		} else {
			// After game over, props more than 5 horizontal units from the player are deactivated,
			// whatever their room or initialized state.
			currDist = Vector2.Distance(new Vector2(thisTransform.position.x,thisTransform.position.z), new Vector2(LevelManager.roomManager.playerPos.x,LevelManager.roomManager.playerPos.z));
			if(currDist > 5)
				gameObject.SetActive(false);
		}
	}
	
	void OnTriggerEnter (Collider collider) {
		if(collider.CompareTag("Paw")){
			// Casts a line from the prop to the paw's parent against the room's physics mask. If
			// anything blocks it, the touch is ignored.
			if(!Physics.Linecast(transform.position,collider.transform.parent.position, (int)LevelManager.roomManager.physLayerMask)){
				thisRB.isKinematic = false;
				LevelManager.roomManager.RequestAudioObject(transform.position, audios.hitAudio1);
			}
		}
	}

	void  OnCollisionEnter (Collision collision) {
		// Contact with the player, another prop or the reactable layer makes the prop dynamic.
		if(collision.gameObject.CompareTag("Player") || collision.gameObject.CompareTag("PhysObj") || collision.gameObject.layer == (int)AltetiaLayers.REACTABLE_OBJECTS)
			thisRB.isKinematic = false;
		if(isBreakable && !broken){
			if(collision.relativeVelocity.magnitude >= breakForce && !collision.gameObject.CompareTag("Player")){
				// A break needs an impact speed at or above breakForce from anything but the
				// player. The other body must also be at least as heavy as this prop, tagged as
				// floor, or on layer 10 or 14.
				if((collision.rigidbody != null && collision.rigidbody.mass >= thisRB.mass) || (collision.gameObject.CompareTag("Floor") || collision.gameObject.layer == 10 || collision.gameObject.layer == 14)){
					if(!hasBeenCounted)
						CountObject(1);
					// The break impulse is the impact speed divided by 5; for example, 10 units
					// per second gives 2. CountObject runs first, so hasBeenCounted is already set
					// and the landing check below is skipped.
					BreakObject(gameObject, collision.relativeVelocity.magnitude/5);
				}
			}
		}
		if(!hasBeenCounted){
			// Counts the prop when it touches the floor. It also counts when it lands on a counted
			// prop that is within 1.5 units of the floor layer, provided it has moved 1.5 units
			// from startPos.
			if(collision.gameObject.CompareTag("Floor") || (collision.gameObject.CompareTag("PhysObj") && (PhysObj)collision.gameObject.GetComponent(typeof(PhysObj)) != null && ((PhysObj)collision.gameObject.GetComponent(typeof(PhysObj))).hasBeenCounted && ((PhysObj)collision.gameObject.GetComponent(typeof(PhysObj))).IsCloseToFloor() && Vector3.Distance(transform.position, startPos) >= 1.5F))
				CountObject(1);
		}
	}
	
	public virtual void BreakObject(GameObject dObj, float force){
		// The pieces copy the prop's position, rotation, scale and parent so they replace it in
		// place.
		tempBreakPieces = (GameObject)Instantiate(breakPieces,transform.position,transform.rotation);
		tempBreakPieces.transform.localScale = transform.localScale;
		tempBreakPieces.transform.parent = dObj.transform.parent;
		LevelManager.roomManager.RequestAudioObject(transform.position, breakSound);
		broken = true;
		Vector3 origPos = tempBreakPieces.transform.position;
		foreach(Rigidbody pieceRB in tempBreakPieces.GetComponentsInChildren(typeof(Rigidbody))){
			// Each piece is pushed outward from the pieces' root toward its own centre of mass,
			// with a fixed upward part, before the prop is destroyed.
			Vector3 forceVect = new Vector3(pieceRB.transform.TransformPoint(pieceRB.centerOfMass).x-origPos.x,0.5F,pieceRB.transform.TransformPoint(pieceRB.centerOfMass).z-origPos.z);
			pieceRB.AddForce(force * forceVect.normalized,ForceMode.Impulse);
		}
		Destroy(dObj);
	}
	
	public virtual void CountObject(float mult){
		hasBeenCounted = true;
		// Random.Range with int arguments excludes 3, so one of the three clips is picked.
		LevelManager.roomManager.RequestAudioObject(transform.position, audioList[Random.Range(0,3)]);
		if(interactParticles != null)
			interactParticles.SetActive(false);
		if(isPhoto){
			// The tutorial always unlocks the same fixed photo; elsewhere the frame's list and
			// photo name are used.
			if(LevelManager.roomManager.isTutorial)
				GameManager.UnlockPhoto(0,"Nippy_2");
			else
				GameManager.UnlockPhoto(photoScript.photoList,photoScript.photoName);
		}
		if(LevelManager.roomManager != null)
			LevelManager.roomManager.CountObj(objName,ObjectManager.objTypeList[(int)objType],(int)(pointValue*mult),numValue,dollarValue,transform.position,transform.rotation);
	}
	
	public virtual bool IsCloseToFloor(){
		// Casts 1.5 units straight down, against layer 15 only.
		return Physics.Linecast(transform.position, new Vector3(transform.position.x,transform.position.y-1.5F,transform.position.z), 1<<15);
	}
	
	public virtual void SetTransparency(float tran){
		// Only a value of exactly 1 gives the opaque materials. Any other value switches to the
		// transparent ones with alpha fixed at 0.75, whatever tran is.
		if(tran == 1){
			thisRend.material = colorMat;
			outlineRend.material = outlineMat;
		} else {
			thisRend.material = transparentMat;
			outlineRend.material = transparentOutlineMat;
			float colAlpha = 0.75F;
			// Reading material gives the renderer its own material instance, so the alpha change
			// stays on this prop.
			Color alphaCol = thisRend.material.color;
			alphaCol.a = colAlpha;
			thisRend.material.color = alphaCol;
			
			colAlpha = 0.75F;
			alphaCol = outlineRend.material.color;
			alphaCol.a = colAlpha;
			outlineRend.material.color = alphaCol;
		}
	}
	
	public static bool IsRenderedFrom (Renderer renderer, Camera camera) {
	     // Tests the renderer's bounding box against the camera frustum, so it returns true for
	     // objects inside the view even when they are hidden behind others.
	     var planes = GeometryUtility.CalculateFrustumPlanes(camera);
	     return GeometryUtility.TestPlanesAABB(planes, renderer.bounds);
	}
}
