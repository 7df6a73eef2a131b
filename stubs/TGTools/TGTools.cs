// Stand-in for the studio SDK's entry point, the static class TGTools (plain, in-process): game pause and scene
// loading on the engine stand-in, the leaderboard ids, and the SDK's service objects (Billing, Ads, Social,
// Subscription, LocalNotification, RecordGameplay). As in the SDK, the services live on one "TGTools" GameObject
// kept across scene loads; it is made on first use, and made again if it was destroyed (e.g. by EngineLoop.Reset).
using UnityEngine;
using UnityEngine.SceneManagement;

public static class TGTools
{
    public enum TGLeaderBoardID { hours, EX }

    static GameObject root;

    static T Service<T>() where T : Component
    {
        if (root == null)
        {
            root = new GameObject("TGTools");
            Object.DontDestroyOnLoad(root);
            root.AddComponent<TGBilling>();
            root.AddComponent<TGAds>();
            root.AddComponent<TGSocial>();
            root.AddComponent<TGSubscription>();
            root.AddComponent<TGLocalNotification>();
            root.AddComponent<TGRecordGameplay>();
        }
        return root.GetComponent<T>();
    }

    public static TGBilling Billing => Service<TGBilling>();
    public static TGAds Ads => Service<TGAds>();
    public static TGSocial Social => Service<TGSocial>();
    public static TGSubscription Subscription => Service<TGSubscription>();
    public static TGLocalNotification LocalNotification => Service<TGLocalNotification>();
    public static TGRecordGameplay RecordGameplay => Service<TGRecordGameplay>();

    /// <summary>Stops (timeScale 0) or resumes (timeScale 1) game time. pauseAudio asks for the sound to be
    /// paused or resumed with it; the engine stand-in's AudioListener has no pause, so sound is left as it is.</summary>
    public static void PauseGame(bool pause, bool pauseAudio)
    {
        Time.timeScale = pause ? 0f : 1f;
    }

    public static void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
