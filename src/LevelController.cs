/*
 * Runs one play session of the driving game: Start spawns the chosen car under this object and
 * wires the intro labels, then Update moves through the GameState phases to time obstacle spawns,
 * add score, trigger speed-ups, read touches and ease the camera field of view. It talks to other
 * components only through NotificationCenter, posting spawn, touch and speed-up notifications and
 * handling intro, jump, land, hit, destroy, menu, video and multiplier notifications. All eleven
 * listeners are added in Start and removed in OnDestroy. After game over it either fades straight
 * to the main menu or shows a play-again screen, depending on NoAdsPurchased.
 */
using UnityEngine;

public class LevelController : MonoBehaviour {

    /// <summary>
    /// Length in seconds of every fade this class starts, and also the Invoke delay before
    /// LoadMainMenu so the scene changes once the fade has finished.
    /// </summary>
    private const float fadeInOutTime = 0.25f;
    /// <summary>
    /// Start sets OnIntro, OnIntroDone moves to OnGamePlay, OnPlayerDestroyed to OnGameOver, and
    /// the ads path then parks in OnWaitingUserResponse. OnPressedPlayAgain sets OnPlayAgain, which
    /// returns to OnGamePlay once the life bar is full. Update does nothing for OnIntro or
    /// OnWaitingUserResponse except the achievement check.
    /// </summary>
    public enum GameState {
        OnIntro,
        OnGamePlay,
        OnGameOver,
        OnWaitingUserResponse,
        OnPlayAgain
    };
    /// <summary>
    /// Called at most once per life from OnReceiveDamage; OnPressedPlayAgain clears
    /// alreadyChangeColor and restores originalLifeColor.
    /// </summary>
    private void ChangeColor() {
        LifeBar.color = dyingColor;
        alreadyChangeColor = true;
    }

    public Camera GameCamera;
    public AudioSource SpeedUpAudio;
    public GameObject FadeObject;
    public GameObject NGUIPanel;
    public UILabel ScoreLabel;
    public UILabel TapToAccelerate;
    public UILabel TapToJump;
    public UILabel Go;
    public UILabel SpeedUp;
    public UILabel GameOverLabel;
    public UISprite LifeBar;
    public UISprite AccelerationIcon;
    public UISprite JumpIcon;
    public UISprite PlayAgain;
    public UISprite ReturnToMenu;
    public UITexture BlackBG;
    /// <summary>
    /// Extra distance past the screen edge, used for both the off-screen right start of the Go
    /// label in Start and its mirrored off-screen left target in OnGoFirstTweenerFinished.
    /// </summary>
    public float LabelOffset;
    public float SpeedUpOriginalScale = 0.1f;
    public float SpeedUpFinalScale = 1.5f;
    public Transform StartPoint;
    public Transform GamePlayPoint;
    /// <summary>
    /// Indexed by the saved PlayerCar choice in Start, so that value must be a valid index into
    /// this array.
    /// </summary>
    public GameObject[] Cars = new GameObject[4];

    /// <summary>
    /// Seconds spent in OnGameOver before the menu loads (no-ads path) or the play-again screen
    /// appears.
    /// </summary>
    public float TimeBeforeDeath = 3.0f;
    public float ObstacleMinSpawnTime = 1.0f;
    public float ObstacleMaxSpawnTime = 3.0f;
    /// <summary>
    /// The field of view eases between this value and CameraMaxFovWhenAcceleration at
    /// CameraFovIncrement degrees per second.
    /// </summary>
    public float CameraMinFovWhenAcceleration = 70.0f;
    public float CameraMaxFovWhenAcceleration = 80.0f;
    public float CameraFovIncrement = 15.0f;
    /// <summary>
    /// Seconds between score ticks; 0.07 gives roughly 14 ticks per second.
    /// </summary>
    public float ScoreUpdateTime = 0.07f;

    /// <summary>
    /// Points per tick while accelerating, against 1 otherwise, both multiplied by scoreMultiplier.
    /// </summary>
    public int ScoreIncrement = 2;
    /// <summary>
    /// Score of the next speed-up; it grows by SpeedUpIncrement each time, so the defaults fire at
    /// 300, 600, 900 and so on.
    /// </summary>
    public int SpeedUpAchievedAt = 300;
    public int SpeedUpIncrement = 300;
    public float SpeedIncrementWhenSpeedUp = 5.0f;

