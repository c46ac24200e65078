// Stand-in for the publisher's ad, analytics and channel SDK (namespaces Wb and Wb.Extend): there is
// no ad network, analytics server or app channel here, so each call logs what it would send.
using System;
using UnityEngine;

namespace Wb
{
    public class TjManager
    {
        public static readonly TjManager Instance = new TjManager();
        public void TJCustomEvent(string eventName, string id) => Debug.Log($"TJCustomEvent({eventName}, {id})");
        public void StartLevel(string name) => Debug.Log($"StartLevel({name})");
        public void FailLevel(string name, string reason) => Debug.Log($"FailLevel({name}, {reason})");
        public void FinishLevel(string name, string reason) => Debug.Log($"FinishLevel({name}, {reason})");
    }

    public class ToolManager
    {
        public static readonly ToolManager Instance = new ToolManager();
        public void SetKeyEnable() => Debug.Log("SetKeyEnable()");
        public void ApplicationExit() => Application.Quit();
    }

    public class CoreManager
    {
        public static readonly CoreManager Instance = new CoreManager();
        public void OpenPrivacyPolicy() => Debug.Log("OpenPrivacyPolicy()");
    }

    public class PayManager
    {
        public static readonly PayManager Instance = new PayManager();

        /// <summary>
        /// Whether the channel brings its own exit dialog; none does here unless set.
        /// </summary>
        public static bool supportExit;

        public bool IsSupportExit() => supportExit;
        public void OpenExitGame() => Debug.Log("OpenExitGame()");
    }
}

namespace Wb.Extend
{
    public static class MyAD
    {
        /// <summary>
        /// Test ads always fill; with them off there is no ad network here.
        /// </summary>
        public static bool IsVideoReady(string name) => GameTest.isTestAd;

        public static void OpenVideo(string name, Action<bool> onClose)
        {
            if (IsVideoReady(name))
            {
                GameTJ.VideoAD_Show(name);
                GameTJ.VideoAD_Play(name);
                onClose(true);
                return;
            }
            GameTJ.VideoAD_Fail(name);
            onClose(false);
        }

        public static void OpenBanner() => Debug.Log("OpenBanner()");
        public static void OpenPlaque(string name) => Debug.Log($"OpenPlaque({name})");
    }
}
