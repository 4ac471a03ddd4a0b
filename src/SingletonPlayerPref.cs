/*
 * Stores settings and progress in PlayerPrefs through typed properties on one lazily created
 * instance. The instance holds no state of its own; every read and write goes straight to
 * PlayerPrefs. CallerMemberName makes each property's name its key, so renaming a property changes
 * its key and leaves the old value unread. Bools are stored as the ints 1 and 0. Save writes out
 * pending changes.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// The saved settings and progress; each property is kept in PlayerPrefs under its own name.
/// </summary>
public class SingletonPlayerPref
{
    private static SingletonPlayerPref instance;

    public static SingletonPlayerPref Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SingletonPlayerPref();
            }
            return instance;
        }
    }

    /// <summary>
    /// Inside a property accessor the caller's member name is the property's name, so the key here
    /// is "ShowAdRequested".
    /// </summary>
    public bool ShowAdRequested { get { return GetBool(); } set { SetBool(value); } }
    public bool ShouldShowLeaderboard { get { return GetBool(); } set { SetBool(value); } }
    public bool ShouldFadeIn { get { return GetBool(); } set { SetBool(value); } }
    public bool PlayerBuying { get { return GetBool(); } set { SetBool(value); } }
    public bool TutorialShowedToPlayer { get { return GetBool(); } set { SetBool(value); } }
    /// <summary>1 = sound on, the default.</summary>
    public int SoundOption { get { return PlayerPrefs.GetInt("SoundOption", 1); } set { SetInt(value); } }
    /// <summary>
    /// A key that was never set reads as 0.
    /// </summary>
    public int Badge { get { return GetInt(); } set { SetInt(value); } }
    public int NoAdsPurchased { get { return GetInt(); } set { SetInt(value); } }
    public int PlayerCar { get { return GetInt(); } set { SetInt(value); } }
    public int ActualScore { get { return GetInt(); } set { SetInt(value); } }
    public int PlayerAchievements { get { return GetInt(); } set { SetInt(value); } }
    public int PlayerCoins { get { return GetInt(); } set { SetInt(value); } }
    public int NitroLevel { get { return GetInt(); } set { SetInt(value); } }
    public int MagnetLevel { get { return GetInt(); } set { SetInt(value); } }
    public int DoubleScoreLevel { get { return GetInt(); } set { SetInt(value); } }
    public string NextSceneToLoad { get { return PlayerPrefs.GetString("NextSceneToLoad"); } set { PlayerPrefs.SetString("NextSceneToLoad", value); } }

    public void Save()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// No default is passed, so a missing key gives 0.
    /// </summary>
    private int GetInt([CallerMemberName] string key = null) { return PlayerPrefs.GetInt(key); }
    private void SetInt(int value, [CallerMemberName] string key = null) { PlayerPrefs.SetInt(key, value); }
    /// <summary>
    /// Only a stored 1 reads as true. A missing key, 0 or any other value reads as false.
    /// </summary>
    private bool GetBool([CallerMemberName] string key = null) { return PlayerPrefs.GetInt(key) == 1; }
    private void SetBool(bool value, [CallerMemberName] string key = null) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
}
