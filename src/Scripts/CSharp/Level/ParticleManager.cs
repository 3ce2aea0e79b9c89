/*
 * Plays one of three particle-system lists when enabled and deactivates its GameObject once none
 * of that list is still alive, so the effect can be re-enabled later and play again. particleType
 * picks the list: 0 for particleSysReg, 1 for particleSysHigh, 2 for particleSysLow.
 */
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
      int i = 0;
      switch(particleType)
      {
        case 0:
          i = 0;
          while(i<particleSysReg.Count)
          {
            particleSysReg[i].Play();
            ++i;
          }
          break;
        case 1:
          i = 0;
          while(i<particleSysHigh.Count)
          {
            particleSysHigh[i].Play();
            ++i;
          }
          break;
        case 2:
          i = 0;
          while(i<particleSysLow.Count)
          {
            particleSysLow[i].Play();
            ++i;
          }
          break;
      }
    }

    public void Update()
    {
      // The flag starts true each frame and any living system clears it. With an empty list, or a
      // particleType outside 0 to 2, nothing clears it, so the object deactivates on its first
      // Update.
      particlesDone = true;
      int i = 0;
      switch(particleType)
      {
        case 0:
          i = 0;
          while(i<particleSysReg.Count)
          {
            if(particleSysReg[i].IsAlive())
              particlesDone = false;
            ++i;
          }
          break;
        case 1:
          i = 0;
          while(i<particleSysHigh.Count)
          {
            if(particleSysHigh[i].IsAlive())
              particlesDone = false;
            ++i;
          }
          break;
        case 2:
          i = 0;
          while(i<particleSysLow.Count)
          {
            if(particleSysLow[i].IsAlive())
              particlesDone = false;
            ++i;
          }
          break;
      }
      if(!particlesDone)
        return;
      gameObject.SetActive(false);
    }
  }
