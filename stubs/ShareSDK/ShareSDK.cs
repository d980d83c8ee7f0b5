// Stand-in for ShareSDK's Unity plug-in (cn.sharesdk.unity3d): the share menu answers through the
// handler the caller gives, on a later frame, and keeps what it was asked to share for a test.
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d {
    public enum ContentType { Auto = 0, Text = 1, Image = 2, News = 5 }

    public enum MenuArrowDirection { Up = 1, Down = 2, Left = 4, Right = 8, Any = 15 }

    public enum ResponseState { Begin = 0, Success = 1, Fail = 2, Cancel = 3 }

    public enum PlatformType { Any = 0, SinaWeibo = 1, WeChatTimeline = 23 }

    public delegate void ShareResultEvent(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end);

    public class ShareSDK {
        public static string callbackObjectName;
        public static string appKey;
        /// <summary>The content of the last share menu, for a test to read.</summary>
        public static Hashtable lastShared;

        public static void setCallbackObjectName(string name) {
            callbackObjectName = name;
        }

        public static void open(string key) {
            appKey = key;
        }

        public static void showShareMenu(PlatformType[] platforms, Hashtable content, int x, int y, MenuArrowDirection direction, ShareResultEvent resultHandler) {
            lastShared = content;
            Engine.CallLater(delegate {
                resultHandler(ResponseState.Success, PlatformType.WeChatTimeline, content, null, true);
            });
        }
    }
}
