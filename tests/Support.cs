/*
 * Gives every test a fresh process-wide state: the engine host is reset and every listener is
 * removed from the static Settings change events, both before and after each test. The constructor
 * also sets the environment variables holding this device's address and the LAN address list. Run
 * advances fixed simulated frames, while RunUntil interleaves frames with real sleeps until a
 * condition holds. Peer starts a second dotnet process with the two addresses swapped, collects
 * its standard output lines under a lock, and kills it on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Ru.Mirefen.AirhockeyVR;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts on an empty scene: the stand-in's state and the game's static settings
    /// events are cleared before and after.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        public const string DeviceAddress = "127.0.0.2";
        public const string PeerAddress = "127.0.0.3";

        protected EngineTest()
        {
            Environment.SetEnvironmentVariable("UNITY_DEVICE_ADDRESS", DeviceAddress);
            // Peer sets the same list but gives the other address as its own device address.
            Environment.SetEnvironmentVariable("UNITY_LAN_ADDRESSES", DeviceAddress + "," + PeerAddress);
            Clear();
        }

        public virtual void Dispose()
        {
            Clear();
        }

        private static void Clear()
        {
            EngineHost.Reset();
            Settings.OnGameTypeChange.RemoveAllListeners();
            Settings.OnMultiPlayerTypeChange.RemoveAllListeners();
            Settings.OnCurrentLevelBotChange.RemoveAllListeners();
            Settings.OnLanguageChange.RemoveAllListeners();
            Settings.OnSoundMuteChange.RemoveAllListeners();
            Settings.OnMusicMuteChange.RemoveAllListeners();
            Settings.OnEffectLevelChange.RemoveAllListeners();
        }

        /// <summary>
        /// Runs frames of simulated time.
        /// </summary>
        protected static void Run(float seconds, float frame = 0.02f)
        {
            // The tolerance absorbs float drift, so Run(0.1f) runs exactly 5 frames of 0.02; a
            // value between multiples rounds up, so 0.35 runs 18 frames, 0.36 s in all.
            for (float time = 0; time < seconds - 0.0001f; time += frame)
            {
                EngineHost.RunFrame(frame);
            }
        }

        /// <summary>
        /// Runs 20 ms frames, each after 5 ms of real time so packets arrive, until the condition
        /// holds; false when it does not within the real time given.
        /// </summary>
        protected static bool RunUntil(Func<bool> condition, float realSeconds = 10)
        {
            var clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < realSeconds)
            {
                EngineHost.RunFrame(0.02f);
                // The condition is only checked after a frame has run, never before the first one.
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(5);
            }
            return false;
        }

        protected static GameObject Create(string name, GameObject parent = null)
        {
            var gameObject = new GameObject(name);
            // With no parent the object stays at the scene root.
            if (parent != null)
            {
                gameObject.transform.SetParent(parent.transform);
            }
            return gameObject;
        }

        protected static string ResourceText(string fileName)
        {
            // Resource files are read from a Resources folder beside the test binaries.
            return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", fileName));
        }
    }

    /// <summary>
    /// The other device of a LAN test: the example, or another program beside the tests, started
    /// as its own process on PeerAddress.
    /// </summary>
    public sealed class Peer : IDisposable
    {
        private readonly Process process;
        /// <summary>
        /// Output lines arrive on another thread, so both the handler and Output lock this list.
        /// </summary>
        private readonly List<string> lines = new List<string>();

        /// <summary>
        /// Starts the example program with a request delay passed as its only argument.
        /// </summary>
        public Peer(string requestDelay = "0") : this("Example.dll", requestDelay)
        {
        }

        public Peer(string dll, string argument)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, dll));
            start.ArgumentList.Add(argument);
            // The child process sees the two addresses swapped, so each side treats the other as
            // its peer.
            start.Environment["UNITY_DEVICE_ADDRESS"] = EngineTest.PeerAddress;
            start.Environment["UNITY_LAN_ADDRESSES"] = EngineTest.DeviceAddress + "," + EngineTest.PeerAddress;
            process = Process.Start(start);
            // A null line marks the end of the stream and is not stored.
            process.OutputDataReceived += (sender, args) => { lock (lines) { if (args.Data != null) lines.Add(args.Data); } };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        public string Output
        {
            get { lock (lines) { return string.Join("\n", lines); } }
        }

        public bool HasExited
        {
            get { return process.HasExited; }
        }

        public void Dispose()
        {
            // The process is killed only if still running; WaitForExit then blocks until it has
            // terminated.
            if (!process.HasExited)
            {
                process.Kill();
            }
            process.WaitForExit();
        }
    }
}
