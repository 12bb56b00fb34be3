using System;
using System.IO;
using System.Threading;
using Addon;
using DedicatedServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the stand-in server once in the test's output folder, which the build lays out as the
    /// game's, and captures what it prints. Every test class shares it and runs one at a time.
    /// </summary>
    public sealed class ServerFixture
    {
        private static readonly StringWriter Output = new StringWriter();

        public static String StartOutput;
        public static readonly Probe Thrower = new Probe();
        public static readonly Probe Recorder = new Probe();

        public ServerFixture()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            File.Delete("admin\\meltavel.dspl");
            Console.SetOut(TextWriter.Synchronized(Output));
            GameServer.Start("mp_dome");
            StartOutput = Take();
            Thrower.Throws = true;
            PluginCode.LoadPlugin(Thrower);
            PluginCode.LoadPlugin(Recorder);
        }

        /// <summary>
        /// Everything printed since the last call.
        /// </summary>
        public static String Take()
        {
            lock (Output)
            {
                String text = Output.ToString();
                Output.GetStringBuilder().Clear();
                return text;
            }
        }

        /// <summary>
        /// Types each line at the server's console; returns what the server printed meanwhile.
        /// </summary>
        public static String Run(params String[] Lines)
        {
            Take();
            foreach (String line in Lines)
                GameServer.RunLine(line);
            return Take();
        }

        /// <summary>
        /// Waits for the timers' lines: returns what was printed once Expected shows, or after the
        /// time runs out.
        /// </summary>
        public static String WaitFor(String Expected, Int32 Seconds)
        {
            String text = "";
            for (Int32 i = 0; i < Seconds * 10 && !text.Contains(Expected); i++)
            {
                Thread.Sleep(100);
                text += Take();
            }
            return text;
        }

        public static Int32 Count(String Text, String Part)
        {
            return Text.Split(new[] { Part }, StringSplitOptions.None).Length - 1;
        }

        /// <summary>
        /// A running server on mp_dome with no players, and the data files as shipped.
        /// </summary>
        public static void Reset()
        {
            GameServer.SV_Shutdown();
            GameServer.SV_SpawnServer("mp_dome");
            Take();
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }

    /// <summary>
    /// A test's own plugin, loaded after the real ones: it records what reaches it and calls the
    /// plugin API; with Throws set it throws from every event.
    /// </summary>
    public class Probe : CPlugin
    {
        public Boolean Throws;
        public String BanXUID;
        public String LastSay;
        public ServerClient LastSpeaker;
        public ServerClient LastConnect;
        public Int32 Frames;
        public Int32 MapChanges;
        public Int32 FastRestarts;

        public override ChatType OnSay(String Message, ServerClient Client)
        {
            Check();
            LastSay = Message;
            LastSpeaker = Client;
            return ChatType.ChatContinue;
        }

        public override void OnPlayerConnect(ServerClient Client)
        {
            Check();
            LastConnect = Client;
        }

        public override String OnCheckBan(String xuid)
        {
            return xuid == BanXUID ? "banned by the probe" : null;
        }

        public override void OnServerFrame()
        {
            Check();
            Frames++;
        }

        public override void OnMapChange()
        {
            Check();
            MapChanges++;
        }

        public override void OnFastRestart()
        {
            Check();
            FastRestarts++;
        }

        private void Check()
        {
            if (Throws)
                throw new InvalidOperationException("probe");
        }
    }
}
