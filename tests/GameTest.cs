using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CloudBall.Example;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CloudBall.Tests
{
    /// <summary>
    /// Each test runs the game through the host on a fresh PERSISTENT_DATA_PATH, in English, and
    /// fails if the game logged an exception.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string Dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cloudball-" + Guid.NewGuid().ToString("N"));
        protected Host Host;

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Dir);
            Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
            // A new process: the game's statics that hold a path, the device id or the last round start empty.
            typeof(ScreenShotUtil).GetField("mPicturePath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(AnalysisMgr).GetField("_inst", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            RoundData.Inst.Reset();
        }

        protected Scene Scene { get { return Host.Scene; } }

        protected void Launch(int seed = 1)
        {
            Host = Host.Start(seed);
            PlayerLoop.Frame();
        }

        protected string Run(params string[] lines)
        {
            return string.Concat(lines.Select(line => Host.Run(line)));
        }

        protected string Log(string file)
        {
            string path = System.IO.Path.Combine(Dir, file);
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }

        /// <summary>The first start: the tutorial, played through, back to the home screen.</summary>
        protected void PlayTutorial()
        {
            Run("click StartUI.StartBtn_OnClick", "wait 2.6", "click TutorialUI.Panel_OnClicked", "wait 1.2",
                "click TutorialUI.Panel_OnClicked", "wait 3");
        }

        /// <summary>Start pressed and the fade over: the ball is rolling.</summary>
        protected void StartRound()
        {
            Run("click StartUI.StartBtn_OnClick", "wait 2.05");
        }

        /// <summary>Plays like a player on the wide roads: a tap whenever the ball nears an edge.</summary>
        protected void Steer(float seconds)
        {
            for (int i = 0; i < seconds / PlayerLoop.FRAME_TIME; i++)
            {
                float x = Scene.Hero.transform.position.x;
                if ((x > 5.5f && Scene.Hero.IsForwardLeft) || (x < -5.5f && !Scene.Hero.IsForwardLeft)) Run("tap");
                else PlayerLoop.Frame();
            }
        }

        /// <summary>Only plain wide roads are generated after the start sections.</summary>
        protected void PlainRoadsOnly()
        {
            Scene.Generator.m_Templates = new[] { new LevelSection { m_Template = Scene.Generator.m_StartTemplate[0].m_Template, m_Probability = 1f } };
        }

        /// <summary>Rounds end on the first edge: the ball is left to roll off.</summary>
        protected void PlayRoundToEnd()
        {
            StartRound();
            Run("wait 6");
        }

        protected string PanelLine(string panel)
        {
            return Host.Show().Split('\n').FirstOrDefault(l => l.StartsWith("[" + panel + "]")) ?? string.Empty;
        }

        public void Dispose()
        {
            var errors = PlayerLoop.Errors.ToArray();
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
            try { Directory.Delete(Dir, true); } catch (IOException) { }
            Assert.True(errors.Length == 0, string.Join("\n", errors));
        }
    }
}
