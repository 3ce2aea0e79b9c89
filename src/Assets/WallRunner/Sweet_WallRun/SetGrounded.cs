/*
 * Tracks whether any collider overlaps this trigger and reports it to the player script as
 * grounded.
 */
using UnityEngine;

[System.Serializable]
public class SetGrounded : MonoBehaviour
{
    public RigidbodyFPS playerScript;

    void OnTriggerExit()
    {
        playerScript.setGrounded(false);
        playerScript.SetJumpAssistTimer(0.2f);
    }

    void OnTriggerStay()
    {
        playerScript.setGrounded(true);
    }
}
