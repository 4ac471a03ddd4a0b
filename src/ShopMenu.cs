/*
 * Drives the shop screen: on start it shows the saved coin count and upgrade prices from
 * SingletonPlayerPref, and it disables the no-ads button once that purchase is recorded. It
 * listens on NotificationCenter for three events. A finished fade-out loads the scene named in
 * NextSceneToLoad, a completed purchase re-checks the no-ads flag, and a shown rewarded video
 * grants coins. GoBack and PlayGame pick the next scene, lock the buttons and start the fade, so
 * the scene itself is loaded by the fade-out handler. OnDestroy removes all three listeners.
 */
using UnityEngine;

public class ShopMenu : MonoBehaviour
{
    /// <summary>
    /// Base step of the upgrade price ladder used by GetPriceByLevel.
    /// </summary>
    private const int UPGRADE_PRICE = 25;
    private const int FREE_COINS_REWARD = 25;

    public GameObject Coins;
    public UISprite NitroProgress;
    public UILabel NitroPrice;
    public UISprite MagnetProgress;
    public UILabel MagnetPrice;
    public UISprite DoubleScoreProgress;
    public UILabel DoubleScorePrice;
    public UILabel PriceNoAds;

    private SceneFade sceneFade;
    
    void Start()
    {
        // Looks the fader up by object name; GoBack and PlayGame rely on it being set here.
        sceneFade = GameObject.Find("SceneFade").GetComponent<SceneFade>();
        // register listener on notification
        NotificationCenter.defaultCenter.addListener(LoadLastScene, NotificationType.OnFadeOutDone);

        NotificationCenter.defaultCenter.addListener(OnBoughtComplete, NotificationType.OnBoughtItem);

        Coins.GetComponent<UILabel>().text = SingletonPlayerPref.Instance.PlayerCoins.ToString();
        SetPriceLabelByLevel(NitroPrice, SingletonPlayerPref.Instance.NitroLevel);
        SetPriceLabelByLevel(MagnetPrice, SingletonPlayerPref.Instance.MagnetLevel);
        SetPriceLabelByLevel(DoubleScorePrice, SingletonPlayerPref.Instance.DoubleScoreLevel);

        // Any nonzero NoAdsPurchased counts as bought here, while OnBoughtComplete reacts only to
        // the value 1.
        if (SingletonPlayerPref.Instance.NoAdsPurchased == 0)
            return;

        DisableNoADs();
    }

    void OnDestroy()
    {
        NotificationCenter.defaultCenter.removeListener(LoadLastScene, NotificationType.OnFadeOutDone);
        NotificationCenter.defaultCenter.removeListener(OnBoughtComplete, NotificationType.OnBoughtItem);
        NotificationCenter.defaultCenter.removeListener(GiveFreeCoins, NotificationType.OnVideoShown);
    }

    public void GoBack()
    {
        AppEventHandler.DisableAllButtons(gameObject);
        sceneFade.FadeOut();
        SingletonPlayerPref.Instance.NextSceneToLoad = "MainMenu";
        SingletonPlayerPref.Instance.ShouldFadeIn = true;
    }

    public void NoADs()
    {
        // No purchase result is handled here; OnBoughtComplete re-reads NoAdsPurchased when an
        // OnBoughtItem notification is posted.
        SingletonPlayerPref.Instance.PlayerBuying = true;
    }

    void OnBoughtComplete(Notification note)
    {
        if (SingletonPlayerPref.Instance.NoAdsPurchased == 1)
            DisableNoADs();
    }

    void DisableNoADs()
    {
        PriceNoAds.text = "DONE!";
        UIButton button = PriceNoAds.GetComponentInParent<UIButton>();
        button.SetState(UIButtonColor.State.Disabled, false);
        // Turning off the collider keeps taps from reaching the button, in addition to its
        // disabled look.
        button.collider.enabled = false;
    }

    public void FreeCoins()
    {
        // Removed first so that a second tap does not count one video twice.
        NotificationCenter.defaultCenter.removeListener(GiveFreeCoins, NotificationType.OnVideoShown);
        NotificationCenter.defaultCenter.addListener(GiveFreeCoins, NotificationType.OnVideoShown);
        AlleTro.Bridge.showHZIncentivizedAd("shop-menu");
    }

    int GetPriceByLevel(int level)
    {
        // The stored level is shifted by one before pricing, e.g. level 0 gives 25, level 3 gives
        // 4 * 25 = 100, and level 4 gives 150 + 50 * 0 = 150.
        level++;
        return level < 5 ? UPGRADE_PRICE * level : 150 + 50 * (level % 5);
    }

    void SetPriceLabelByLevel(UILabel label, int level)
    {
        int price = GetPriceByLevel(level);
        // A price of 350 or more marks the upgrade as maxed, e.g. level 8 gives 150 + 50 * 4 =
        // 350, so the label shows --- and its parent button is disabled.
        if (price < 350)
            label.text = price.ToString();
        else
        {
            label.text = "---";
            UIButton button = label.GetComponentInParent<UIButton>();
            button.SetState(UIButtonColor.State.Disabled, false);
            button.collider.enabled = false;
        }
    }

    public void PlayGame()
    {
        // The first play routes through HowToPlay and marks the tutorial as shown, so later plays
        // go straight to GamePlay.
        if (!SingletonPlayerPref.Instance.TutorialShowedToPlayer)
        {
            SingletonPlayerPref.Instance.NextSceneToLoad = "HowToPlay";
            SingletonPlayerPref.Instance.TutorialShowedToPlayer = true;
        }
        else
            SingletonPlayerPref.Instance.NextSceneToLoad = "GamePlay";

        AppEventHandler.DisableAllButtons(gameObject);
        sceneFade.FadeOut();
        SingletonPlayerPref.Instance.ShouldFadeIn = true;
    }

    void GiveFreeCoins(Notification note)
    {
        // Every OnVideoShown note is treated as a BoolNotification; a false varBool grants
        // nothing.
        BoolNotification bn = note as BoolNotification;
        if (bn.varBool)
        {
            SingletonPlayerPref.Instance.PlayerCoins += FREE_COINS_REWARD;
            Coins.GetComponent<UILabel>().text = SingletonPlayerPref.Instance.PlayerCoins.ToString();
            // Persisted at once, so the granted coins do not depend on a later save.
            SingletonPlayerPref.Instance.Save();
        }
    }

    void LoadLastScene(Notification note)
    {
        // Loads whatever NextSceneToLoad holds when the fade-out notification arrives, as set by
        // GoBack or PlayGame.
        Application.LoadLevel(SingletonPlayerPref.Instance.NextSceneToLoad);
    }

}
