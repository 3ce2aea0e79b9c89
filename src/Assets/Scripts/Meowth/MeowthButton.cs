/*
 * Decides, from a forward raycast from this object's transform, which action the Meow input
 * performs (meow, pick up, bite or drop), and keeps the crosshair and HUD prompt in step with that
 * choice. Update re-runs CheckAction every quarter second and again on each press, then carries
 * out the chosen action. Picking up links the object to an anchor rigidbody with a SpringJoint,
 * changes its layer and drag, and makes it half transparent. DropObject undoes each of those using
 * the stored temp fields. Update also counts meows and carry time toward saved achievement flags
 * and Steam achievements.
 */
using UnityEngine;
using System.Collections.Generic;

using InControl;

[System.Serializable]
public class MeowthButton : MonoBehaviour {
    [Header("= General =")]
    public float rayDistance = 1;
    public LayerMask raycastLayers;

    public GameObject pickUpAnchor;
    public Rigidbody pickUpAnchorRB;
    private float checkTimer;
    /// <summary>
    /// Seconds between periodic CheckAction calls; a press also calls CheckAction directly, so
    /// acting never relies on a stale result.
    /// </summary>
    private float checkFreq = .25f;

    public Shader colorShader;
    public Shader transparentShader;
    public Shader outlineShader;
    public Shader transparentOutlineShader;

    [Header("= Audio =")]
    public AudioSource audioSource;
    public AudioClip meowSound;
    public AudioClip pickUpSound;
    public AudioClip dropSound;
    public AudioClip biteSound;

    [Header("= UI =")]
    public UILabel UIInd;
    public UISprite UISpr;
    public UISprite spriteOL;
    public UISprite crosshairSprite;

    private string buttonName; //Name of current button for HUD reference
    private Actions currAction = Actions.NONE;

    [HideInInspector]
    public bool holdingObj = false;

    /// <summary>
    /// Object currently aimed at or held. CheckAction sets it, and the pick-up, bite and drop code
    /// all read it along with targetObjRB.
    /// </summary>
    private GameObject targetObj = null;
    private Rigidbody targetObjRB = null;
    private PhysObj targetObjScr = null;
    /// <summary>
    /// The rigidbody's drag and angular drag from before the pick-up, so DropObject can restore
    /// them.
    /// </summary>
    private float tempDrag;
    private float tempAngDrag;

    /// <summary>
    /// The held object's original layer, put back by DropObject.
    /// </summary>
    private int tempLayer = 0;

    /// <summary>
    /// Joint added to the object at pick-up and destroyed at drop; it is the only thing holding the
    /// object to the anchor.
    /// </summary>
    private SpringJoint objJoint;

    private float targetObjDist;

    private Transform thisCamTransform;

    /// <summary>
    /// Result of the last raycast; bite uses its point as the impact position.
    /// </summary>
    private RaycastHit hitInfo;

    /// <summary>
    /// Seconds the current object has been held; reset to 0 in DropObject.
    /// </summary>
    private float carryTimer;
    private MaterialChanger matChange;

    private BuildingGenerator bGen;

    /// <summary>
    /// Starts with an empty prompt and the plain crosshair. The BuildingGenerator is looked up only
    /// when rooms are generated, which is the same condition under which DropObject uses it.
    /// </summary>
    public void Awake()
    {
        UIInd.text = string.Empty;
        UISpr.spriteName = string.Empty;
        crosshairSprite.spriteName = "Crosshair";
        spriteOL.gameObject.SetActive(false);

        if (!LevelManager.roomManager.dontGenerate)
            bGen = GameObject.Find("Floor").GetComponent(typeof(BuildingGenerator)) as BuildingGenerator;
    }

    public void Start()
    {
        // Ray origins, ray direction and anchor placement all use this object's own transform as
        // the view.
        thisCamTransform = transform;
    }