    private SceneFade sceneFade;
    /// <summary>
    /// Starts at 1 and is replaced from OnScoreMultiplierChanged.
    /// </summary>
    private int scoreMultiplier;
    private int scoreCounter;
    private int CarSelected;
    private int touchID;
    /// <summary>
    /// Life bar fill fraction below which the bar turns dyingColor.
    /// </summary>
    private const float CHANGE_COLOR_LIFE_BAR = 0.4f;
    /// <summary>
    /// Divisor that turns damage into a fill fraction: damage 25 removes 0.25 of the bar.
    /// </summary>
    private const int PLAYER_MAX_LIFE = 100;
    /// <summary>
    /// Both the number of frames of shake left and its strength, set by OnPlayerHitFromBack.
    /// </summary>
    private float shakeAmount;
    /// <summary>
    /// Seconds since the last obstacle spawn, compared against waitTime.
    /// </summary>
    private float totalTime;
    private float totalTimeForGameOver;
    private float waitTime;
    private float scoreUpdateTime;
    private float timeForRestart;
    private bool playerIsGrounded;
    private bool screenTouchedAccel;
    private bool screenTouchedJump;
    private bool fadeOut;
    private bool alreadyChangeColor;
    /// <summary>
    /// cameraPosition is the camera's rest position; every shake frame sets the camera to this
    /// point plus an offset.
    /// </summary>
    private Vector3 cameraPosition, touchLocation;
    private Ray touchLocationRay;
    private Color originalLifeColor, dyingColor;
    /// <summary>
    /// These notification objects are created once in Start and reused. message carries different
    /// types at different times (spawn, play-again, return-to-menu), so each post sets its type
    /// first.
    /// </summary>
    private Notification message;
    private BoolNotification boolMessageAccel;
    private BoolNotification boolMessageJump;
    private FloatNotification floatMessage;
    private GameState state;


    /// <summary>
    /// Awake runs before Start, so the fader exists and is hidden by the time Start may call
    /// FadeIn.
    /// </summary>
    private void Awake() 
    {
        GameObject fader = (GameObject)Instantiate(FadeObject, Vector3.zero, Quaternion.identity);
        sceneFade = fader.GetComponent<SceneFade>();
        sceneFade.HideFade();
    }

