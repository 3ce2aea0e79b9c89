/*
 * Bobs the object's local height on a sine wave while the movement axes have input, scaled by how
 * far they are pushed. It snaps back to the start height as soon as input stops.
 */
using System;
using UnityEngine;

[Serializable]
public class Headbobber : MonoBehaviour
{
    private float timer;
    public float bobbingSpeed;
    public float bobbingAmount;
    private float bobOffset;
    private float midpoint;

    public Headbobber()
    {
        bobbingSpeed = 0.4f;
        bobbingAmount = 0.05f;
    }

    public void Start()
    {
        midpoint = transform.localPosition.y;
    }

    public void Update()
    {
        float waveSlice = 0;
        float horizontal = UnityEngine.Input.GetAxis("Horizontal");
        float vertical = UnityEngine.Input.GetAxis("Vertical");
        if (Mathf.Abs(horizontal) == 0 && Mathf.Abs(vertical) == 0)
            timer = 0;
        else
        {
            // The sine is taken before timer advances, so the first moving frame gives 0; timer
            // steps bobbingSpeed radians per frame, not per second.
            waveSlice = Mathf.Sin(timer);
            timer = timer + bobbingSpeed;
            if (timer > Mathf.PI * 2)
                timer = timer - (Mathf.PI * 2);
        }
        if (waveSlice != 0)
        {
            float translateChange = waveSlice * bobbingAmount;
            // Example: full diagonal input sums to 2 and is clamped to 1, so at timer pi/2 the
            // offset is the full 0.05.
            float totalAxes = Mathf.Abs(horizontal) + Mathf.Abs(vertical);
            totalAxes = Mathf.Clamp(totalAxes, 0, 1.0f);
            translateChange = totalAxes * translateChange;
            bobOffset = translateChange;
        }
        else
            bobOffset = 0;
        float tempLocalPos = midpoint + bobOffset;
        Vector3 localPos = transform.localPosition;

        localPos.y = tempLocalPos;

        transform.localPosition = localPos;
        Debug.Log(bobOffset);
    }
}
