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
      if(thisColl == null)
      {
        UnityEngine.Object.Destroy(gameObject);
      }
      else
      {
        thisColl.transform.parent = transform;
        thisCollScr = thisColl.GetComponent(typeof(Collectible)) as Collectible;
        collColliders = thisColl.GetComponents<SphereCollider>() as SphereCollider[];
        int num = 0;
        SphereCollider[] sphereColliderArray = collColliders;
        int length = sphereColliderArray.Length;
        while(num<length)
        {
          sphereColliderArray[num].enabled = false;
          ++num;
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
      if(!hasBeenHit)
      {
        hasBeenHit = true;
        thisRend.material.color = thisBoxColor;
      }
      --hitpoints;
      LevelManager.roomManager.RequestAudioObject(hitPos, audioList[UnityEngine.Random.Range(0, 3)]);
      UnityEngine.Object.Instantiate(hitParticles, hitPos, Quaternion.identity);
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
      Vector3 position = breakPieces.transform.position;
      int num = 0;
      Component[] componentsInChildren = breakPieces.GetComponentsInChildren(typeof(Rigidbody));
      int length = componentsInChildren.Length;
      while(num<length)
      {
        Vector3 vector3 = new Vector3(((Rigidbody) componentsInChildren[num]).transform.TransformPoint(((Rigidbody) componentsInChildren[num]).centerOfMass).x-position.x, 0.5f, ((Rigidbody) componentsInChildren[num]).transform.TransformPoint(((Rigidbody) componentsInChildren[num]).centerOfMass).z-position.z);
        ((Rigidbody) componentsInChildren[num]).AddForce(30*vector3.normalized, ForceMode.Impulse);
        ++num;
      }
      thisCollScr.isActive = false;
      thisCollScr.activateTimer = 1;
      thisColl.transform.parent = GameObject.Find("Collectibles").transform;
      int num1 = 0;
      SphereCollider[] sphereColliderArray1 = collColliders;
      int length1 = sphereColliderArray1.Length;
      while(num1<length1)
      {
        sphereColliderArray1[num1].enabled = true;
        ++num1;
      }
      UnityEngine.Object.Destroy(gameObject);
    }

    public override void Update()
    {
      thisColl.transform.position = transform.position;
      if(hasBeenHit)
        return;
      Renderer renderer = thisRend;
      Color color1 = thisBoxColor;
      Color color2 = new Color(0.5f, 0.5f, 0.5f, 1);
      renderer.material.color = Color.Lerp(color1, Color.white-(Color.white-thisBoxColor)*(Color.white-color2), Mathf.PingPong(Time.time, 1));
    }
  }
