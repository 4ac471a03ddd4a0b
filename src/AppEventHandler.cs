using UnityEngine;

/// <summary>
/// The one object that lives across scenes and hands the native bridge's answers on to the game:
/// sign-in, finished videos, purchases and the more-games badge.
/// </summary>
public class AppEventHandler : MonoBehaviour
{
    public enum Account { Alletro, Wellanor, Dradarel }

    public static Account account = Account.Alletro;
    public static string gameName = "YOUR_GAME_NAME";
    /// <summary>Ascending score thresholds, one for each id in Achievements.</summary>
    public static int[] AchievementPoints = { 100, 500, 1000 };
    public static string[] Achievements = { "YOUR_ACHIEVEMENT_ID_1", "YOUR_ACHIEVEMENT_ID_2", "YOUR_ACHIEVEMENT_ID_3" };

    /// <summary>True until the first menu clears it.</summary>
    public bool FirstAppLaunch = true;

    private static bool authenticated;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        authenticated = false;
        AlleTro.Bridge.OnGameCenterAuthenticated += OnAuthenticated;
        AlleTro.Bridge.OnIncentivizedAdFinished += OnVideoFinished;
        AlleTro.Bridge.OnPurchaseFinished += OnPurchaseFinished;
        AlleTro.Bridge.OnBadgeReceived += OnBadgeReceived;
    }

    void OnDestroy()
    {
        AlleTro.Bridge.OnGameCenterAuthenticated -= OnAuthenticated;
        AlleTro.Bridge.OnIncentivizedAdFinished -= OnVideoFinished;
        AlleTro.Bridge.OnPurchaseFinished -= OnPurchaseFinished;
        AlleTro.Bridge.OnBadgeReceived -= OnBadgeReceived;
    }

    void Update()
    {
        // ShopMenu.NoADs only sets the flag; the store is asked from here.
        if (SingletonPlayerPref.Instance.PlayerBuying)
        {
            SingletonPlayerPref.Instance.PlayerBuying = false;
            AlleTro.Bridge.purchaseItem("no_ads");
        }
    }

    public static bool IsPlayerGameCenterAuthenticated()
    {
        return authenticated;
    }

    /// <summary>Disables every button under panel, the look and the collider.</summary>
    public static void DisableAllButtons(GameObject panel)
    {
        foreach (UIButton button in panel.GetComponentsInChildren<UIButton>())
        {
            button.SetState(UIButtonColor.State.Disabled, false);
            button.collider.enabled = false;
        }
    }

    void OnAuthenticated(bool result)
    {
        authenticated = result;
        // Set by the menu's sign-in dialog, so the leaderboard opens once sign-in completes.
        if (result && SingletonPlayerPref.Instance.ShouldShowLeaderboard)
        {
            SingletonPlayerPref.Instance.ShouldShowLeaderboard = false;
            AlleTro.Bridge.showLeaderboard("YOUR_LEADERBOARD_ID");
        }
    }

    void OnVideoFinished(bool watched)
    {
        NotificationCenter.defaultCenter.postNotification(new BoolNotification(NotificationType.OnVideoShown, watched));
    }

    void OnPurchaseFinished(string productId, bool purchased)
    {
        if (purchased)
        {
            SingletonPlayerPref.Instance.NoAdsPurchased = 1;
            SingletonPlayerPref.Instance.Save();
            NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnBoughtItem));
        }
    }

    void OnBadgeReceived(int count)
    {
        SingletonPlayerPref.Instance.Badge = count;
        NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnBadgeUpdate));
    }
}