    public void Update()
    {
        // The timer counts up by deltaTime and resets to 0 after each check. At 60 frames per
        // second, a check runs about every 16 frames.
        if (checkTimer >= checkFreq)
        {
            CheckAction();
            checkTimer = 0;
        }
        else
            checkTimer += Time.deltaTime;

        // While the game is not paused, shows the Meow binding's sprite: binding 1 for controller
        // input and binding 0 for keyboard or mouse. The input type is matched by its type name
        // string.
        if (Time.timeScale != 0)
        {
            if (ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource")
            {
                UISpr.spriteName = ControlManager.GetSpriteName(ControlManager.currActions.Meow.Bindings[1].DeviceName,
                                                                ControlManager.currActions.Meow.Bindings[1].Name);
            }
            else if (ControlManager.currActions.LastInputType.ToString() == "KeyBindingSource" || ControlManager.currActions.LastInputType.ToString() == "MouseBindingSource")
            {
                UISpr.spriteName = ControlManager.GetSpriteName(ControlManager.currActions.Meow.Bindings[0].DeviceName,
                                                                ControlManager.currActions.Meow.Bindings[0].Name);
            }
        }

        // This runs after the sprite assignment above, so every state except DROP clears the
        // sprite again in the same frame. DROP keeps it and shows the localized drop text followed
        // by a space.
        switch(currAction)
        {
            case Actions.MEOW:
                //Use Meow
                UIInd.text = string.Empty;
                UISpr.spriteName = string.Empty;
                break;
            case Actions.PICKUP:
                //Use Pick Up
                UIInd.text = string.Empty;
                UISpr.spriteName = string.Empty;
                break;
            case Actions.BITE:
                //Use Bite
                UIInd.text = string.Empty;
                UISpr.spriteName = string.Empty;
                break;
            case Actions.DROP:
                //Use Drop
                UIInd.text = (Localization.Get("MeowthDrop")) + " ";
                break;
            case Actions.SPECIAL:
            default:
                //Use Special ability
                UIInd.text = string.Empty;
                UISpr.spriteName = string.Empty;
                break;
        }

        if (ControlManager.currActions.Meow.WasPressed)
        {
            // Re-aims before acting so the press applies to what is under the crosshair right now.
            CheckAction();

            switch (currAction)
            {
                case Actions.MEOW:
                    //MEOW
                    if (!audioSource.isPlaying)
                    {
                        audioSource.clip = LevelManager.currCat.meowAudios[Random.Range(0, LevelManager.currCat.meowAudios.Count)];
                        audioSource.Play();

                        //Achievement stuff
                        GameManager.saveData.statInts["TotalMeows"]++;

                        // At 100 meows the saved flag is set once, which shows a notification and
                        // unlocks a random cat. The Steam unlock is retried on every later meow
                        // until it is recorded as achieved.
                        if (GameManager.saveData.statInts["TotalMeows"] >= 100)
                        {
                            if (GameManager.saveData.statInts["A_MEOW_100"] == 0)
                            {
                                GameManager.saveData.statInts["A_MEOW_100"] = 1;

                                GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[28]);

                                GameManager.UnlockRandomCat();
                            }

                            if (SteamManager.Initialized && !SteamStatsManager.AchievementList[28].achievementAchieved)
                                SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[28]);
                        }

                        // Same pattern at 500 meows, without the cat unlock.
                        if (GameManager.saveData.statInts["TotalMeows"] >= 500)
                        {
                            if (GameManager.saveData.statInts["A_MEOW_500"] == 0)
                            {
                                GameManager.saveData.statInts["A_MEOW_500"] = 1;

                                GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[29]);
                            }

                            if (SteamManager.Initialized && !SteamStatsManager.AchievementList[29].achievementAchieved)
                                SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[29]);
                        }
                    }

                    CheckAction();
                    break;
                case Actions.PICKUP:
                    //PICK UP OBJECT
                    if (targetObj == null)
                        return;

                    currAction = Actions.DROP;
                    holdingObj = true;
                    targetObjRB.isKinematic = false;

                    UIInd.text = string.Empty;

                    // Holds the object just beyond its own size: a largest half-extent of 0.2 puts
                    // the anchor 0.533 units ahead of the view.
                    targetObjDist = GetMaxExtents(targetObj) + 0.333f;
                    pickUpAnchor.transform.position = thisCamTransform.position + (targetObjDist * thisCamTransform.forward) + new Vector3(0, 0, 0);

                    //Kidnap ID
                    if (!LevelManager.roomManager.dontGenerate)
                        LevelManager.roomRendererDicts[LevelManager.roomTransforms.IndexOf(LevelManager.currRoomTransform)].Remove(targetObj.GetInstanceID());

                    //Add Spring Joint Component and set attritbutes
                    objJoint = targetObj.AddComponent(typeof(SpringJoint)) as SpringJoint;
                    // A very stiff spring (5000, damper 50) with a maximum slack of 0.01 and both
                    // anchors at the origins. Together these pull the object's pivot onto the
                    // anchor rigidbody.
                    objJoint.enablePreprocessing = false;
                    objJoint.minDistance = 0;
                    objJoint.maxDistance = 0.01f;
                    objJoint.spring = 5000;
                    objJoint.damper = 50;
                    objJoint.autoConfigureConnectedAnchor = false;
                    objJoint.anchor = new Vector3(0, 0, 0);
                    objJoint.connectedAnchor = new Vector3(0, 0, 0);
                    objJoint.connectedBody = pickUpAnchorRB;

                    //Store and set physics layer to be less collidable
                    tempLayer = targetObj.layer;
                    // Moves the object to another layer while carried; DropObject restores
                    // tempLayer.
                    targetObj.layer = (int)AltetiaLayers.PLAYER_ODD;

