using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ParticleManager : MonoBehaviour
  {
    public int particleType;
    public List<ParticleSystem> particleSysReg = new List<ParticleSystem>();
    public List<ParticleSystem> particleSysHigh = new List<ParticleSystem>();
    public List<ParticleSystem> particleSysLow = new List<ParticleSystem>();
    private bool particlesDone = true;

    public void OnEnable()
    {
      int num = 0;
      switch(particleType)
      {
        case 0:
          num = 0;
          while(num<particleSysReg.Count)
          {
            particleSysReg[num].Play();
            ++num;
          }
          break;
        case 1:
          num = 0;
          while(num<particleSysHigh.Count)
          {
            particleSysHigh[num].Play();
            ++num;
          }
          break;
        case 2:
          num = 0;
          while(num<particleSysLow.Count)
          {
            particleSysLow[num].Play();
            ++num;
          }
          break;
      }
    }

    public void Update()
    {
      particlesDone = true;
      int num = 0;
      switch(particleType)
      {
        case 0:
          num = 0;
          while(num<particleSysReg.Count)
          {
            if(particleSysReg[num].IsAlive())
              particlesDone = false;
            ++num;
          }
          break;
        case 1:
          num = 0;
          while(num<particleSysHigh.Count)
          {
            if(particleSysHigh[num].IsAlive())
              particlesDone = false;
            ++num;
          }
          break;
        case 2:
          num = 0;
          while(num<particleSysLow.Count)
          {
            if(particleSysLow[num].IsAlive())
              particlesDone = false;
            ++num;
          }
          break;
      }
      if(!particlesDone)
        return;
      gameObject.SetActive(false);
    }
  }
