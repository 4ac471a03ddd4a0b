/*
 * Keeps a badge showing SingletonPlayerPref.Badge in step with that stored count. Start shows it
 * when the count is above zero, each OnBadgeUpdate notification shows and resizes it, and a click
 * hides it and zeroes the count.
 */
using UnityEngine;

public class MoreGames : MonoBehaviour {

    public GameObject Panel;
    public GameObject MoreGamesBadge;
    public GameObject MoreGamesBadgeSprite;

	// Use this for initialization
	void Start () 
    {
        NotificationCenter.defaultCenter.addListener(OnBadgeUpdate, NotificationType.OnBadgeUpdate);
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

    void OnDestroy()
    {
        NotificationCenter.defaultCenter.removeListener(OnBadgeUpdate, NotificationType.OnBadgeUpdate);
    }

    void OnClick()
    {
        if (UICamera.currentTouch != null)
        {
            if (UICamera.currentTouch.current != null)
            {
                // Any click on this object clears the badge and the stored count.
                MoreGamesBadge.SetActive(false);
                MoreGamesBadgeSprite.SetActive(false);
                SingletonPlayerPref.Instance.Badge = 0;
            }
        }
    }

    void OnBadgeUpdate(Notification note)
    {
        MoreGamesBadge.SetActive(true);
        MoreGamesBadgeSprite.SetActive(true);
        UISprite badgeSprite = MoreGamesBadgeSprite.GetComponent<UISprite>();
        // Pixel-perfect sizing is redone after showing, and again after the new text, so the
        // sprite and label match the changed count.
        badgeSprite.MakePixelPerfect();
        UILabel badgeLabel = MoreGamesBadge.GetComponent<UILabel>();
        badgeLabel.text = SingletonPlayerPref.Instance.Badge.ToString();
        badgeLabel.MakePixelPerfect();
        badgeSprite.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
        badgeLabel.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
    }
}
