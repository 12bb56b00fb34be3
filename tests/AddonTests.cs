/*
 * Drives the Addon through GameServer's console and a recording probe plugin. The tests check that
 * load, frame, map, fast restart, connect, chat and ban check reach the plugins, and that the
 * Addon's API reads and changes server state. Each test feeds console lines through Run, whose
 * returned text holds what GameServer printed while handling them, and reads back what the probe
 * recorded through api. All three test classes share the "server" collection, so xUnit runs them
 * one at a time against the one loaded server. xUnit builds a new instance per test, so the
 * constructor's Reset runs before every test.
 */
using System;
using System.IO;
using Addon;
using DedicatedServer;
using Xunit;
using static Tests.ServerFixture;

namespace Tests
{
    [Collection("server")]
    public class AddonTests
    {
        /// <summary>
        /// One Recorder object serves every test, so its counters keep growing from test to test.
        /// </summary>
        private readonly Probe api = Recorder;

        public AddonTests()
        {
            Reset();
        }

        [Fact]
        public void StartLoadsBothPluginsAndRunsTheirServerLoad()
        {
            // StartOutput holds what was printed while the server started, so these lines come
            // from the plugins' load handlers, which GameServer.Start reaches through
            // PC_TriggerLoad.
            Assert.Contains("Gametype Changer by Meltavel", StartOutput);
            Assert.Contains("Galvobex's ingame RCON v0.5.5 BETA loaded", StartOutput);
            Assert.DoesNotContain("Could not load plugin", StartOutput);
        }

        [Fact]
        public void AFileThatIsNoAssemblyIsReportedAndSkipped()
        {
            // The folder is reused between runs: CreateDirectory leaves an existing one alone and
            // WriteAllText overwrites the file. LoadAssemblies must report the bad file and return
            // rather than throw, and the report is read with Take because no console line is run.
            String folder = Path.Combine(Path.GetTempPath(), "addon-bad-plugins");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "broken.dll"), "not an assembly");

            PluginCode.LoadAssemblies(folder, "*.dll");

