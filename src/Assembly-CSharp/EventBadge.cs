/*
 * Announces an event with a badge that grows, waits two seconds and flies to the event panel. It
 * then has the room manager start the first queued event and destroys itself.
 */
using System;
using System.Collections;

[Serializable]
public class EventBadge : UnityEngine.MonoBehaviour
{
    public TweenScale tweenScale;

    public virtual void Awake()
    {
        tweenScale.PlayForward();
        StartCoroutine_Auto(MoveEventBadge());
    }

    public virtual IEnumerator MoveEventBadge()
    {
        yield return new UnityEngine.WaitForSeconds(2f);
        // The badge moves at 2 world units per second until it is within 0.01 units of the panel.
        while (UnityEngine.Vector3.Distance(transform.position, LevelManager.roomManager.playerUI.eventPanel.transform.position) > 0.01f)
        {
            transform.position = UnityEngine.Vector3.MoveTowards(transform.position, LevelManager.roomManager.playerUI.eventPanel.transform.position, 
                                                                 2f * UnityEngine.Time.deltaTime);
            yield return null;
        }

        // currEvents[0] is read without a count check, so the queue must hold an event at this
        // point. A flashy first event is dropped when the FlashyEffects preference is 1.
        if (LevelManager.currEvents[0].flashy && UnityEngine.PlayerPrefs.GetInt("FlashyEffects", 0) == 1)
        {
            LevelManager.currEvents.RemoveAt(0);
        }

        if (LevelManager.currEvents.Count > 0) LevelManager.roomManager.StartEvent(LevelManager.currEvents[0]);
        UnityEngine.Object.Destroy(gameObject);
    }
}