                    //Store old physics parameters and set for object movement stuff
                    tempDrag = targetObjRB.drag;
                    tempAngDrag = targetObjRB.angularDrag;
                    // High drag (20) and angular drag (50) damp swinging and spinning while the
                    // spring drags the object around.
                    targetObjRB.drag = 20;
                    targetObjRB.angularDrag = 50;

                    targetObjScr = targetObj.GetComponent(typeof(PhysObj)) as PhysObj;
                    // Room number -1 marks the object as belonging to no room while held;
                    // DropObject assigns the current room index.
                    if (targetObjScr)
                        targetObjScr.roomNum = -1;

                    //Play Sound
                    audioSource.PlayOneShot(pickUpSound);

                    // The MaterialChanger gets all four shaders and renders the object at 0.5
                    // opacity. DropObject sets it back to 1 and removes it.
                    matChange = targetObj.AddComponent(typeof(MaterialChanger)) as MaterialChanger;
                    matChange.Init(colorShader, outlineShader, transparentShader, transparentOutlineShader);
                    matChange.SetTransparency(0.5f);

                    CheckAction();
                    break;
                case Actions.DROP:
                    //Drop Object
                    DropObject();
                    break;
                case Actions.BITE:
                    // Hits the damageable object at the ray point stored by the CheckAction call
                    // at the top of this press.
                    DamageableObject damageObj = targetObj.GetComponent("DamageableObject") as DamageableObject;
                    damageObj.HitObject(hitInfo.point);

                    audioSource.PlayOneShot(biteSound);

