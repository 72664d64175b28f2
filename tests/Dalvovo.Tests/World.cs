using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.PI.Instructor.Services;
using Dalvovo.Application.PS.Client.Core;
using Dalvovo.Application.PS.Core;
using Dalvovo.Application.PS.Host.Core;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services.Telematics;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;
using VContainer;
using VContainer.Unity;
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

        /// <summary>Changes one element of the copied ApplicationInfo.xml: its text or inner XML.</summary>
        public void SetApplicationInfo(string element, string value)
        {
            var path = Path.Combine(DataPath, "configuration/application/ApplicationInfo.xml");
            var xml = System.Xml.Linq.XDocument.Load(path);
            xml.Root.Element(element).ReplaceNodes(System.Xml.Linq.XElement.Parse($"<x>{value}</x>").Nodes());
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

        /// <summary>Sends an instructor's session message to the PS stations of this machine, as
        /// InstructorNetworkSync writes it.</summary>
        public static void SendSession(MessageType message, string serial, SessionInfo session)
        {
            var data = new SessionBroadcastData { serialNumber = serial, hostIP = session.Ip, sessionPort = session.Port, session = JsonUtility.ToJson(session) };
            using var writer = new FastBufferWriter(1024, Allocator.Temp);
            writer.WriteValueSafe("SN-INSTRUCTOR", false);
            writer.WriteByteSafe((byte)message);
            writer.WriteValueSafe(data);
            var bytes = writer.ToArray();
            using var udp = new UdpClient { EnableBroadcast = true };
            udp.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Parse("127.255.255.255"), 7777));
        }

        /// <summary>
        /// Boots this folder as a PS station, sends it the instructor's message until it takes the
        /// session and waits for the simulation; returns the host or client scope's container.
        /// </summary>
        public IObjectResolver RunPSSession(SessionInfo session, MessageType message = MessageType.StartSession)
        {
            Boot();
            PSLifetimeScope ps = null;
            Xunit.Assert.True(Until(() => (ps = Object.FindObjectOfType<PSLifetimeScope>()) != null));
            var sessions = ps.Container.Resolve<ISessionManager>();
            var serial = ps.Container.Resolve<ITelematicService>().GetSerialNumber();
            int frame = 0;
            Xunit.Assert.True(Until(() =>
            {
                if (frame++ % 25 == 0) SendSession(message, serial, session);
                return sessions.SimulatorInfo != null;
            }));
            Xunit.Assert.True(Until(() => ps.Container.Resolve<IFlowManager>().CurrentState == WorkflowState.Simulation));
            return ((LifetimeScope)Object.FindObjectOfType<HostLifetimeScope>() ?? Object.FindObjectOfType<ClientLifetimeScope>()).Container;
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