    // Use this for initialization
    void Start () 
    {
        // Resets every per-run value, because a fresh scene load is the only full reset;
        // play-again keeps score and speed-up progress.
        scoreMultiplier = 1;
        scoreCounter = 0;
        shakeAmount = 0;
        totalTime = 0;
        totalTimeForGameOver = 0;
        // The first obstacle waits a random time between the min and max spawn times.
        waitTime = Random.Range(ObstacleMinSpawnTime, ObstacleMaxSpawnTime);
        scoreUpdateTime = 0;
        playerIsGrounded = true;
        screenTouchedAccel = false;
        screenTouchedJump = false;
        // Captured once here; shake offsets are always taken around this point.
        cameraPosition = GameCamera.transform.position;
        originalLifeColor = LifeBar.color;
        dyingColor = Color.red;
        message = new Notification(NotificationType.OnSpawnObstacle);
        boolMessageAccel = new BoolNotification(NotificationType.OnTouchedScreenAccel, false);
        boolMessageJump = new BoolNotification(NotificationType.OnTouchedScreenJump, false);
        floatMessage = new FloatNotification(NotificationType.OnSpeedUp, 0.0f);
        state = GameState.OnIntro;
        // Selected car index comes from saved prefs, set before this scene loads.
        CarSelected = SingletonPlayerPref.Instance.PlayerCar;

        if (SingletonPlayerPref.Instance.ShouldFadeIn == true)
        {
            sceneFade.FadeIn(fadeInOutTime);
        }

        // Each tap label carries two TweenAlpha components; the first fades it in here, the second
        // is configured later in OnTapToFirstTweenerFinished to fade it out.
        TweenAlpha[] tweenerTapAccel = TapToAccelerate.GetComponents<TweenAlpha>();
        tweenerTapAccel[0].from = 0.0f;
        tweenerTapAccel[0].to = 1.0f;
        TweenAlpha[] tweenerTapJump = TapToJump.GetComponents<TweenAlpha>();
        tweenerTapJump[0].from = 0.0f;
        tweenerTapJump[0].to = 1.0f;

        // Places Go just past the right edge: half of screen width plus label width, plus
        // LabelOffset. For example, a screen width of 1024 and a label width of 200 give x = 612 +
        // LabelOffset.
        Go.transform.localPosition = new Vector3((Screen.width + Go.width) / 2.0f + LabelOffset, 0.0f, 0.0f);
        TweenPosition[] tweenerGo = Go.GetComponents<TweenPosition>();
        tweenerGo[0].from = Go.transform.localPosition;

        // SpeedUp starts tiny, and its TweenScale grows it to SpeedUpFinalScale each time
        // OnSpeedUpReached plays it.
        SpeedUp.transform.localScale = new Vector3(SpeedUpOriginalScale, SpeedUpOriginalScale, SpeedUpOriginalScale);
        TweenScale tweenerSpeedUp = SpeedUp.GetComponent<TweenScale>();
        tweenerSpeedUp.from = SpeedUp.transform.localScale;
        tweenerSpeedUp.to = new Vector3(SpeedUpFinalScale, SpeedUpFinalScale, SpeedUpFinalScale);

        // The car is parented to this object, so destroying the controller also destroys the car.
        GameObject player = (GameObject)Instantiate(Cars[CarSelected], StartPoint.position, StartPoint.rotation);
        PlayerControls playerControls = player.GetComponent<PlayerControls>();
        playerControls.StartPosition = StartPoint;
        playerControls.GamePlayPosition = GamePlayPoint;
        playerControls.GameCamera = GameCamera;
        player.transform.parent = transform;

        // Init is called only after the start, gameplay and camera references are assigned.
        playerControls.Init();
        NotificationCenter.defaultCenter.addListener(OnPlayerDestroyed, NotificationType.OnPlayerDestroyed);
        NotificationCenter.defaultCenter.addListener(OnIntroDone, NotificationType.OnIntroDone);
        NotificationCenter.defaultCenter.addListener(OnPlayerJumps, NotificationType.OnPlayerJumps);
        NotificationCenter.defaultCenter.addListener(OnPlayerLands, NotificationType.OnPlayerLands);
        NotificationCenter.defaultCenter.addListener(OnPlayerHitFromBack, NotificationType.OnPlayerHitFromBack);
        NotificationCenter.defaultCenter.addListener(OnPlayerHitFromSide, NotificationType.OnPlayerHitFromSide);
        NotificationCenter.defaultCenter.addListener(OnPressedReturnToMenu, NotificationType.OnPressedReturnToMenu);
        NotificationCenter.defaultCenter.addListener(OnPressedPlayAgain, NotificationType.OnPressedPlayAgain);
        NotificationCenter.defaultCenter.addListener(OnVideoShown, NotificationType.OnVideoShown);
        NotificationCenter.defaultCenter.addListener(OnScoreMultiplierChanged, NotificationType.OnScoreMultiplierChanged);
        NotificationCenter.defaultCenter.addListener(OnAcceleration, NotificationType.OnTouchedScreenAccel);
    }

    /// <summary>
    /// Removes exactly the eleven listeners added at the end of Start.
    /// </summary>
    void OnDestroy() 
    {
        NotificationCenter.defaultCenter.removeListener(OnPlayerJumps, NotificationType.OnPlayerJumps);
        NotificationCenter.defaultCenter.removeListener(OnPlayerLands, NotificationType.OnPlayerLands);
        NotificationCenter.defaultCenter.removeListener(OnPlayerDestroyed, NotificationType.OnPlayerDestroyed);
        NotificationCenter.defaultCenter.removeListener(OnPlayerHitFromBack, NotificationType.OnPlayerHitFromBack);
        NotificationCenter.defaultCenter.removeListener(OnPlayerHitFromSide, NotificationType.OnPlayerHitFromSide);
        NotificationCenter.defaultCenter.removeListener(OnIntroDone, NotificationType.OnIntroDone);
        NotificationCenter.defaultCenter.removeListener(OnPressedReturnToMenu, NotificationType.OnPressedReturnToMenu);
        NotificationCenter.defaultCenter.removeListener(OnPressedPlayAgain, NotificationType.OnPressedPlayAgain);
        NotificationCenter.defaultCenter.removeListener(OnVideoShown, NotificationType.OnVideoShown);
        NotificationCenter.defaultCenter.removeListener(OnScoreMultiplierChanged, NotificationType.OnScoreMultiplierChanged);
        NotificationCenter.defaultCenter.removeListener(OnAcceleration, NotificationType.OnTouchedScreenAccel);
    }
    
