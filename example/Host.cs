// The host: plays Unity's part for the game. It builds the scene, wakes it, and runs the player
// loop on typed commands (wait, tap, click, pause, resume, show, quit).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TallaFen.Tools.IAP;
using TallaFen.Tools.Shop.View;
using UnityEngine;
using UnityEngine.UI;

namespace CloudBall.Example
{
    public class Host
    {
        public Scene Scene { get; private set; }

        /// <summary>A new scene on a clean engine, woken as Unity wakes a loaded scene.</summary>
        public static Host Start(int seed)
        {
            PlayerLoop.Clear();
            IxlatorIAPSDK.StandInReset();
            UnityEngine.Random.InitState(seed);
            // The game's target: native callbacks are registered with the SDK there.
            Application.platform = RuntimePlatform.Android;
            var host = new Host();
            host.Scene = Scene.Build();
            PlayerLoop.FinishBuild();
            return host;
        }

        bool mInBackground;

        /// <summary>A phone app in the background gets no frames, so waiting then runs none.</summary>
        public void Wait(float seconds)
        {
            if (mInBackground) return;
            int frames = (int)Math.Round(seconds / PlayerLoop.FRAME_TIME);
            for (int i = 0; i < frames; i++) PlayerLoop.Frame();
        }

        bool mQuit;

        /// <summary>The app quits as Unity quits it: the scene is torn down, each behaviour's OnDestroy runs once.</summary>
        public void Quit()
        {
            if (mQuit) return;
            mQuit = true;
            PlayerLoop.SendMessageToAll("OnDestroy", null);
        }

        /// <summary>Runs one command line; gives back what it prints, or null for quit.</summary>
        public string Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return string.Empty;
            string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words[0])
            {
                case "wait":
                    Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                    return string.Empty;
                case "tap":
                    Input.PressMouseButton();
                    PlayerLoop.Frame();
                    return string.Empty;
                case "click":
                    return Click(arg);
                case "pause":
                    mInBackground = true;
                    PlayerLoop.SendMessageToAll("OnApplicationPause", true);
                    PlayerLoop.SendMessageToAll("OnApplicationFocus", false);
                    return string.Empty;
                case "resume":
                    mInBackground = false;
                    PlayerLoop.SendMessageToAll("OnApplicationPause", false);
                    PlayerLoop.SendMessageToAll("OnApplicationFocus", true);
                    return string.Empty;
                case "show":
                    return Show();
                case "quit":
                    Quit();
                    return null;
            }
            return "unknown command: " + words[0] + Environment.NewLine;
        }

        /// <summary>Object.Method: the public method on the named active object's behaviours, as a button's OnClick.</summary>
        string Click(string target)
        {
            int dot = target.LastIndexOf('.');
            if (dot < 0) return "click needs Object.Method" + Environment.NewLine;
            var go = GameObject.Find(target.Substring(0, dot));
            if (go == null || !OnScreen(go.transform)) return "no active object " + target.Substring(0, dot) + Environment.NewLine;
            string method = target.Substring(dot + 1);
            bool found = false;
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true).Where(m => m.gameObject == go))
            {
                var m = mb.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
                if (m == null) continue;
                found = true;
                try { m.Invoke(mb, null); }
                catch (TargetInvocationException e) { return "error: " + e.InnerException + Environment.NewLine; }
            }
            return found ? string.Empty : "no method " + target + Environment.NewLine;
        }

        /// <summary>What is on screen: visible panels with their texts and images, then the game's state.</summary>
        public string Show()
        {
            var sb = new StringBuilder();
            if (Scene.UICanvas.gameObject.activeSelf)
            {
                foreach (var panel in Scene.Panels.Where(p => OnScreen(p.transform))) ShowPanel(sb, panel.gameObject);
            }
            foreach (var view in new MonoBehaviour[] { Scene.Shop.m_PurchaseView, Scene.Shop.m_LotteryView }.Where(v => v.gameObject.activeInHierarchy))
            {
                ShowPanel(sb, view.gameObject);
            }
            sb.AppendFormat("score {0}  coins {1} (round {2})  best {3}  rounds {4}/{5}",
                RoundData.Inst.Score, GameData.Inst.Coins, RoundData.Inst.Coins, GameData.Inst.BestScore,
                GameData.Inst.RoundCount, GameData.Inst.RoundCountSinceInstalled).AppendLine();
            var hero = Scene.Hero;
            var body = hero.GetComponent<Rigidbody>();
            string state = hero.m_Started ? (body.velocity.magnitude > 0f ? "falling" : "rolling") : "stopped";
            sb.AppendFormat("ball {0} {1} {2} speed {3:F0} skin {4}  camera x {5:F1} blur {6:F1}", hero.transform.position, state,
                hero.IsForwardLeft ? "left" : "right", -hero.m_Speed.z, hero.GetComponent<Renderer>().sharedMaterial.name,
                Scene.Game.m_CameraController.transform.localEulerAngles.x, Scene.SceneMgr.m_BlurEffect.blurAmount).AppendLine();
            var paths = UnityEngine.Object.FindObjectsOfType<Path>().Where(p => p.IsInUsing && p.PathData != null)
                .OrderByDescending(p => p.PathData.StartPos.z).ToArray();
            sb.Append("road");
            foreach (var p in paths) sb.AppendFormat(" {0}@{1:F0}", p.PathData.RoadType, p.PathData.StartPos.z);
            sb.AppendLine();
            sb.AppendFormat("theme {0}  time {1:F1}{2}", Scene.SceneMgr.m_Camera.backgroundColor, Time.time, Time.timeScale == 0f ? " (paused)" : string.Empty).AppendLine();
            return sb.ToString();
        }

        /// <summary>A hidden panel is scaled to zero: nothing under it is on screen.</summary>
        static bool OnScreen(Transform t)
        {
            for (; t != null; t = t.parent) if (t.localScale.x <= 0f) return false;
            return true;
        }

        static void ShowPanel(StringBuilder sb, GameObject panel)
        {
            sb.Append("[" + panel.name + "]");
            foreach (var text in panel.GetComponentsInChildren<Text>().Where(t => t.enabled && t.text.Length > 0))
            {
                sb.AppendFormat(" {0}=\"{1}\"", text.name, text.text);
            }
            foreach (var image in panel.GetComponentsInChildren<Image>().Where(i => i.enabled && i.sprite != null))
            {
                sb.AppendFormat(" {0}:{1}", image.name, image.sprite.name);
            }
            sb.AppendLine();
        }
    }
}
