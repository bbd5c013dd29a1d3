/*
 * On the first run only, asks AndroidNativeUtility whether each configured package is installed.
 * It logs one event per installed known package, and a single "none" event once every check has
 * answered with no installed app. A PlayerPrefs key marks the run, so later launches skip it
 * entirely.
 */
using SA.Common.Pattern;
using UnityEngine;

public class InstalledAppsReporter : MonoBehaviour
{
    public string[] appPackages;

    private bool anyAppInstalled = false;
    /// <summary>
    /// The key is written as soon as the checks are issued, before any result arrives, so a session
    /// that ends early does not retry them.
    /// </summary>
    private string prefsKey = "INSTALLED_APPS_REPORTER_WAS_RUNNED";
    /// <summary>
    /// Starts huge so the counter cannot reach zero unless Awake has set it to the real number of
    /// checks.
    /// </summary>
    private int ammountToCheck = 999999; 

    private void Awake()
    {
        if (!PlayerPrefs.HasKey(prefsKey))
        {
            // With an empty appPackages array no callbacks arrive, so the "none" event is never
            // logged.
            ammountToCheck = appPackages.Length;
            // Subscribes before issuing the checks, so results delivered during the loop are still
            // counted. OnDestroy removes this static subscription.
            AndroidNativeUtility.OnPackageCheckResult += OnPackageCheckResult;
            foreach (var appPackage in appPackages)
            {
                SA.Common.Pattern.Singleton<AndroidNativeUtility>.Instance.CheckIsPackageInstalled(appPackage);
            }

            PlayerPrefs.SetInt(prefsKey, 1);
        }
    }

    private void OnDestroy()
    {
        AndroidNativeUtility.OnPackageCheckResult -= OnPackageCheckResult;
    }

    private void OnPackageCheckResult(AN_PackageCheckResult res)
    {
        if (res.IsSucceeded)
        {
            Report(res.packageName);
        }

        // Every result counts, whether it succeeded or not. A package listed twice is checked and
        // counted twice.
        ammountToCheck--;

        anyAppInstalled |= res.IsSucceeded;

        if (ammountToCheck == 0 && !anyAppInstalled)
        {
            SelbeDor.Other.InstalledAppsReporter.None.LogEvent();
        }
    }

    private void Report(string packageName)
    {
        // Only exact names left after the prefix is removed are recognised. Any other package logs
        // an error and sends no event.
        string strippedPackage = TrimStart(packageName, "com.telrenex.");

        if (strippedPackage == "geometryrace")
        {
            SelbeDor.Other.InstalledAppsReporter.GeometryRace.LogEvent();
        }
        else if (strippedPackage == "followtheline2")
        {
            SelbeDor.Other.InstalledAppsReporter.FTL2.LogEvent();
        }
        else if (strippedPackage == "jumpbuddies")
        {
            SelbeDor.Other.InstalledAppsReporter.JumpBuddies.LogEvent();
        }
        else if (strippedPackage == "sheepfrenzy2")
        {
            SelbeDor.Other.InstalledAppsReporter.SheepFrenzy2.LogEvent();
        }
        else if (strippedPackage == "splashydots")
        {
            SelbeDor.Other.InstalledAppsReporter.SplashyDots.LogEvent();
        }
        else if (strippedPackage == "bubblegumhero")
        {
            SelbeDor.Other.InstalledAppsReporter.BubblegumHero.LogEvent();
        }
        else if (strippedPackage == "mascotdunks")
        {
            SelbeDor.Other.InstalledAppsReporter.MascotDunks.LogEvent();
        }
        else if (strippedPackage == "mypixels")
        {
            SelbeDor.Other.InstalledAppsReporter.MyPixels.LogEvent();
        }
        else
        {
            Debug.LogError("InstalledAppsReported - package name not found ! Failed report.");
        }
    }

    private string TrimStart(string value, string toTrim)
    {
        // Removes the prefix only when it starts the string. For example, the prefix followed by
        // "mypixels" becomes "mypixels".
        if (value.StartsWith(toTrim))
        {
            int strLength = toTrim.Length;
            return value.Substring(strLength);
        }
        return value;
    }
}
