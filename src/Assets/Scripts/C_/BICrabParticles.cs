/*
 * Drives a particle burst with optional random rainbow recolouring. Awake fires one red emission
 * at the object's own position. SimpleEmit switches the system to world space with gravity
 * modifier 2, plays it, and starts ExplodeExistingPoints. After a delay, that coroutine reads back
 * the live particles and, when _rainbow is set, gives each a colour from GetRainbowColor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BICrabParticles : MonoBehaviour {

    public ParticleSystem _particleSystem;

    private Color _particleColor;
    private bool _rainbow;

    public BICrabParticles()
    {
        _particleColor = Color.white;
    }

    public void Awake()
    {
        SimpleEmit(Color.red, transform.position, DamageType.None);
    }

    public void SimpleEmit(Color color, Vector3 hitPoint, DamageType type)
    {
        if (hitPoint == Vector3.zero)
            hitPoint = transform.position;
        _particleColor.a = 1;
        _particleSystem.simulationSpace = ParticleSystemSimulationSpace.World;
        _particleSystem.gravityModifier = 2;
        _particleSystem.Play();

        float blacklightCircleDelay = 0;
        StartCoroutine_Auto(ExplodeExistingPoints(blacklightCircleDelay, color, hitPoint));
    }

    public IEnumerator ExplodeExistingPoints(float delay, Color color, Vector3 hitPoint)
    {
        if (hitPoint == Vector3.zero)
            hitPoint = transform.position;
        yield return new WaitForSeconds(delay);

        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[_particleSystem.maxParticles];

        // The buffer is sized to maxParticles so it can hold every live particle; only the first
        // alive entries are filled and written back.
        int alive = _particleSystem.GetParticles(particles);

        for (int i = 0; i < alive; i++)
        {
            if (_rainbow)
                particles[i].color = GetRainbowColor();
        }

        _particleSystem.SetParticles(particles, alive);

    }

    //methods
    public Color GetColor()
    {
        // Range with int arguments excludes 10, so this is a 1 in 10 chance of the inverse colour;
        // for white that is black, giving a grey between 0.4 and 0.
        if (UnityEngine.Random.Range(0, 10) == 0)
            return Color.Lerp(Color.white, GetColorInverse(_particleColor), UnityEngine.Random.Range(0.6f, 1.0f));
        else
            return Color.Lerp(Color.white, _particleColor, UnityEngine.Random.Range(0.6f, 1.0f));
    }
    public Color GetColorInverse(Color color)
    {
        return new Color(1 - color.r, 1 - color.g, 1 - color.b, color.a);
    }
    public Color GetRainbowColor()
    {
        // Each case sets one channel to 1, one to 0 and one to a random value up to 0.85, giving a
        // saturated hue; the final Lerp keeps 90 to 100 percent of it and whitens the rest.
        int rand = UnityEngine.Random.Range(0, 5);
        Color col = new Color();
        switch (rand)
        {
            case 0:
                col = new Color(1, UnityEngine.Random.Range(0.0f, 0.85f), 0, 1);
                break;
            case 1:
                col = new Color(UnityEngine.Random.Range(0.0f, 0.85f), 1, 0, 1);
                break;
            case 2:
                col = new Color(1, 0, UnityEngine.Random.Range(0.0f, 0.85f), 1);
                break;
            case 3:
                col = new Color(UnityEngine.Random.Range(0.0f, 0.85f), 0, 1, 1);
                break;
            case 4:
                col = new Color(0, 1, UnityEngine.Random.Range(0.0f, 0.85f), 1);
                break;
            default:
                col = new Color(0, UnityEngine.Random.Range(0.0f, 0.85f), 1, 1);
                break;
        }
        return Color.Lerp(Color.white, col, UnityEngine.Random.Range(0.9f, 1.0f));
    }




}