                    CheckAction();
                    break;
                case Actions.SPECIAL:
                    //Use Special
                    break;
            }
        }

        if (holdingObj)
        {
            carryTimer += Time.deltaTime;

            // After 60 seconds of holding outside the tutorial, the saved flag is set once and a
            // random cat is unlocked. The Steam unlock is retried each frame until it is recorded
            // as achieved.
            if (carryTimer >= 60 && LevelManager.roomManager != null && !LevelManager.roomManager.isTutorial)
            {
                if (GameManager.saveData.statInts["A_CARRY_1_MINUTE"] == 0)
                {
                    GameManager.saveData.statInts["A_CARRY_1_MINUTE"] = 1;
                    GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[25]);

                    GameManager.UnlockRandomCat();
                }

                if (SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[25].achievementAchieved)
                    SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[25]);
            }
        }
    }

    /// <summary>
    /// When not holding, classifies what the ray hits: pick-up first, then bite, otherwise meow.
    /// When holding, it only checks whether the held object still exists.
    /// </summary>
    public void CheckAction()
    {
        if (!holdingObj)
        {
            if(Physics.Raycast(thisCamTransform.position, thisCamTransform.forward, out hitInfo, rayDistance, raycastLayers))
            {
                GameObject hitObj = hitInfo.transform.gameObject;
                Rigidbody hitObjRB = hitObj.GetComponent(typeof(Rigidbody)) as Rigidbody;

                // Pick-up needs all of these: a rigidbody lighter than 8, a hit within 0.9 units
                // (even if rayDistance is longer), no existing SpringJoint, and no wall on the
                // line to the object's centre. The first clause skips redoing the setup for an
                // object already targeted for pick-up.
                if ((currAction != Actions.PICKUP || hitObj != targetObj) && hitObjRB != null && hitObjRB.mass < 8 && hitInfo.distance <= 0.9f && //If current action is not already pick up of this object, hit rigidbody is not null and light
                    hitObj.GetComponent(typeof(SpringJoint)) == null && //if hit object does not already have spring joint component
                    !Physics.Linecast(thisCamTransform.position, hitObj.transform.position, LevelManager.roomManager.physLayerMask)) //If the hit object does not collide with wall
                {
                    if (hitObjRB.mass < 8)
                    {
                        string objName = hitObj.name;

                        //Show crosshair prompt for PICK UP
                        currAction = Actions.PICKUP;
                        targetObj = hitObj;
                        targetObjRB = targetObj.GetComponent(typeof(Rigidbody)) as Rigidbody;

                        //Update crosshair
                        crosshairSprite.spriteName = "CrosshairPickUp";
                        spriteOL.gameObject.SetActive(true);
                        // The outline sprite is named after the object, with the instantiation
                        // suffix cut off: "Mug(Clone)" becomes "Mug".
                        spriteOL.spriteName = (objName.Contains("(Clone)")) ? objName.Substring(0, objName.IndexOf("(Clone)")) : objName;
                    }
                }
                else if ((currAction != Actions.BITE || hitObj != targetObj) && hitObj.GetComponent("DamageableObject") != null && ((DamageableObject)hitObj.GetComponent(typeof(DamageableObject))).hitpoints > 0)
                {
                    //Show crosshair prompt for BITE
                    currAction = Actions.BITE;
                    // Reached when the pick-up test fails on an object whose DamageableObject
                    // still has hitpoints above 0.
                    targetObj = hitObj;
                    targetObjRB = targetObj.GetComponent(typeof(Rigidbody)) as Rigidbody;

                    //Update crosshair
                    crosshairSprite.gameObject.SetActive(true);
                    crosshairSprite.spriteName = "CrosshairBite";
                }
                else if (currAction != Actions.PICKUP || hitObj != targetObj) //If current action is not pick up of this object
                {
                    //If did not hit an object or hit one without a DamageableObject component or
                    //Hit one with a DamageableObject component but it has already been destroyed/does not have hitpoints
                    if (hitObj == null || hitObj.GetComponent("DamageableObject") == null ||
                        (hitObj.GetComponent("DamageableObject") != null && ((DamageableObject)hitObj.GetComponent(typeof(DamageableObject))).hitpoints <= 0))
                    {
                        // Falls back to meow when the hit object has no DamageableObject or its
                        // hitpoints are gone. If the object is the current pick-up target, the
                        // state stays as it is.
                        currAction = Actions.MEOW;
                        UIInd.text = string.Empty;

                        //Update crosshair
                        crosshairSprite.spriteName = "Crosshair";
                        spriteOL.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // Nothing was hit within range, so the action is meow with the plain crosshair.
                currAction = Actions.MEOW;
                UIInd.text = string.Empty;

                //Update crosshair
                crosshairSprite.spriteName = "Crosshair";
                spriteOL.gameObject.SetActive(false);
            }
        }
        else
        {
            // A held object that has been destroyed compares equal to null here. The hold state is
            // cleared without DropObject's restoring steps, since there is nothing left to
            // restore.
            if (targetObj == null)
            {
                //Release object from being held
                targetObjRB = null;
                holdingObj = false;
                currAction = Actions.MEOW;
                spriteOL.gameObject.SetActive(false);

                //Play Sound
                audioSource.PlayOneShot(dropSound);
            }
            else
            {
                //Update crosshair
                crosshairSprite.spriteName = "CrosshairDrop";
            }
        }
    }

    /// <summary>
    /// Re-registers the object's renderers and room number with the current room, then undoes each
    /// pick-up change. currAction is not set here: the closing CheckAction recomputes it because
    /// holdingObj is now false.
    /// </summary>
    public void DropObject()
    {
        if (!LevelManager.roomManager.dontGenerate)
            bGen.AddAllRenderersToDict(targetObj, LevelManager.roomTransforms.IndexOf(LevelManager.currRoomTransform));


        if (targetObjScr)
            targetObjScr.roomNum = LevelManager.roomTransforms.IndexOf(LevelManager.currRoomTransform);

        //Release object from being held
        targetObj.layer = tempLayer;
        holdingObj = false;
        spriteOL.gameObject.SetActive(false);
        
        //Destory joint and restore old physics properties
        Destroy(objJoint);
        targetObjRB.drag = tempDrag;
        targetObjRB.angularDrag = tempAngDrag;
        // Clearing the velocity first makes the forward push exactly 5 units per second, whatever
        // motion the spring left behind.
        targetObjRB.velocity = new Vector3(0, 0, 0);

        //Add force to help object move out of physics body
        targetObjRB.AddForce(thisCamTransform.forward * 5, ForceMode.VelocityChange);

        audioSource.PlayOneShot(dropSound);
        carryTimer = 0;

        matChange.SetTransparency(1);
        Destroy(matChange);

        CheckAction();
    }

    /// <summary>
    /// Builds combined bounds over the object's own renderer and every child renderer, inactive
    /// ones included, and returns the largest half-size. For example, bounds of size 0.4 by 0.2 by
    /// 0.6 give 0.3. With no root renderer, the box starts as a point at the object's position, and
    /// that point stays inside the result.
    /// </summary>
    public float GetMaxExtents(GameObject go)
    {
        Component[] renderers = go.GetComponentsInChildren(typeof(Renderer), true);
        Bounds b = new Bounds(go.transform.position, Vector3.zero);
        Renderer parent = go.GetComponent(typeof(Renderer)) as Renderer;

        if (go.GetComponent(typeof(Renderer)))
            b = parent.bounds;

        // GetComponentsInChildren also returns the root renderer, so it is skipped here; its
        // bounds are already the starting box.
        foreach (Renderer r in renderers)
            if (r != parent)
                b.Encapsulate(r.bounds);

        return Mathf.Max(new float[] { b.extents.x, b.extents.y, b.extents.z });
    }
}
