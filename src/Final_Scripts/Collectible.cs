/*
 * Runs a pickup that turns to face the first-person camera, shows one 256-pixel cell of its
 * texture atlas, and applies its effect when the player or a paw touches it. Start caches
 * components and the atlas size, then sets the UVs. Update waits for the room manager, counts down
 * activateTimer and decides when the pickup may be collected. OnTriggerEnter builds the localized
 * message, applies stat, power-up or key effects through LevelManager and the room manager, then
 * destroys the object. Power-ups are kept inactive while roomManager.hasPowerUp is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Collectible : MonoBehaviour {
	[HideInInspector]
	public string collName;
	public string effectText;
	
	/// <summary>
	/// Column and row of the 256-pixel atlas cell, counted from the texture's top-left corner;
	/// UpdateUVs reads it.
	/// </summary>
	public Vector2 atlasPos;
	public CollTypes collType;
	public bool isUpgrade;
	public int rarity; 
	public bool isTemporal;
	/// <summary>
	/// Only an active pickup can be collected; Update sets and clears this flag.
	/// </summary>
	public bool isActive = true;
	
	public int addedJump;
	public int addedMove;
	public int addedSwatPower;
	public int addedSwatSpeed;
	
	public float powerUpTime;
	public float timeScale;
	public GameObject powerupObj;
	
	public Building bonusBuilding;
	
	Rigidbody thisRB;
	Camera FPSCamera;
	Mesh thisMesh;
	Vector2[] uvList = new Vector2[4];
	Texture2D thisTex;
	int texHeight;
	int texWidth;
	/// <summary>
	/// Set on the first collecting contact, so further trigger events before Destroy takes effect
	/// do nothing.
	/// </summary>
	bool collected = false;
	
	/// <summary>
	/// While above zero, the pickup keeps its state; when the countdown reaches zero, an inactive
	/// pickup gets physics and gravity.
	/// </summary>
	[HideInInspector]
	public float activateTimer;
	
	RoomManager roomManager;
	
	void Start(){
		thisRB = GetComponent(typeof(Rigidbody)) as Rigidbody;
		// The name must contain "(Clone)", as on an instantiated prefab; otherwise IndexOf gives
		// -1 and Substring throws.
		collName = name.Substring(0,name.IndexOf("(Clone)"));
		roomManager = LevelManager.roomManager;
		thisMesh = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		thisTex = (GetComponent(typeof(MeshRenderer)) as MeshRenderer).material.mainTexture as Texture2D;
		texHeight = thisTex.height;
		texWidth = thisTex.width;
		// Needs texWidth and texHeight from the lines above, so it runs last.
		UpdateUVs();
	}
	
	void Update(){
		if(roomManager.initialized){
			// The camera is looked up once, only after the room is initialized.
			if(FPSCamera == null)
				FPSCamera = GameObject.Find("FPSController(Clone)/Main Camera").GetComponent(typeof(Camera)) as Camera;
			// Turns the sprite toward the player's camera every frame.
			transform.LookAt(FPSCamera.transform.position,FPSCamera.transform.up);
			if(activateTimer > 0){
				activateTimer -= Time.deltaTime;
				if(activateTimer <= 0){
					if(!isActive){
						thisRB.isKinematic = false;
						thisRB.useGravity = true;
						// Stat mods activate at once. A power-up activates only if none is
						// running; otherwise UpdateActive waits for the running one to end. Other
						// types stay inactive here and are activated by the else branch on the
						// next frame.
						if(collType == CollTypes.STATMOD || (collType == CollTypes.POWERUP && !LevelManager.roomManager.hasPowerUp))
							isActive = true;
						else if(LevelManager.roomManager.hasPowerUp)
							StartCoroutine(UpdateActive());
					}
				}	
			} else {
				// Once the timer is spent, power-ups follow hasPowerUp every frame: inactive while
				// one runs, and active again when it ends.
				if(collType == CollTypes.POWERUP){
					if(isActive && LevelManager.roomManager.hasPowerUp){
						isActive = false;
					} else if(!isActive && !LevelManager.roomManager.hasPowerUp){
						isActive = true;
					}
				} else {
					isActive = true;
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider col){
		if(!collected && isActive){
			if(col.gameObject.CompareTag("Paw") || col.gameObject.CompareTag("Player")){
				if(gameObject.name != "EmptyCollectible(Clone)"){
					collected = true;
					
					// The message is built in a fixed order: localize the power-up text, colour
					// the Speed, Jump and Swat words, then wrap the text by type. The maxed case
					// below relies on the tag already added here.
					if(collType == CollTypes.POWERUP){
						if(!effectText.Contains("maxed"))
							effectText = Localization.Get(effectText);	
						effectText = "[78eff4]" + effectText + "[-]";
					}
					if(effectText.IndexOf("Speed") != -1)
						effectText = effectText.Replace("Speed","[71eb77]" + Localization.Get("SpeedStat") + "[-]");
					if(effectText.IndexOf("Jump") != -1)
						effectText = effectText.Replace("Jump","[53a6f0]" + Localization.Get("JumpStat") + "[-]");
					if(effectText.IndexOf("Swat") != -1)
						effectText = effectText.Replace("Swat","[f55454]" + Localization.Get("SwatStat") + "[-]");
					if(collType == CollTypes.STATMOD)
						effectText = Localization.Get("StatUp").Replace("#",effectText);
					if(collType == CollTypes.POWERUP && effectText.Contains("maxed")){
						// Index 8 skips the eight-character opening tag added above, before the
						// text is put into the StatMax template.
						effectText = effectText.Substring(8,effectText.IndexOf("[-]")-5);
						effectText = Localization.Get("StatMax").Replace("#",effectText);	
						effectText = "[78eff4]" + effectText + "[-]";	
					}
					if(collType == CollTypes.BONUS)
						effectText = "[f8ef6d]" + effectText + "[-]";
					if(collType == CollTypes.KEY) 
						effectText = "[fcb660]" + Localization.Get("LevelUnlocked").Replace("#",Localization.Get(effectText)) + "[-]";
					
					switch(collType){
						case CollTypes.STATMOD:
							LevelManager.IncrementMods(addedJump,addedMove,addedSwatPower,addedSwatSpeed);
							break;
						case CollTypes.BONUS:
						case CollTypes.AABILITY:
						case CollTypes.PABILITY:
						case CollTypes.COSMETIC:
							break;
						case CollTypes.POWERUP:
							LevelManager.ChangeMods(addedJump,addedMove,addedSwatPower,addedSwatSpeed);
							// A timeScale of zero means the current game speed is kept.
							Time.timeScale = timeScale==0?Time.timeScale:timeScale;
							LevelManager.currTimeScale = Time.timeScale;
							roomManager.hasPowerUp = true;
							roomManager.powerUpTimer = powerUpTime;
							if(powerupObj != null){
								// The effect is parented to the player so it moves with them.
								GameObject tempEffectObj = (GameObject)Instantiate(powerupObj,LevelManager.roomManager.playerObj.transform.position,LevelManager.roomManager.playerObj.transform.rotation);
								tempEffectObj.transform.parent = LevelManager.roomManager.playerObj.transform;
								LevelManager.currPowerUpEffect = tempEffectObj;
							}
							break;
						case CollTypes.KEY:
							roomManager.AddBonusLevel(bonusBuilding);
							break;
					}
					
					roomManager.audioSourceSFX.PlayOneShot(roomManager.collectSound);
					// Passes the prefab name with "(Clone)" cut off and the type as an int to the
					// room manager's text display.
					roomManager.ShowUpgradeText(effectText,gameObject.name.Substring(0,gameObject.name.IndexOf("(Clone)")),(int)collType);
					
					// Upgrades are recorded in LevelManager.currUpgrades before the object is
					// destroyed.
					if(isUpgrade)
						LevelManager.currUpgrades.Add(GetComponent(typeof(Collectible)) as Collectible);
					
					Destroy(gameObject);
				}
			} else if(col.gameObject.CompareTag("PhysObj")){
				// Pushes physics objects away horizontally with a fixed upward part and an impulse
				// of 5. Example: an object 3 units right and 4 ahead gets direction (3,0.5,4),
				// which normalizes to about (0.6,0.1,0.8).
				Vector3 colForce = new Vector3(col.transform.position.x - transform.position.x, 0.5f, col.transform.position.z - transform.position.z);
				col.attachedRigidbody.AddForce(5 * colForce.normalized, ForceMode.Impulse);
			}
		}
	}
	
	public virtual void SetModValues(int aJ, int aM, int aSP, int aSS){
		addedJump = aJ;
		addedMove = aM;
		addedSwatPower = aSP;
		addedSwatSpeed = aSS;
	}
	
	public virtual void UpdateUVs(){ //setting aesthetic spritesheet
		// Each cell is 256 pixels. Example: atlasPos (1,0) on a 1024x1024 texture spans u 0.25 to
		// 0.5. Because v is flipped so that rows count from the top, it spans v 1 to 0.75.
		Rect atlasRect = new Rect(atlasPos.x * 256, atlasPos.y * 256, 256, 256);
		uvList[0] = new Vector2(atlasRect.x / texWidth, 1 - atlasRect.y / texHeight);
		uvList[3] = new Vector2(atlasRect.xMax / texWidth, 1 - atlasRect.yMax / texHeight);
		uvList[2] = new Vector2(atlasRect.x / texWidth, 1 - atlasRect.yMax / texHeight);
		uvList[1] = new Vector2(atlasRect.xMax / texWidth, 1 - atlasRect.y / texHeight);
		// Assigning uv needs a mesh with exactly four vertices, matching the length of uvList.
		thisMesh.uv = uvList;
	}
	
	public virtual IEnumerator UpdateActive(){
		// Checks once per frame until the running power-up ends.
		while(LevelManager.roomManager.hasPowerUp)
			yield return null;
		isActive = true;
	}
}
