// Stand-in for the Android side of the game: Unity's player class and the game's Android activity
// (com.unity3d.player.UnityPlayer.currentActivity), which the game reaches through
// AndroidJavaClass. Answers come back as UnitySendMessage on a later frame, as from Java.
using System.Collections.Generic;
using UnityEngine;

namespace com.unity3d.player {
    public class UnityPlayer {
        public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();

        /// <summary>Java's call into the game: the method of that name on the named object.</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message) {
            Engine.CallLater(delegate {
                GameObject target = GameObject.Find(gameObjectName);
                if (target == null) {
                    UnityEngine.Debug.LogError("UnitySendMessage: no object " + gameObjectName);
                    return;
                }
                target.SendMessage(methodName, message);
            });
        }
    }

    /// <summary>One purchase that the game asked billing for.</summary>
    public class PayRequest {
        public string price;
        public string goods;
        public string callback;
    }

    public class UnityPlayerActivity {
        /// <summary>Billing answers unpaid ("1"). Only a test's own call sets this, to answer "0".</summary>
        internal static bool answerPaidForTest;
        /// <summary>What billing was asked for, for a test to read.</summary>
        public static readonly List<PayRequest> payRequests = new List<PayRequest>();

        /// <summary>The host's key listener: it calls the game back once, on a later frame.</summary>
        public void SetKeyDownCallBack(string gameObjectName, string methodName) {
            UnityPlayer.UnitySendMessage(gameObjectName, methodName, "");
        }

        /// <summary>Billing: asks for a payment and answers through the game's callback.</summary>
        public void PayStart(string price, string goods, string gameObjectName, string methodName) {
            payRequests.Add(new PayRequest { price = price, goods = goods, callback = methodName });
            UnityPlayer.UnitySendMessage(gameObjectName, methodName, answerPaidForTest ? "0" : "1");
        }

        public void Quitgame(string gameObjectName, string methodName) { }

        public void MoreGame() { }

        public void pay(string paycode, string price, string payType, string name, string function, string channel) { }

        public void pay(string paycode, string name, string function) { }

        public void payLeyifu(string paycode, string payname, int price, int count, string name, string function) { }
    }
}
