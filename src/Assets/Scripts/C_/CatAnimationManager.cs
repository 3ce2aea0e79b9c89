/*
 * When CatAnimationFinished is called, plays a random state from LevelManager.catAnimStates on
 * layer 0 from its start.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class CatAnimationManager : MonoBehaviour {

    public Animator thisAnimator;
    
	public void CatAnimationFinished ()
	{
        int rand = UnityEngine.Random.Range(0, LevelManager.catAnimStates.Count);
        thisAnimator.Play(LevelManager.catAnimStates[rand], 0, 0.0f);
	}

}
