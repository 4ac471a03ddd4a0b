/*
 * One script shared by several main-menu buttons. Start, OnDestroy and OnClick branch on the
 * GameObject's name, so each instance sets up only what its button needs: the fade-in, the sound
 * toggle, the Play fade-out and scene load, or the more-games badge. Clicks go to bridge calls,
 * the leaderboard, scene loading or the game-over notifications. An interstitial requested from
 * the game scene through ShowAdRequested is shown half a second after Start.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {

    public UIToggle SoundToggle;
    public GameObject Panel;
    public GameObject MoreGamesBadge;
    public GameObject MoreGamesBadgeSprite;

    private AppEventHandler appEventHandler;
    private MusicManager musicManager;
    private SceneFade sceneFade;

	// Use this for initialization
	void Start () 
    {
        // Clearing the shared flag first means any instance whose Start runs afterwards does not
        // schedule a second ad.
        if (SingletonPlayerPref.Instance.ShowAdRequested == true)
        {
            SingletonPlayerPref.Instance.ShowAdRequested = false;
            Invoke("ShowAd", 0.5f);
        }        
        
        // Only the Leaderboard instance handles the scene fade-in, so it happens once per load; it
        // is skipped on the first app launch.
        if (gameObject.name == "Leaderboard") 
        {
            appEventHandler = GameObject.Find("AppEventHandler").GetComponent<AppEventHandler> ();
            if (appEventHandler.FirstAppLaunch == true) 
            {
                appEventHandler.FirstAppLaunch = false;                    
            } 
            else 
            {
                sceneFade = GameObject.Find("SceneFade").GetComponent<SceneFade>();
                sceneFade.FadeIn();
            }
        }
        
        if (gameObject.name == "Toggle") 
        {
            musicManager = GameObject.Find("MusicManager").GetComponent<MusicManager> ();
            // Any SoundOption above zero means on; the global AudioListener volume is set to 1 or
            // 0 to match.
            bool option = (SingletonPlayerPref.Instance.SoundOption > 0);
            
            SoundToggle.value = option;
            EventDelegate.Add(SoundToggle.onChange, OnToggleChanged);
            
            AudioListener.volume = option ? 1 : 0;
            
            // The music manager persists across scenes, so music is started only if it isn't
            // already playing, which avoids restarting it on every menu visit.
            if (musicManager.IsMusicPlaying() == false)
            {
                musicManager.PlayMusic();
            }            
        }
        
        if (gameObject.name == "Multiplayer" || gameObject.name == "Play")
        {
            sceneFade = GameObject.Find("SceneFade").GetComponent<SceneFade>();
            
            if (gameObject.name == "Play")
            {
                // Play fades out on click and then loads NextSceneToLoad when OnFadeOutDone
                // arrives.
                NotificationCenter.defaultCenter.addListener(OnLoadNextScene, NotificationType.OnFadeOutDone);
            }
        }
        
        if(gameObject.name == "FreeGames")
        {
            NotificationCenter.defaultCenter.addListener(OnBadgeUpdate, NotificationType.OnBadgeUpdate);
            AlleTro.Bridge.OnShowMoreAppFailed += OnFailedShowMoreApps;
            if (SingletonPlayerPref.Instance.Badge > 0)
            {
                MoreGamesBadge.SetActive(true);
                MoreGamesBadgeSprite.SetActive(true);
                MoreGamesBadge.GetComponent<UILabel> ().text = SingletonPlayerPref.Instance.Badge.ToString ();
            }
            else
            {
                MoreGamesBadge.SetActive(false);
                MoreGamesBadgeSprite.SetActive(false);
            }
        }
    }

    void OnDestroy() 
    {
        // Only FreeGames subscribes, but removing an unsubscribed handler from a C# event does
        // nothing, so every instance can run this.
        AlleTro.Bridge.OnShowMoreAppFailed -= OnFailedShowMoreApps;
        
        if (gameObject.name == "Toggle")
        {
            EventDelegate.Remove(SoundToggle.onChange, OnToggleChanged);
        }
        else if(gameObject.name == "Play")
        {
            NotificationCenter.defaultCenter.removeListener(OnLoadNextScene, NotificationType.OnFadeOutDone);
        }
        else if(gameObject.name == "FreeGames")
        {
            NotificationCenter.defaultCenter.removeListener(OnBadgeUpdate, NotificationType.OnBadgeUpdate);            
        }
    }

    void OnToggleChanged()
    {       
        SingletonPlayerPref.Instance.SoundOption = SoundToggle.value ? 1 : 0;
        AudioListener.volume = SoundToggle.value ? 1 : 0;        
    }

    void OnClick()
    {
		// Branches on the name of the object under the current touch.
		if (UICamera.currentTouch != null) 
		{
			if (UICamera.currentTouch.current != null) 
            {             
                string name = UICamera.currentTouch.current.name;
				if (name == "FreeGames")
                {
                    AlleTro.Bridge.showMoreApps();
                    MoreGamesBadge.SetActive(false);
                    MoreGamesBadgeSprite.SetActive(false);
                    SingletonPlayerPref.Instance.Badge = 0;
				} 
				else if (name == "Leaderboard") 
                {
                    if (AppEventHandler.IsPlayerGameCenterAuthenticated())
                    {
                        AlleTro.Bridge.showLeaderboard("YOUR_LEADERBOARD_ID");
                    }
                    else
                    {                        
                        // When not signed in, this asks the player to log in; OnDialogComplete
                        // handles the answer.
                        AlleTro.Dialog dialog = AlleTro.Dialog.Create("Leaderboard", "You are not logged in Google Play to see the leaderboard. Do you want to login now?", "Yes", "No");
                        dialog.OnComplete += OnDialogComplete; 
                    }
				} 
                else if (name == "Play")
                {
                    // Buttons are disabled before the fade so a second tap cannot start another
                    // transition.
                    SingletonPlayerPref.Instance.NextSceneToLoad = "PickPlayer";
                    AppEventHandler.DisableAllButtons(Panel);
                    sceneFade.FadeOut();
                }           
                else if (name == "PlayAgain")
                {
                    // The answer comes back through AppEventHandler as OnVideoShown.
                    AlleTro.Bridge.showHZIncentivizedAd("score-menu");
                }
                else if (name == "ReturnToMenu")
                {
                    NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnPressedReturnToMenu));
                }
			}
		}
	}

    public void OnFailedShowMoreApps()
    {
         // If the more-apps view fails, an interstitial is shown instead, unless ads were bought
         // or one is already pending.
         if (SingletonPlayerPref.Instance.NoAdsPurchased == 0 &&
            !SingletonPlayerPref.Instance.ShowAdRequested)
        {
            AlleTro.Bridge.showHZInterstitialAd("main-menu");
        }
    }

    void OnDialogComplete(bool result)
    {
        if (result == true)
        {
            // The flag is set before login starts so the leaderboard can be shown once login
            // completes.
            SingletonPlayerPref.Instance.ShouldShowLeaderboard = true;
            AlleTro.Bridge.initGameCenterManager();
        }
    }

    void OnLoadNextScene(Notification note)
    {
        Application.LoadLevel(SingletonPlayerPref.Instance.NextSceneToLoad);
    }

    void OnBadgeUpdate(Notification note)
    {
        MoreGamesBadge.SetActive(true);
        MoreGamesBadgeSprite.SetActive(true);
        MoreGamesBadge.GetComponent<UILabel> ().text = SingletonPlayerPref.Instance.Badge.ToString ();
        retinaProUtil.sharedInstance.refreshAllWidgetsPixelPerfect(Panel);
		UIPanel panel = Panel.GetComponent<UIPanel> ();
		if (panel != null) 
		{
			panel.BroadcastMessage ("Update", SendMessageOptions.DontRequireReceiver);
		}        
    }

    void ShowAd() 
    {
        AlleTro.Bridge.showHZInterstitialAd("score-menu");
    }
}
