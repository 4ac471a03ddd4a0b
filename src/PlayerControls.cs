/*
 * Drives the player's car through a timed intro, jumps under gravity and hit counting, and reports
 * each stage through NotificationCenter. Awake subscribes to jump touches and to play-again, and
 * OnDestroy removes those same delegates. Nothing moves until Init starts the intro, and jumps are
 * refused while the car is airborne. Life starts at 100 and each hit takes 25.
 */
using UnityEngine;

/// <summary>
/// The player's car. Init drives it from the start point to the gameplay point (the intro), then it
/// jumps on request and takes damage from the obstacles that touch it, through NotificationCenter.
/// </summary>
public class PlayerControls : MonoBehaviour
{
    private const int MAX_LIFE = 100;
    /// <summary>
    /// Four hits take life from 100 to 75, 50, 25 and then 0. The fourth hit posts
    /// OnPlayerDestroyed, and later hits are ignored until play-again resets life.
    /// </summary>
    private const int HIT_DAMAGE = 25;

    public Transform StartPosition;
    public Transform GamePlayPosition;
    public Camera GameCamera;
    public float IntroTime = 2.0f;
    public float JumpSpeed = 8.0f;
    public float Gravity = 20.0f;

    private int life = MAX_LIFE;
    private float introElapsed;
    private float verticalSpeed;
    private bool onIntro;
    private bool grounded = true;

    void Awake()
    {
        NotificationCenter.defaultCenter.addListener(OnTouchedScreenJump, NotificationType.OnTouchedScreenJump);
        NotificationCenter.defaultCenter.addListener(OnPressedPlayAgain, NotificationType.OnPressedPlayAgain);
    }

    void OnDestroy()
    {
        NotificationCenter.defaultCenter.removeListener(OnTouchedScreenJump, NotificationType.OnTouchedScreenJump);
        NotificationCenter.defaultCenter.removeListener(OnPressedPlayAgain, NotificationType.OnPressedPlayAgain);
    }

    public void Init()
    {
        // Init needs both points assigned. It restarts the intro but leaves life and jumping as
        // they are.
        transform.position = StartPosition.position;
        introElapsed = 0.0f;
        onIntro = true;
    }

    void Update()
    {
        if (onIntro)
        {
            introElapsed += Time.deltaTime;
            // With IntroTime 2 and 0.5 s elapsed, t is 0.25 and the car is a quarter of the way
            // there. An IntroTime of 0 gives t = 1 at once, without dividing by zero.
            float t = introElapsed >= IntroTime ? 1.0f : introElapsed / IntroTime;
            transform.position = StartPosition.position + (GamePlayPosition.position - StartPosition.position) * t;
            if (t >= 1.0f)
            {
                onIntro = false;
                // This is posted once, in the frame when t reaches 1, because onIntro is cleared
                // first.
                NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnIntroDone));
            }
        }
        else if (grounded == false)
        {
            // Speed changes before position on every frame. With JumpSpeed 8 and Gravity 20 the
            // car rises for about 0.4 s, peaks about 1.6 units up and lands after about 0.8 s.
            verticalSpeed -= Gravity * Time.deltaTime;
            Vector3 position = transform.position;
            position.y += verticalSpeed * Time.deltaTime;
            // The landing height is clamped to the gameplay point's height, so the car never ends
            // a frame below it.
            if (position.y <= GamePlayPosition.position.y)
            {
                position.y = GamePlayPosition.position.y;
                grounded = true;
                NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnPlayerLands));
            }
            transform.position = position;
        }
    }

    void OnTouchedScreenJump(Notification note)
    {
        // Notifications of this type have to be BoolNotification. A false value, or a touch while
        // airborne, does nothing, so the car cannot jump twice.
        if (((BoolNotification)note).varBool && grounded)
        {
            grounded = false;
            verticalSpeed = JumpSpeed;
            NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnPlayerJumps));
        }
    }

    /// <summary>The car runs into the back of an obstacle ahead of it; one beside it hits from the side.</summary>
    void OnTriggerEnter(Collider other)
    {
        if (life <= 0)
            return;

        // The comparison is strict, so an obstacle level with the car on z counts as a side hit.
        NotificationType type = other.transform.position.z > transform.position.z ? NotificationType.OnPlayerHitFromBack : NotificationType.OnPlayerHitFromSide;
        // The damage goes out before life drops, and listeners read HIT_DAMAGE from varInt.
        NotificationCenter.defaultCenter.postNotification(new IntNotification(type, HIT_DAMAGE));
        life -= HIT_DAMAGE;
        if (life <= 0)
        {
            NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnPlayerDestroyed));
        }
    }

    void OnPressedPlayAgain(Notification note)
    {
        // Only life is reset. The position and the intro are reset by Init.
        life = MAX_LIFE;
    }
}
