/*
 * Plays an intro camera move around the level's spawn object, then hands off to the room manager.
 * Start places the camera on a circle around the spawn and launches UpdatePosition, which orbits
 * while stage is 1 and advances rot. Update watches rot and switches to stage 2, where the
 * coroutine flies the camera to the spawn's x and z at its own height; on arrival Update calls
 * InitializeGame and destroys the camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnimateCameraSpin : MonoBehaviour
{
    public float speed;
    public float radius;
    private GameObject spawnObj;
    private Vector3 objPos2D;
    private int stage;
    private float rot;
    private float endRot;
    private bool animating;

    public AnimateCameraSpin()
    {
        speed = 10;
        stage = 1;
        animating =  true;
    }
    public void Start ()
    {
        spawnObj = LevelManager.spawnObj;
        objPos2D = new Vector3(spawnObj.transform.position.x, transform.position.y, spawnObj.transform.position.z);
        rot = transform.eulerAngles.y;
        // 540 degrees is one and a half turns; with speed 10 the orbit runs at 400 degrees per
        // second, about 1.35 seconds.
        endRot = rot + 540;
        transform.position = new Vector3(objPos2D.x + radius * Mathf.Sin(rot * Mathf.Deg2Rad), transform.position.y, objPos2D.z + radius * Mathf.Cos(rot * Mathf.Deg2Rad));
        transform.LookAt(spawnObj.transform);

        StartCoroutine_Auto(UpdatePosition());
    }


    public void Update()
    {
        if (stage == 1)
            transform.LookAt(spawnObj.transform);
        if (stage == 1 && rot >= endRot)
            stage = 2;
        if (animating && stage == 2 && Vector3.Distance(objPos2D, transform.position) <= 0)
        {
            animating = false;
            ((RoomManager) GameObject.Find("Room Manager").GetComponent(typeof(RoomManager))).InitializeGame();
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    public IEnumerator UpdatePosition()
    {
        while (animating)
        {
            if (stage == 0 || stage == 2)
                transform.position = Vector3.MoveTowards(transform.position, objPos2D, speed * Time.deltaTime);
            else if (stage == 1)
            {
                transform.RotateAround(spawnObj.transform.position, Vector3.up, 40 * speed * Time.deltaTime);
                rot += 40 * speed * Time.deltaTime;
            }
            yield return null;
        }

    }


}