    // Update is called once per frame
    void Update () 
    {
        // Play-again refills the life bar at one full bar per second (from 0.3 it takes 0.7 s),
        // then gameplay resumes with score and speed-ups unchanged.
        if (state == GameState.OnPlayAgain)
        {
            LifeBar.fillAmount += Time.deltaTime;
            if (LifeBar.fillAmount >= 1.0f)
            {
                state = GameState.OnGamePlay;
            }
        }
        else if (state == GameState.OnGamePlay)
        {
            // Obstacle timer: when waitTime elapses, one spawn notification is posted.
            totalTime += Time.deltaTime;
            if (totalTime >= waitTime)
            {
                // From a score of 750 on, multiple obstacles spawn and the spawn window narrows to
                // 0.5–2 s. Because the public fields themselves are overwritten, the narrower
                // window lasts for the rest of the scene, even after play-again.
                if (scoreCounter < 750)
                {
                    message.type = NotificationType.OnSpawnObstacle;
                }
                else 
                {
                    message.type = NotificationType.OnSpawnMultipleObstacles;
                    ObstacleMinSpawnTime = 0.5f;
                    ObstacleMaxSpawnTime = 2.0f;
                }

                NotificationCenter.defaultCenter.postNotification(message);

                // Restarting at zero drops any overshoot, then a fresh random wait is drawn.
                totalTime = 0.0f;
                waitTime = Random.Range(ObstacleMinSpawnTime, ObstacleMaxSpawnTime);
            }

            // shakeAmount counts down by one per frame, not per second, so the shake fades out in
            // at most about 60 frames. Each offset is taken around the camera position saved in
            // Start.
            if (shakeAmount > 0.0f)
            {
                shakeAmount--;
                GameCamera.transform.position = cameraPosition + new Vector3(Random.value - 0.5f, Random.value - 0.5f, Random.value - 0.5f) * shakeAmount * 0.002f; 
            }

            // Score tick example: with multiplier 2 and ScoreIncrement 2, each tick adds 4 while
            // accelerating and 2 otherwise. Leftover time past the interval is discarded.
            scoreUpdateTime += Time.deltaTime;
            if (scoreUpdateTime >= ScoreUpdateTime)
            {
                scoreCounter += screenTouchedAccel ? ScoreIncrement * scoreMultiplier : 1 * scoreMultiplier;
                ScoreLabel.text = scoreCounter.ToString();
                scoreUpdateTime = 0.0f;
            }

            // The threshold is raised before posting, so each threshold fires once. Only one
            // speed-up can fire per frame, so a jump from 299 to 603 fires at 300 this frame and
            // at 600 the next.
            if (scoreCounter >= SpeedUpAchievedAt)
            {
                SpeedUpAchievedAt += SpeedUpIncrement;
                floatMessage.varFloat = SpeedIncrementWhenSpeedUp;
                NotificationCenter.defaultCenter.postNotification(floatMessage);
                OnSpeedUpReached();
            }
            
            // Touches on the right half of the screen jump; touches on the left half accelerate.
            int touchCount = Input.touchCount;
            // Check for touch count  
            for (int i = 0; i < touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                bool rightHalf = touch.position.x > (Screen.width * 0.5f);
 
                //if detect touch begin
                if (touch.phase == TouchPhase.Began)
                {
                    if (rightHalf)
                    {
                        // A jump starts only while grounded, as tracked by OnPlayerJumps and
                        // OnPlayerLands.
                        if (playerIsGrounded == true)
                        {
                            screenTouchedJump = true;
                            boolMessageJump.varBool = true;
                            NotificationCenter.defaultCenter.postNotification(boolMessageJump);
                        }
                    }
                    else
                    {
                        // This controller also listens for OnTouchedScreenAccel, so OnAcceleration
                        // receives this same post.
                        boolMessageAccel.varBool = true;
                        screenTouchedAccel = true;                        
                        NotificationCenter.defaultCenter.postNotification(boolMessageAccel);
                    }
                }
                //  end touch = the finger is removed from the screen
                if (touch.phase == TouchPhase.Ended)
                {
                    // A finger lifting from the right half releases a held jump; one lifting from
                    // the left half releases acceleration.
                    if (rightHalf)
                    {
                        // A release is sent only if this code started the jump, so a lifted finger
                        // after an ignored airborne tap posts nothing.
                        if (screenTouchedJump == true)
                        {
                            screenTouchedJump = false;
                            boolMessageJump.varBool = false;
                            NotificationCenter.defaultCenter.postNotification(boolMessageJump);
                        }
                    }
                    else
                    {
                        boolMessageAccel.varBool = false;
                        screenTouchedAccel = false;
                        NotificationCenter.defaultCenter.postNotification(boolMessageAccel);
                    }
                }
            }

            // The limit is checked before the step, so the field of view can pass the bound by one
            // frame's step; at 60 fps with 15°/s, 79.9 becomes 80.15.
            if (screenTouchedAccel == true)
            {
                if (GameCamera.fieldOfView < CameraMaxFovWhenAcceleration)
                {
                   GameCamera.fieldOfView += CameraFovIncrement * Time.deltaTime;
                }          
            }
            else
            {
                if (GameCamera.fieldOfView > CameraMinFovWhenAcceleration)
                {
                    GameCamera.fieldOfView -= CameraFovIncrement * Time.deltaTime;
                }          
            }
        }
        else if (state == GameState.OnGameOver)
        {
            // Game-over timer, reset only by OnPressedPlayAgain.
            totalTimeForGameOver += Time.deltaTime;
            // In the no-ads path the fade-out starts a fade time before TimeBeforeDeath and the
            // menu loads once the full TimeBeforeDeath has passed.
            if (totalTimeForGameOver >= TimeBeforeDeath - fadeInOutTime)
            {
                // NoAdsPurchased above zero means fading out and going straight to the menu; zero
                // means showing the play-again screen instead.
                if (SingletonPlayerPref.Instance.NoAdsPurchased > 0)
                {
                    if (fadeOut == false && totalTimeForGameOver >= TimeBeforeDeath - fadeInOutTime)
                    {
                        // Widgets are refreshed and the panel updated before the fade begins.
                        retinaProUtil.sharedInstance.refreshAllWidgetsPixelPerfect(NGUIPanel);
                        UIPanel panel = NGUIPanel.GetComponent<UIPanel>();
                        if (panel != null)
                        {
                            panel.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
                        }

                        sceneFade.FadeOut(fadeInOutTime);
                        fadeOut = true;
                    }
                    else if (totalTimeForGameOver >= TimeBeforeDeath)
                    {
                        // Reached on a frame after the fade has started; it stores the score for
                        // the menu and loads it.
                        SingletonPlayerPref.Instance.ActualScore = scoreCounter;
                        Application.LoadLevel("MainMenu");                                                
                    }
                }
                else if (totalTimeForGameOver >= TimeBeforeDeath)
                {
                    // Swaps the HUD for the game-over screen once; the state change stops this
                    // branch from running again until play-again.
                    LifeBar.gameObject.transform.parent.gameObject.SetActive(false);
                    JumpIcon.gameObject.SetActive(false);
                    AccelerationIcon.gameObject.SetActive(false);
                    GameOverLabel.gameObject.SetActive(true);
                    PlayAgain.gameObject.SetActive(true);
                    ReturnToMenu.gameObject.SetActive(true);
                    BlackBG.gameObject.SetActive(true);

                    retinaProUtil.sharedInstance.refreshAllWidgetsPixelPerfect(NGUIPanel);
                    UIPanel panel = NGUIPanel.GetComponent<UIPanel>();
                    if (panel != null)
                    {
                        panel.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
                    }

                    state = GameState.OnWaitingUserResponse;
                }                
            }
        }

        // The loop starts at the count of achievements already unlocked, so each threshold is
        // unlocked only once. The count goes up only when the player is signed in, so a threshold
        // reached while signed out is retried later.
        for (int i = SingletonPlayerPref.Instance.PlayerAchievements; i < AppEventHandler.AchievementPoints.Length; i++)
        {
            if (scoreCounter >= AppEventHandler.AchievementPoints[i])
            {
                if (AppEventHandler.IsPlayerGameCenterAuthenticated())
                {
                    AlleTro.Bridge.UnlockAchievement(AppEventHandler.Achievements[i]);
                    SingletonPlayerPref.Instance.PlayerAchievements = i + 1;
                }
            }
        }
    }
    