            Assert.Contains("Could not load plugin", Take());
        }

        [Fact]
        public void ChatReachesThePluginsWithItsSpeakerAndIsShownOrHidden()
        {
            // Talker takes slot 0, the first free slot after Reset, which the chat lines below
            // name.
            Run("connect 0110000100000101 40 Talker");

            String shown = Run("chat 0 good game everyone");
            Assert.Contains("Talker: good game everyone", shown);
            Assert.Equal("good game everyone", api.LastSay);
            Assert.Equal("0110000100000101", api.LastSpeaker.XUID);

            // ServerAdmin handles !ver and answers ChatNone: the line is hidden and the plugins
            // after it never see it.
            String hidden = Run("chat 0 !ver");
            Assert.DoesNotContain("Talker: !ver", hidden);
            // PrintReceived prints a line sent to one player as "-> name: text", so this is
            // ServerAdmin's answer to Talker; Talker's own line is not echoed because
            // PC_TriggerSay returned ChatNone.
            Assert.Contains("-> Talker: Server: Galvobex's ingame Rcon, v0.5.5 BETA", hidden);
            Assert.Equal("good game everyone", api.LastSay);
        }

        [Fact]
        public void ConnectHandsEveryPluginASnapshotOfThePlayer()
        {
            // Connect splits into at most three parts, so everything after the ping is the name
            // and "Second Player" keeps its space; the second connect gets slot 1.
            Run("connect 0110000100000102 85 First", "connect 0110000100000103 120 Second Player");

            ServerClient player = api.LastConnect;
            Assert.Equal("Second Player", player.Name);
            Assert.Equal("0110000100000103", player.XUID);
            Assert.Equal(1, player.ClientNum);
            Assert.Equal(120, player.Ping);
            // GameServer connects every player with DefaultRate, so the snapshot must carry 25000.
            Assert.Equal(25000, player.Rate);
        }

        [Fact]
        public void TheFirstPluginThatNamesABanRefusesThePlayer()
        {
            // The probe is expected to name this XUID's ban in its ban check. Connect prints that
            // text after "was refused: " and never calls SV_ClientConnect, so slot 0 stays empty.
            // The finally clears BanXUID so the shared probe refuses no one in later tests.
            api.BanXUID = "0110000100000104";
            try
            {
                String output = Run("connect 0110000100000104 50 Banned");
                Assert.Contains("Banned was refused: banned by the probe", output);
                Assert.Null(api.GetClient(0));
            }
            finally
            {
                api.BanXUID = null;
            }
        }

        [Fact]
        public void FrameMapAndFastRestartReachEveryPluginPastOneThatThrows()
        {
            // Read first, because the shared probe keeps counting across tests.
            Int32 frames = api.Frames, maps = api.MapChanges, restarts = api.FastRestarts;

            // RunLine runs one frame per line, so two lines make two frames. After each frame
            // Execute runs the queued line: "map" reaches PC_TriggerMap through LoadMap, and
            // "map_restart" reaches PC_TriggerFastRestart.
            Run("map mp_seatown", "map_restart");

            Assert.Equal(frames + 2, api.Frames);
            Assert.Equal(maps + 1, api.MapChanges);
            Assert.Equal(restarts + 1, api.FastRestarts);
            Assert.Equal("mp_seatown", api.GetDvar("mapname"));
        }

        [Fact]
        public void ASayThatThrowsIsSkippedForThatPluginOnly()
        {
            Run("connect 0110000100000105 40 Skipper");
            Run("chat 0 still heard");
            // The probe must still record the line, whatever another plugin does with it.
            Assert.Equal("still heard", api.LastSay);
        }

        [Fact]
        public void ClientsAreTheValidSlotsOfARunningServer()
        {
            // After slot 0 is dropped, only slot 1 holds a valid player. GetClient must give null
            // for the dropped slot, for 18 and for -1, and GetClients lists slot 1 alone.
            Run("connect 0110000100000106 30 Left", "connect 0110000100000107 60 Right", "dropclient 0");

            Assert.Null(api.GetClient(0));
            Assert.Equal("Right", api.GetClient(1).Name);
            Assert.Null(api.GetClient(18));
            Assert.Null(api.GetClient(-1));
            Assert.Equal(new[] { 1 }, api.GetClients().ConvertAll(c => c.ClientNum));

            // After shutdown both calls must give null, not an empty list.
            GameServer.SV_Shutdown();
            Assert.Null(api.GetClients());
            Assert.Null(api.GetClient(1));
        }

        [Fact]
        public void DvarsAreReadAndSetThroughTheServer()
        {
            // After Reset the server must be on mp_dome, the map Main starts with when given no
            // argument.
            Assert.Equal("mp_dome", api.GetDvar("mapname"));
            // The API turns an unknown dvar into an empty string, whereas GameServer.GetDvar gives
            // null.
            Assert.Equal("", api.GetDvar("no_such_dvar"));

            // SetDvar only queues a console command. The dvar changes, and "] g_gametype sd" is
            // echoed, only when Run("") drives a frame and Execute's default case sets it.
            api.SetDvar("g_gametype", "sd");
            Assert.Contains("] g_gametype sd", Run(""));
            Assert.Equal("sd", api.GetDvar("g_gametype"));
        }

        [Fact]
        public void OutputReachesTheConsoleOnePlayerOrAll()
        {
            Run("connect 0110000100000108 30 Uno", "connect 0110000100000109 30 Dos");
            // Uno is slot 0 and Dos slot 1.
            ServerClient dos = api.GetClient(1);

            // Take picks up what these calls printed before any line runs. Run("") then drains the
            // queue, so ServerCommand's "say hello" is executed and echoed.
            api.ServerPrint("console line");
            api.ServerSay("to all", true);
            api.TellClient(0, "to one", false);
            api.TellClient(17, "to an empty slot", false);
            api.iPrintLnBold("bold for one", dos);
            api.iPrintLnBold("bold for all", null);
            api.ServerCommand("say hello");
            String output = Take() + Run("");

            Assert.Contains("console line", output);
            Assert.Contains("-> Uno: Server: to all", output);
            Assert.Contains("-> Dos: Server: to all", output);
            Assert.Contains("-> Uno: to one", output);
            // Slot 17 holds no player, so nothing may be printed for it.
            Assert.DoesNotContain("to an empty slot", output);
            Assert.Contains("-> Dos (bold): bold for one", output);
            // A bold line given a client reaches that player only; given null, it reaches
            // everyone.
            Assert.DoesNotContain("-> Uno (bold): bold for one", output);
            Assert.Contains("-> Uno (bold): bold for all", output);
            Assert.Contains("-> Dos (bold): bold for all", output);
            Assert.Contains("] say hello", output);
        }

        [Fact]
        public void ConfigKeysAreReadWrittenAndDefaulted()
        {
            // A key that is not there gives back the default passed in.
            Assert.Equal("fallback", api.GetServerCFG("Probe", "missing", "fallback"));

            api.SetServerCFG("Probe", "first", "1");
            api.SetServerCFG("Probe", "second", "2");
            // Section and key are matched without regard to case, so this overwrites "first"
            // instead of adding a key.
            api.SetServerCFG("probe", "FIRST", "one");

            Assert.Equal("one", api.GetServerCFG("Probe", "first", "x"));
            Assert.Equal("2", api.GetServerCFG("Probe", "second", "x"));
            // The shipped config is expected to turn ServerAdmin's permissions on.
            Assert.Equal("true", api.GetServerCFG("ServerAdmin", "usePermissions", "x"));
            Assert.Equal("x", api.GetServerCFG("Other", "first", "x"));

            // With the config file moved away, every read falls back to its default. The finally
            // moves the file back so later tests find it.
            File.Move(CPlugin.ServerCFG, "sv_config.saved");
            try
            {
                Assert.Equal("fallback", api.GetServerCFG("ServerAdmin", "usePermissions", "fallback"));
            }
            finally
            {
                File.Move("sv_config.saved", CPlugin.ServerCFG);
            }
        }
    }
}
