using System;
using UnityEngine;

[Serializable]
public class CandlestickFire : MonoBehaviour
{
    public Rigidbody candleRB;
    public GameObject[] fireParticles;
    public float extinguishSpeed;
    private bool fireOn;

    public CandlestickFire()
    {
        fireOn = true;
    }


    public void Update()
    {
        // if fire is on
        if (fireOn)
        {
            // check if candle is flying fast enough to extinguish its flame
            if (candleRB.velocity.magnitude > extinguishSpeed)
            {
                // kill flame
                for (int i = 0; i < fireParticles.Length; i++)
                {
                    fireParticles[i].SetActive(false);
                }
                fireOn = false;
            }
        }
    }
}