    /// <summary>
    /// audio is the AudioSource on this GameObject; it plays on every acceleration start.
    /// </summary>
    void OnAcceleration(Notification note)
    {        
        bool acceleration = ((BoolNotification)note).varBool;
        if (acceleration == true)
        {
            screenTouchedAccel = true;
            audio.Play();
        }
        else
        {
            screenTouchedAccel = false;
        }
    }

    /// <summary>
    /// The unboxing cast throws unless userInfo holds a boxed int.
    /// </summary>
    void OnScoreMultiplierChanged(Notification note)
    {
        scoreMultiplier = (int) note.userInfo;
    }

    void OnIntroDone(Notification note)
    {
        state = GameState.OnGamePlay;
    }

    /// <summary>
    /// Only when NoAdsPurchased is exactly 1 is the game-over label shown and centred at once; the
    /// other path shows it later in Update.
    /// </summary>
    void OnPlayerDestroyed(Notification note)
    {
        state = GameState.OnGameOver;
        if (SingletonPlayerPref.Instance.NoAdsPurchased == 1)
        {
            GameOverLabel.gameObject.SetActive(true);  
            GameOverLabel.GetComponent<UIAnchor>().relativeOffset = new Vector2(0.0f, 0.0f); 
        }
    }

    /// <summary>
    /// A successful video posts OnPressedPlayAgain, which this controller handles itself. A failed
    /// one shows a message whose close leads to OnMessageClose and back to the menu.
    /// </summary>
    void OnVideoShown(Notification note)
    {
        BoolNotification boolNote = note as BoolNotification;
        if (boolNote.varBool == true)
        {            
            message.type = NotificationType.OnPressedPlayAgain;
            NotificationCenter.defaultCenter.postNotification(message);
        }
        else
        {
            AlleTro.Message msg = AlleTro.Message.Create(AppEventHandler.gameName, "Sorry! there are no videos available at the moment.");
            msg.OnComplete += OnMessageClose;
        }
    }

