/*
 * A breakable box that carries a collectible: Awake asks the room manager for an upgrade or
 * power-up, holds it frozen inside the box and tints the box by the collectible's type. Until the
 * first hit, Update pulses the tint, and every frame it keeps the collectible at the box's
 * position. Each HitObject call costs one hitpoint and multiplies the tint by multColor. At zero
 * the box is replaced by scattering break pieces, and the collectible is released under the
 * "Collectibles" object with its colliders on.
 */
using System;
using UnityEngine;

[Serializable]
public class NewTreasureBox : DamageableObject
  {
    public CollTypes collType;
    public bool displayIndicator = true;
    public GameObject breakPieces;
    private bool hasBeenHit = false;
    public AudioClip[] audioList = new AudioClip[3];
    public AudioClip breakSound;
    public bool randomColor = false;
    public Color multColor;
    public Color[] boxColors;
    private Color thisBoxColor;
    private GameObject thisColl;
    private Rigidbody collRB;
    private Collectible thisCollScr;
    private SphereCollider[] collColliders;
    private Renderer thisRend;

    public override void Awake()
    {
      base.Awake();
      if(collType == CollTypes.STATMOD)
        thisColl = roomManager.SpawnCollectible(transform.position, null, (int)BonusCollType.UPGRADE, displayIndicator);
      else if(collType == CollTypes.POWERUP)
        thisColl = roomManager.SpawnCollectible(transform.position, null, (int)BonusCollType.POWERUP, displayIndicator);
      // With no collectible spawned, including when collType is neither STATMOD nor POWERUP, the
      // box removes itself instead of doing the setup below.
      if(thisColl == null)
      {
        UnityEngine.Object.Destroy(gameObject);
      }
      else
      {
        thisColl.transform.parent = transform;
        thisCollScr = thisColl.GetComponent(typeof(Collectible)) as Collectible;
        collColliders = thisColl.GetComponents<SphereCollider>();
        int i = 0;
        int length = collColliders.Length;
        // Colliders stay off and the body stays kinematic without gravity while boxed, so the
        // collectible neither collides nor falls; HitObject turns the colliders back on.
        while(i<length)
        {
          collColliders[i].enabled = false;
          ++i;
        }
        collRB = thisColl.GetComponent(typeof(Rigidbody)) as Rigidbody;
        collRB.isKinematic = true;
        collRB.useGravity = false;
        thisCollScr.isActive = false;
        thisRend = (GetComponent(typeof(Renderer)) as Renderer);
        if(!randomColor)
          thisBoxColor = boxColors[(int) thisCollScr.collType];
        else
          thisBoxColor = boxColors[UnityEngine.Random.Range(0, boxColors.Length)];
        thisRend.material.color = thisBoxColor;
      }
    }

    public override void HitObject(Vector3 hitPos)
    {
      if(hitpoints <= 0)
        return;
      // The first hit resets the color from wherever the pulse left it to the base tint, and it
      // stops Update from pulsing, so the multColor tinting starts from the base color.
      if(!hasBeenHit)
      {
        hasBeenHit = true;
        thisRend.material.color = thisBoxColor;
      }
      --hitpoints;
      // Range with int bounds excludes the maximum, so one of audioList's first three clips is
      // picked.
      LevelManager.roomManager.RequestAudioObject(hitPos, audioList[UnityEngine.Random.Range(0, 3)]);
      UnityEngine.Object.Instantiate(hitParticles, hitPos, Quaternion.identity);
      // Tints compound: after n hits the color is the base color multiplied by multColor n times.
      thisRend.material.color = thisRend.material.color*multColor;
      if(hitpoints != 0)
        return;
      breakPieces = (GameObject) UnityEngine.Object.Instantiate(breakPieces, transform.position, transform.rotation);
      foreach(Transform current in breakPieces.transform)
      {
        Renderer renderer = current.GetComponent(typeof(Renderer)) as Renderer;
        renderer.material.color = thisRend.material.color;
      }
      breakPieces.transform.localScale = transform.localScale;
      breakPieces.transform.parent = transform.parent;
      LevelManager.roomManager.RequestAudioObject(transform.position, breakSound);
      Vector3 origPos = breakPieces.transform.position;
      int i = 0;
      Component[] pieceRBs = breakPieces.GetComponentsInChildren(typeof(Rigidbody));
      int length = pieceRBs.Length;
      while(i<length)
      {
        // The direction is the horizontal offset from the pieces' root to each piece's world
        // center of mass, plus 0.5 up. For example, an offset of (1, y, 0) gives (1, 0.5, 0),
        // which normalizes to about (0.89, 0.45, 0) and becomes an impulse of roughly (26.8, 13.4,
        // 0).
        Vector3 forceVect = new Vector3(((Rigidbody) pieceRBs[i]).transform.TransformPoint(((Rigidbody) pieceRBs[i]).centerOfMass).x-origPos.x, 0.5f, ((Rigidbody) pieceRBs[i]).transform.TransformPoint(((Rigidbody) pieceRBs[i]).centerOfMass).z-origPos.z);
        ((Rigidbody) pieceRBs[i]).AddForce(30*forceVect.normalized, ForceMode.Impulse);
        ++i;
      }
      thisCollScr.isActive = false;
      thisCollScr.activateTimer = 1;
      // The collectible is reparented before the box is destroyed, so it is not destroyed along
      // with its parent.
      thisColl.transform.parent = GameObject.Find("Collectibles").transform;
      int j = 0;
      int numColliders = collColliders.Length;
      while(j<numColliders)
      {
        collColliders[j].enabled = true;
        ++j;
      }
      UnityEngine.Object.Destroy(gameObject);
    }

    public override void Update()
    {
      // This runs before the hit check, so the collectible follows the box even after the pulsing
      // stops.
      thisColl.transform.position = transform.position;
      if(hasBeenHit)
        return;
      Color grey = new Color(0.5f, 0.5f, 0.5f, 1);
      // The blend target lies halfway from the box color to white, because white minus grey is 0.5
      // per channel; e.g. (0.2, 0.4, 1) pulses toward (0.6, 0.7, 1). PingPong on Time.time
      // completes one full cycle every two seconds.
      thisRend.material.color = Color.Lerp(thisBoxColor, Color.white-(Color.white-thisBoxColor)*(Color.white-grey), Mathf.PingPong(Time.time, 1));
    }
  }
