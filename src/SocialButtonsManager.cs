/*
 * Opens a Facebook, Twitter or Google+ page for the current account, using the app's URI scheme
 * when that app is installed and the web address otherwise. On the first Start in a session it
 * asks AlleTro.Bridge whether each of the three Android packages is installed. It subscribes
 * checkPackageInstalled to the replies, which store the results in static flags shared by every
 * instance. Start also fills the app and web addresses for the current AppEventHandler.account.
 * The click handlers read the flags, so until a reply arrives they fall back to the web address.
 */
using UnityEngine;

public class SocialButtonsManager : MonoBehaviour
{
	public GameObject facebookButton;
	public GameObject twitterButton;
	public GameObject googlePlusButton;

    /// <summary>
    /// Passed to the install check and matched in checkPackageInstalled.
    /// </summary>
    private string facebookPackage = "com.facebook.katana";
    /// <summary>
    /// Like facebookPackage, each name is both the query sent out and the key matched against
    /// replies.
    /// </summary>
    private string twitterPackage = "com.twitter.android";
    private string googlePlusPackage = "com.google.android.apps.plus";

    /// <summary>
    /// Static, so results outlive this instance and are reused by later ones without a new query;
    /// false means the web address is opened.
    /// </summary>
    private static bool facebookInstalled = false;
    private static bool twitterInstalled = false;
    private static bool googlePlusInstalled = false;

    /// <summary>
    /// These addresses are set only in Start by account; for an account value outside the three
    /// branches they stay null.
    /// </summary>
    private string facebookURI;
    private string facebookWeb;

    private string twitterURI;
    private string twitterWeb;

    private string googlePlusURI;
    private string googlePlusWeb;

    private static bool SocialChecked = false;

    void Start()
    {
        
        // The install check runs until a reply has arrived, guarded by the static SocialChecked.
        if (!SocialChecked)
        {
            // Subscribed before the queries are sent, so even a reply delivered during a query
            // call reaches checkPackageInstalled.
            AlleTro.Bridge.addEventListener("PACKAGE_INSTALLED");
            AlleTro.Bridge.OnPackageInstalled += checkPackageInstalled;

            AlleTro.Bridge.CheckIsPackageInstalled(facebookPackage);
            AlleTro.Bridge.CheckIsPackageInstalled(twitterPackage);
            AlleTro.Bridge.CheckIsPackageInstalled(googlePlusPackage);
        }

        // Each branch sets a URI for opening the installed app and a web address for the fallback.
        if (AppEventHandler.account == AppEventHandler.Account.Alletro)
        {
            facebookURI = "fb://profile/100000000000001";
            facebookWeb = "https://www.facebook.com/examplestudioa";

            twitterURI = "twitter://user?user_id=100000001";
            twitterWeb = "https://twitter.com/examplestudioa";

            googlePlusURI = "gplus://plus.google.com/+ExampleStudioA/posts";
            googlePlusWeb = "https://plus.google.com/+ExampleStudioA/posts";
        }
        else if (AppEventHandler.account == AppEventHandler.Account.Wellanor)
        {
            facebookURI = "fb://profile/100000000000002";
            facebookWeb = "https://www.facebook.com/examplestudiob";

            twitterURI = "twitter://user?user_id=100000002";
            twitterWeb = "https://twitter.com/examplestudiob";

            googlePlusURI = "gplus://plus.google.com/100000000000000000002/posts";
            googlePlusWeb = "https://plus.google.com/100000000000000000002/posts";
        }
        else if (AppEventHandler.account == AppEventHandler.Account.Dradarel)
        {
            facebookURI = "fb://profile/100000000000003";
            facebookWeb = "https://www.facebook.com/examplestudioc";

            twitterURI = "twitter://user?user_id=100000003";
            twitterWeb = "https://twitter.com/examplestudioc";

            googlePlusURI = "gplus://plus.google.com/100000000000000000003/posts";
            googlePlusWeb = "https://plus.google.com/100000000000000000003/posts";
        }
    }

    void checkPackageInstalled(string packageName, bool result)
    {
        // A reply ends the check for the session, so an instance destroyed before any reply
        // leaves the next one to ask again. Replies for any other package name are ignored.
        SocialChecked = true;
        if (packageName == facebookPackage)
            facebookInstalled = result;
        else if (packageName == twitterPackage)
            twitterInstalled = result;
        else if (packageName == googlePlusPackage)
            googlePlusInstalled = result;
    }

	void OnDestroy()
	{
        // Runs even when Start skipped subscribing; in C#, removing a handler that is not attached
        // leaves the event unchanged.
        AlleTro.Bridge.OnPackageInstalled -= checkPackageInstalled;
        AlleTro.Bridge.removeEventListener("PACKAGE_INSTALLED");
	}

	public void OnClickFacebookButton()
	{
        // The app URI is used only after a reply has reported true; before any reply, the web
        // address opens.
        if (facebookInstalled)
            openUrl(facebookURI);
        else
            openUrl(facebookWeb);
	}
	
	public void OnClickTwitterButton()
	{
        if (twitterInstalled)
            openUrl(twitterURI);
        else
            openUrl(twitterWeb);
	}

	public void OnClickGoogleButton()
	{
        if (googlePlusInstalled)
            openUrl(googlePlusURI);
        else
            openUrl(googlePlusWeb);
	}
	
	public void openUrl(string url)
	{
		// App URIs and web addresses alike go through Unity's Application.OpenURL.
		Application.OpenURL(url);
	}
}