    /// <summary>
    /// Offers an incentivized ad only without the no-ads purchase and when no interstitial is
    /// already pending, then loads the menu after the fade time.
    /// </summary>
    void OnPressedReturnToMenu(Notification note)
    {
        sceneFade.FadeOut(fadeInOutTime);
        if (SingletonPlayerPref.Instance.NoAdsPurchased == 0 &&
            !SingletonPlayerPref.Instance.ShowAdRequested)
        {
            AlleTro.Bridge.showHZIncentivizedAd("score-menu");
        }
        Invoke("LoadMainMenu", fadeInOutTime);
    }

    /// <summary>
    /// Restores the HUD and clears per-life state; the life bar refills gradually in Update while
    /// in OnPlayAgain.
    /// </summary>
    void OnPressedPlayAgain(Notification note)
    {
        state = GameState.OnPlayAgain;

        PlayAgain.gameObject.SetActive(false);
        GameOverLabel.gameObject.SetActive(false);
        ReturnToMenu.gameObject.SetActive(false);
        JumpIcon.gameObject.SetActive(true);
        AccelerationIcon.gameObject.SetActive(true);
        BlackBG.gameObject.SetActive(false);
        LifeBar.gameObject.transform.parent.gameObject.SetActive(true);
        
        LifeBar.color = originalLifeColor;
        shakeAmount = 0.0f;
        totalTimeForGameOver = 0.0f;
        alreadyChangeColor = false;
        fadeOut = false;
        GameCamera.fieldOfView = CameraMinFovWhenAcceleration;
    }

    void OnPlayerJumps(Notification note) 
    {
        playerIsGrounded = false;
    }

    void OnPlayerLands(Notification note) 
    {
        playerIsGrounded = true;
    }

    /// <summary>
    /// A hit from behind cancels held input and tells listeners acceleration stopped. It also
    /// shakes the camera for 10 to 60 frames, because Random.value is between 0 and 1.
    /// </summary>
    void OnPlayerHitFromBack(Notification note)
    {        
        screenTouchedAccel = false;
        screenTouchedJump = false; 
        boolMessageAccel.varBool = false;
        NotificationCenter.defaultCenter.postNotification(boolMessageAccel);     

        IntNotification intNote = note as IntNotification;
        shakeAmount = 50.0f * Random.value + 10.0f;
        OnReceiveDamage(intNote.varInt);
    }

