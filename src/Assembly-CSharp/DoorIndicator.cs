/*
 * Places a screen-edge arrow that points toward a door when the player is not facing it. SetVars
 * must run first, because it stores the player and sets the flag that lets Update run, and it
 * reads doorRend, which must already be assigned. Each frame, Update flattens the direction to the
 * door and then either shows the left or right arrow or moves the sprite far off screen.
 */
using System;

[Serializable]
public class DoorIndicator : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject playerObj;

    public UnityEngine.Transform doorTran;

    public UnityEngine.Renderer doorRend;

    private UISprite doorSprite;

    private UnityEngine.Vector3 drDir;

    private UnityEngine.Vector3 drIndPos;

    private UnityEngine.Vector3 playerR;

    private UnityEngine.Vector3 playerL;

    private bool varsSet;

    public virtual void Start()
    {
        doorSprite = GetComponent(typeof(UISprite)) as UISprite;
    }

    public virtual void Update()
    {
        if (varsSet)
        {
            // Setting the door point to the player's height keeps the direction horizontal, so the
            // door's height does not change the angles.
            UnityEngine.Vector3 doorCenter = doorRend.bounds.center;
            doorCenter.y = playerObj.transform.position.y;
            drDir    = (doorCenter - playerObj.transform.position).normalized;
            playerR  = playerObj.transform.right;
            playerL  = -playerR;
            if (UnityEngine.Vector3.Angle(drDir, playerObj.transform.forward) >= 40f)
            {
                // The arrow drops lower as the door moves behind the player: at 40° the factor is
                // 1.036 - 0.44 = 0.596 of half the screen height, at 90° it is 0.046, and at 180°
                // it is -0.944, below the centre.
                float heightFactor = 1.036f - UnityEngine.Vector3.Angle(playerObj.transform.forward, drDir) * 0.011f;
                // Whichever of the player's right or left is closer in angle to the door picks the
                // sprite and the x position, which is 0.8 of half the screen width from the
                // centre.
                if (UnityEngine.Vector3.Angle(drDir, playerR) < UnityEngine.Vector3.Angle(drDir, playerL))
                {
                    doorSprite.spriteName = "DoorIndicatorR";
                    drIndPos =
                        new UnityEngine.Vector3(UnityEngine.Screen.width / 2 * 0.8f, UnityEngine.Screen.height / 2 * heightFactor, 0f);
                }
                else
                {
                    doorSprite.spriteName = "DoorIndicatorL";
                    drIndPos =
                        new UnityEngine.Vector3(-(UnityEngine.Screen.width / 2) * 0.8f, UnityEngine.Screen.height / 2 * heightFactor, 0f);
                }
                transform.localPosition = drIndPos;
            }
            else
            {
                // Within 40° of facing the door, the arrow is parked ten screen sizes away instead
                // of being disabled.
                transform.localPosition =
                    new UnityEngine.Vector3(UnityEngine.Screen.width * 10f, UnityEngine.Screen.height * 10f, 0f);
            }
        }
    }

    public virtual void SetVars(UnityEngine.GameObject pO, UnityEngine.Transform dT)
    {
        playerObj = pO;
        doorTran  = dT;
        drDir     = (doorRend.bounds.center - playerObj.transform.position).normalized;
        playerR   = playerObj.transform.right;
        playerL   = -playerR;
        varsSet   = true;
    }
}
