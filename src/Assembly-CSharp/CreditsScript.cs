using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class CreditsScript : UnityEngine.MonoBehaviour
{
    public UIScrollBar scrollBar;

    /// <summary>
    /// Stays null until Awake fills it with the child UILabel components; RefreshLabels waits on
    /// this.
    /// </summary>
    private object creditsLabels;

    public virtual void Awake()
    {
        creditsLabels = transform.GetComponentsInChildren(typeof(UILabel));
    }

    public virtual void Update()
    {
        // Treats a scroll value of 0.99 or more as reaching the end of the credits.
        if (scrollBar.value >= 0.99f)
        {
            // The saved stat makes the notification and save happen once; later frames see 1 and
            // skip them.
            if (GameManager.saveData.statInts["A_CREDITS"] == 0)
            {
                GameManager.saveData.statInts["A_CREDITS"] = 1;
                GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[33]);
                GameManager.SaveData();
            }

            // Checked separately from the saved stat, so the Steam unlock is retried each frame at
            // the end while Steam is ready and entry 33 is not marked achieved.
            if (SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[33].achievementAchieved)
            {
                SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[33]);
            }
        }
    }

    public virtual IEnumerator RefreshLabels()
    {
        // Yields a frame at a time until Awake has filled creditsLabels.
        while (!RuntimeServices.ToBool(creditsLabels))
		{
            yield return null;
        }

        System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(creditsLabels);
        while (enumerator.MoveNext())
        {
            object   obj     = enumerator.Current;
            if (!(obj is UILabel))
            {
                obj = RuntimeServices.Coerce(obj, typeof(UILabel));
            }
            UILabel cl      = (UILabel)obj;
            cl.ProcessText();
            UnityRuntimeServices.Update(enumerator, cl);
        }
    }
}
