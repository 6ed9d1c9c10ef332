/*
 * Turns game events into page-view paths and reports them: each public method builds a
 * slash-separated path and passes it to LogPageView, which sends it to Google.analytics when that
 * is set and otherwise writes it to the Unity log.
 */
using UnityEngine;

public static class GoogleAnalytics
{
    static string FormatPageString(string pPage)
    {
        // Returns the path unchanged; every logged path passes through here, so one place can
        // reshape them all.
        return pPage;
    }

    static void LogPageView(string pPage)
    {
        if (Google.analytics != null)
        {
            Google.analytics.logPageView(FormatPageString(pPage));
        }
        else
        {
            Debug.Log(FormatPageString(pPage));
        }
    }

    public static void Boot()
    {
        LogPageView("Boot");
    }

    public static void BuyCreds(int pCreds)
    {
        LogPageView("Creds/" + pCreds + "/Buy");
    }

    public static void SelectLevel(int pIndex)
    {
        LogPageView("Level/" + pIndex + "/Select");
    }

    public static void SelectTrack(string pTitle)
    {
        LogPageView("Track/" + pTitle + "/Select");
    }

    public static void UnlockLevel(int pIndex)
    {
        LogPageView("Level/" + pIndex + "/Unlock");
    }

    public static void SelectShip(string pShip)
    {
        LogPageView("Ship/" + pShip + "/Select");
    }

    /// <summary>
    /// Ships are unlocked by index but selected by name, so their paths differ in form.
    /// </summary>
    public static void UnlockShip(int pIndex)
    {
        LogPageView("Ship/" + pIndex + "/Unlock");
    }

    public static void SelectPowerup(string pTitle)
    {
        LogPageView("Powerup/" + pTitle + "/Select");
    }

    public static void UpgradePowerup(string pTitle, int pLevel)
    {
        // The title comes before the level: a title T at level 2 logs Powerup/T/Upgrade/2.
        LogPageView("Powerup/" + pTitle + "/Upgrade/" + pLevel);
    }

    public static void StartLevel(int pIndex)
    {
        LogPageView("Level/" + pIndex + "/Start");
    }

    public static void DieLevel(int pIndex, int pLap)
    {
        // For example, level 3 and lap 2 give Level/3/Die/Lap/2.
        LogPageView("Level/" + pIndex + "/Die/Lap/" + pLap);
    }

    public static void ExitLevel(int pIndex)
    {
        LogPageView("Level/" + pIndex + "/Exit");
    }

    public static void ReplayLevel(int pIndex)
    {
        LogPageView("Level/" + pIndex + "/Replay");
    }

    public static void FacebookLogin()
    {
        LogPageView("Facebook/Login");
    }

    public static void FacebookShare()
    {
        LogPageView("Facebook/Share");
    }

    public static void ClickITunes(string pPage)
    {
        LogPageView("iTunes/" + pPage);
    }
}
