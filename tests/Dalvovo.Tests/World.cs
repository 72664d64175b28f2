using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Dalvovo.Tests
{
    /// <summary>
    /// A data folder copied from the shipped Assets into a temporary folder, booted as the start
    /// boots it, with the log lines it printed.
    /// </summary>
    public sealed class World : IDisposable
    {
        public readonly string DataPath;
        public readonly List<(LogType type, string text)> Logs = new List<(LogType, string)>();

        public World()
        {
            var root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Dalvovo.csproj"))) root = Path.GetDirectoryName(root);
            DataPath = Path.Combine(Path.GetTempPath(), "dalvovo-" + Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(root, "Assets"), DataPath);
            Debug.Quiet = true;
            UnityEngine.Application.logMessageReceived += OnLog;
        }

        private void OnLog(string text, string stackTrace, LogType type) => Logs.Add((type, text));

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (var dir in Directory.GetDirectories(from)) Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        public void Write(string relativePath, string text) => File.WriteAllText(Path.Combine(DataPath, relativePath), text);
        public void Delete(string relativePath) => File.Delete(Path.Combine(DataPath, relativePath));

        /// <summary>Selects the project's own editor interop classes, as a try behind the licence check does.</summary>
        public void BehindLicence() => Write("configuration/application/TelematicInfo.json",
            @"{ ""Debug"": true, ""SimInfo"": { ""HWID"": ""HW-TEST"", ""CustomerSn"": ""C-TEST"" } }");

        public void SetProfile(string profile) => SetApplicationInfo("ProfileMode", profile);

        /// <summary>Changes one element of the copied ApplicationInfo.xml.</summary>
        public void SetApplicationInfo(string element, string value)
        {
            var path = Path.Combine(DataPath, "configuration/application/ApplicationInfo.xml");
            var xml = System.Xml.Linq.XDocument.Load(path);
            xml.Root.Element(element).Value = value;
            xml.Save(path);
        }

        /// <summary>Boots the data folder as the start does: the boot prefab as root scope.</summary>
        public GameObject Boot()
        {
            EngineLoop.Boot(DataPath);
            var boot = Object.Instantiate(Resources.Load<GameObject>("Boot"));
            Object.DontDestroyOnLoad(boot);
            return boot;
        }

        public void Frames(int count) => EngineLoop.RunFrames(count);

        /// <summary>Runs frames, letting thread-pool work go on between them, until the condition holds.</summary>
        public bool Until(Func<bool> condition, int maxFrames = 2000)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                EngineLoop.RunFrame();
                System.Threading.Thread.Sleep(1);
            }
            return condition();
        }

        public bool Logged(LogType type, string part) => Logs.Any(l => l.type == type && l.text.Contains(part));

        public void Dispose()
        {
            UnityEngine.Application.logMessageReceived -= OnLog;
            EngineLoop.Boot(DataPath);
            Directory.Delete(DataPath, true);
        }
    }
}
