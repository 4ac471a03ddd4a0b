// Stand-in for the AlleTro native bridge to ads, sign-in, the store, more games and the device. It
// prints each call; dialogs, messages and videos wait for the host's Answer. The store answers unpaid.
using System;
using System.Collections.Generic;

namespace AlleTro
{
    public static class Bridge
    {
        public static event Action OnShowMoreAppFailed;
        public static event Action<bool> OnGameCenterAuthenticated;
        public static event Action<bool> OnIncentivizedAdFinished;
        public static event Action<string, bool> OnPackageInstalled;
        public static event Action<string, bool> OnPurchaseFinished;
        public static event Action<int> OnBadgeReceived;

        /// <summary>Host side: the packages that the device reports installed.</summary>
        public static readonly List<string> InstalledPackages = new List<string>();

        /// <summary>Only a test's own call sets this; the store otherwise answers unpaid.</summary>
        public static bool PurchasesSucceed;

        internal static readonly Queue<Action<bool>> open = new Queue<Action<bool>>();

        private static void Print(string call, string argument = "")
        {
            Console.WriteLine(("[bridge] " + call + " " + argument).TrimEnd());
        }

        /// <summary>There is no catalogue here, so it fails.</summary>
        public static void showMoreApps()
        {
            Print("showMoreApps");
            OnShowMoreAppFailed?.Invoke();
        }

        public static void showLeaderboard(string id) { Print("showLeaderboard", id); }

        public static void initGameCenterManager()
        {
            Print("initGameCenterManager");
            OnGameCenterAuthenticated?.Invoke(true);
        }

        public static void showHZInterstitialAd(string placement) { Print("showHZInterstitialAd", placement); }

        /// <summary>The video stays open until the host answers whether it was watched.</summary>
        public static void showHZIncentivizedAd(string placement)
        {
            Print("showHZIncentivizedAd", placement);
            open.Enqueue(watched => OnIncentivizedAdFinished?.Invoke(watched));
        }

        public static void UnlockAchievement(string id) { Print("UnlockAchievement", id); }
        public static void addEventListener(string name) { Print("addEventListener", name); }
        public static void removeEventListener(string name) { Print("removeEventListener", name); }

        public static void CheckIsPackageInstalled(string package)
        {
            Print("CheckIsPackageInstalled", package);
            OnPackageInstalled?.Invoke(package, InstalledPackages.Contains(package));
        }

        public static void purchaseItem(string productId)
        {
            Print("purchaseItem", productId);
            OnPurchaseFinished?.Invoke(productId, PurchasesSucceed);
        }

        /// <summary>Host side: answers the oldest open dialog, message or video.</summary>
        public static void Answer(bool yes)
        {
            if (open.Count > 0)
            {
                open.Dequeue()(yes);
            }
        }

        /// <summary>Host side: a more-games badge count arrives.</summary>
        public static void ReceiveBadge(int count) { OnBadgeReceived?.Invoke(count); }
    }

    public class Dialog
    {
        public event Action<bool> OnComplete;

        public static Dialog Create(string title, string message, string yes, string no)
        {
            Console.WriteLine("[dialog] " + title + ": " + message);
            Dialog dialog = new Dialog();
            Bridge.open.Enqueue(result => dialog.OnComplete?.Invoke(result));
            return dialog;
        }
    }

    public class Message
    {
        public event Action OnComplete;

        public static Message Create(string title, string message)
        {
            Console.WriteLine("[message] " + title + ": " + message);
            Message created = new Message();
            Bridge.open.Enqueue(result => created.OnComplete?.Invoke());
            return created;
        }
    }
}