    void OnPlayerHitFromSide(Notification note)
    {
        IntNotification intNote = note as IntNotification;
        OnReceiveDamage(intNote.varInt);
    }

    /// <summary>
    /// Only the bar changes here; game over comes from the OnPlayerDestroyed notification. Example:
    /// damage 30 on a bar at 0.6 leaves 0.3, below 0.4, so it turns red.
    /// </summary>
    void OnReceiveDamage(int damage)
    {
        float damagePercent = (float)damage / PLAYER_MAX_LIFE;
        LifeBar.fillAmount -= damagePercent;
        if (alreadyChangeColor == false && LifeBar.fillAmount < CHANGE_COLOR_LIFE_BAR)
        {
            ChangeColor();
        }
    }

    /// <summary>
    /// Intro chain: the tap labels fade in, this starts TapToAccelerate's second TweenAlpha to fade
    /// out, then OnTapToSecondTweenerFinished slides Go in, then Go slides out and is destroyed.
    /// </summary>
    public void OnTapToFirstTweenerFinished()
    {
        TweenAlpha[] tweener = TapToAccelerate.GetComponents<TweenAlpha>();
        tweener[1].from = 1.0f;
        tweener[1].to = 0.0f;
        tweener[1].enabled = true;        
    }

    /// <summary>
    /// Starts Go's slide in and removes both tap labels.
    /// </summary>
    public void OnTapToSecondTweenerFinished()
    {
        TweenPosition[] tweener = Go.GetComponents<TweenPosition>();
        tweener[0].enabled = true; 
        NGUITools.Destroy(TapToAccelerate.gameObject);
        NGUITools.Destroy(TapToJump.gameObject);
    }

    public void OnGoFirstTweenerFinished()
    {
        TweenPosition[] tweener = Go.GetComponents<TweenPosition>();
        // The second slide starts wherever the first one ended and goes to the mirror of Go's
        // start position past the left edge.
        tweener[1].from = Go.transform.localPosition;
        tweener[1].to = new Vector3(-((Screen.width + Go.width) / 2.0f + LabelOffset), 0.0f, 0.0f);
        tweener[1].enabled = true; 
    }

    public void OnGoSecondTweenerFinished()
    {
        NGUITools.Destroy(Go.gameObject);    
    }

    /// <summary>
    /// Shows SpeedUp and plays its grow tween and sound; OnSpeedUpTweenerFinished later hides it
    /// and rewinds the tween, so the next speed-up starts from the small scale again.
    /// </summary>
    void OnSpeedUpReached()
    {
        SpeedUp.gameObject.SetActive(true);
        TweenScale tweener = SpeedUp.GetComponent<TweenScale>();
        tweener.PlayForward();
        SpeedUpAudio.Play();
    }

    public void OnSpeedUpTweenerFinished()
    {
        SpeedUp.gameObject.SetActive(false);
        TweenScale tweener = SpeedUp.GetComponent<TweenScale>();
        tweener.ResetToBeginning();
    }

    /// <summary>
    /// Run through Invoke from OnPressedReturnToMenu; it stores the score and saves prefs before
    /// the scene changes.
    /// </summary>
    void LoadMainMenu()
    {
        SingletonPlayerPref.Instance.ActualScore = scoreCounter;
        SingletonPlayerPref.Instance.Save();
        Application.LoadLevel("MainMenu");
    }

    /// <summary>
    /// Without the purchase, it flags an interstitial for MainMenu.Start to show. That flag also
    /// makes OnPressedReturnToMenu skip its incentivized ad.
    /// </summary>
    void OnMessageClose()
    {   
        if (SingletonPlayerPref.Instance.NoAdsPurchased == 0)
        {
            SingletonPlayerPref.Instance.ShowAdRequested = true;
        }
        message.type = NotificationType.OnPressedReturnToMenu;
        NotificationCenter.defaultCenter.postNotification(message);
    }

    /// <summary>
    /// On pause, acceleration is released and announced, so it does not stay on after resume.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            screenTouchedAccel = false;

            boolMessageAccel.varBool = false;
            NotificationCenter.defaultCenter.postNotification(boolMessageAccel);  
        }
    }
}
