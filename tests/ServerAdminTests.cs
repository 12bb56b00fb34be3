/*
 * Exercises ServerAdmin's permissions, aliases, ping and player lookups, messages, kicks, bans,
 * warnings, language filter and config commands. Each test drives the plugin with chat lines
 * through GameServer and reads what players receive. Dispose must write the files back before
 * Reset and !rel, so the plugin reloads the restored text rather than what the test left. Alice is
 * reconnected first because !rel needs an admin. Slots follow the order of the connects after
 * Reset, so a later player's slot can be counted from them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using static Tests.ServerFixture;

namespace Tests
{
    /// <summary>
    /// Slot 0 is Alice, the admin of the shipped admins file; slot 1 is Bob, a plain player. The
    /// files a test changes are put back, and the plugin reloads them, after each test.
    /// </summary>
    [Collection("server")]
    public class ServerAdminTests : IDisposable
    {
        /// <summary>
        /// Paths are relative to the working directory. These are the files that tests or
        /// ServerAdmin's commands rewrite: resetconf, addadmin, addword and the deleted badwords
        /// file.
        /// </summary>
        private static readonly String[] Files = { "sv_config.ini", "plugins\\serveradmin\\admins", "plugins\\serveradmin\\badwords" };
        private readonly Dictionary<String, String> saved = new Dictionary<String, String>();

        public ServerAdminTests()
        {
            // Read before anything in the test can write them.
            foreach (String file in Files)
                saved[file] = File.ReadAllText(file);
            Reset();
            Run("connect 0110000100000001 50 Alice", "connect 0110000100000002 120 Bob");
        }

        public void Dispose()
        {
            foreach (KeyValuePair<String, String> file in saved)
                File.WriteAllText(file.Key, file.Value);
            Reset();
            Run("connect 0110000100000001 50 Alice", "chat 0 !rel");
        }

        [Fact]
        public void EveryJoinIsAnnouncedAndANewPlayerHasNoWarnings()
        {
            String output = Run("connect 0110000100000301 70 Newcomer");

            // Every player gets the join announcement, the newcomer included.
            Assert.Contains("-> Alice: Server: Player Newcomer has connected.", output);
            Assert.Contains("-> Newcomer: Server: Player Newcomer has connected.", output);
            // Newcomer is slot 2 after Alice and Bob, and the lowercase name still finds the
            // player.
            Assert.Contains("^1Name: Newcomer ^2Clientnum: 2 ^3XUID:0110000100000301 ^1Warnings: 0", Run("chat 0 !pi newcomer"));
        }

        [Fact]
        public void OnlyAdminsAndUserCommandsPassAndAddadminRewritesAdmins()
        {
            // Bob lacks permission, so no dropclient command may be queued.
            String refused = Run("chat 1 !kick alice");
            Assert.Contains("-> Bob: Server: ^2You don't have permission to use that", refused);
            Assert.DoesNotContain("dropclient", refused);
            // !ping is a user command, so a plain player may use it.
            Assert.Contains("-> Bob: Server: ^2Your ping:120", Run("chat 1 !ping"));

            Run("connect 0110000100000302 90 Promoted");
            // Promoted takes slot 2. addadmin writes "xuid name" into the admins file, so the new
            // admin's !kick from slot 2 then passes.
            Assert.Contains("-> Promoted: Server: You are now an Admin!", Run("chat 0 !addadmin promoted"));
            Assert.Contains("0110000100000302 Promoted", File.ReadAllText("plugins\\serveradmin\\admins"));
            Assert.Contains("Bob was dropped", Run("chat 2 !kick bob"));
        }

        [Fact]
        public void AnAliasRunsItsCommandButPermissionIsCheckedOnTheAlias()
        {
            // !p runs !ping's command.
            Assert.Contains("-> Alice: Server: ^2Bob's ^7ping:^2120", Run("chat 0 !p bob"));
            // !p is not in usercmds, though !ping is.
            Assert.Contains("You don't have permission to use that", Run("chat 1 !p"));
        }

        [Fact]
        public void PingsOfOnePlayerAndTheHighestAndLowest()
        {
            Run("connect 0110000100000303 20 Carol");

            Assert.Contains("-> Alice: Server: ^2Your ping:50", Run("chat 0 !ping"));
            // A part of the name, "car", is enough to find Carol.
            Assert.Contains("-> Alice: Server: ^2Carol's ^7ping:^220", Run("chat 0 !ping car"));
            // The answers to !maxping and !minping must reach other players too, here Carol and
            // Bob, and not only Alice, who asked.
            Assert.Contains("-> Carol: Server: ^2Bob ^7has the highest ping: ^2120", Run("chat 0 !maxping"));
            Assert.Contains("-> Bob: Server: ^2Carol ^7has the lowest ping: ^220", Run("chat 0 !minping"));

            // With Alice alone at ping 0, she is still reported as the highest, so a ping of 0
            // counts.
            Reset();
            Run("connect 0110000100000001 0 Alice");
            Assert.Contains("-> Alice: Server: ^2Alice ^7has the highest ping: ^20", Run("chat 0 !maxping"));
        }

        [Fact]
        public void FindingAPlayerNeedsExactlyOneMatch()
        {
            Run("connect 0110000100000304 60 Bobby");

            // "bob" matches both Bob and Bobby. Several matches give the same message as none, and
            // only "bobb" narrows the search to Bobby.
            Assert.Contains("No player was found, multiple were found", Run("chat 0 !ping bob"));
            Assert.Contains("No player was found, multiple were found", Run("chat 0 !ping nobody"));
            Assert.Contains("Bobby's", Run("chat 0 !ping bobb"));
        }

        [Fact]
        public void FastrestartAndRconQueueServerCommands()
        {
            Int32 restarts = Recorder.FastRestarts;

            // !fastrestart queues map_restart, which Execute runs and which raises the shared
            // probe's FastRestarts by one.
            Assert.Contains("] map_restart", Run("chat 0 !fastrestart"));
            Assert.Equal(restarts + 1, Recorder.FastRestarts);
            // !rcon queues the rest of the line as a console command, and Execute's default case
            // applies it to the dvar.
            Assert.Contains("] g_gametype war", Run("chat 0 !rcon g_gametype war"));
            Assert.Equal("war", Recorder.GetDvar("g_gametype"));
        }

        [Fact]
        public void YellAndPrivateMessagesReachTheirReceivers()
        {
            String all = Run("chat 0 !yell all heads up");
            // The yell keeps the space after "all", hence the two spaces.
            Assert.Contains("-> Alice (bold):  heads up", all);
            Assert.Contains("-> Bob (bold):  heads up", all);

            String one = Run("chat 0 !yell bob behind you");
            Assert.Contains("-> Bob (bold):  behind you", one);
            // When one receiver is named, only that player gets the yell.
            Assert.DoesNotContain("-> Alice (bold)", one);

            // The private message ends with a space after the text.
            Assert.Contains("-> Bob: Server: ^1[PM]^2Alice:^7 meet at b ", Run("chat 0 !pm bob meet at b"));
            Assert.Contains("Please provide a message", Run("chat 0 !pm bob"));
            Assert.Contains("Please provide a receiver", Run("chat 0 !pm"));
            Assert.Contains("Please enter a playername or all", Run("chat 0 !yell"));
        }

        [Fact]
        public void PlayerInfoXuidAndVersion()
        {
            // Bob Two takes slot 2. The search text keeps its space, so it finds him and not Bob.
            Run("connect 0110000100000305 40 Bob Two");

            String info = Run("chat 0 !pi bob two");
            Assert.Contains("^1Name: Bob Two ^2Clientnum: 2 ^3XUID:0110000100000305 ^1Warnings: 0", info);
            Assert.DoesNotContain("Name: Bob ^2", info);
            Assert.Contains("-> Alice: Server: ^2XUID: ^10110000100000001", Run("chat 0 !xuid"));
            Assert.Contains("-> Alice: Server: Galvobex's ingame Rcon, v0.5.5 BETA", Run("chat 0 !ver"));
        }

        [Fact]
        public void KicksAndBansDropThePlayerAndBansKeepThemOut()
        {
            // Slots are now Alice 0, Bob 1, Kim 2, Ben 3, Tim 4 and Cy 5.
            Run("connect 0110000100000306 40 Kim", "connect 0110000100000307 40 Ben", "connect 0110000100000308 40 Tim", "connect 0110000100000309 40 Cy");

            String kick = Run("chat 0 !kick bob spamming chat");
            // The reason is queued in quotes with a leading space. Drop removes the quotes and
            // trims, so the dropped line reads "spamming chat".
            Assert.Contains("] dropclient 1 \" spamming chat\"", kick);
            Assert.Contains("has been kicked. ^3Reason: spamming chat", kick);
            // !kickc takes a slot number, and the reason "See You..." comes with the command the
            // plugin queues.
            Assert.Contains("Kim was dropped: See You...", Run("chat 0 !kickc 2"));

            Assert.Contains("Ben was dropped", Run("chat 0 !ban ben"));
            // banclient makes GameServer record Ben's XUID with no end, so CheckBan refuses the
            // reconnect.
            Assert.Contains("Ben was refused", Run("connect 0110000100000307 40 Ben"));
            Assert.Contains("Cy was dropped", Run("chat 0 !banc 5"));
            Assert.Contains("Cy was refused", Run("connect 0110000100000309 40 Cy"));

            // tempbanclient records the ban until now plus sv_kickbantime seconds, and the
            // reconnect straight after falls inside it.
            String tmpban = Run("chat 0 !tmpban tim camping");
            Assert.Contains("Tim ^7has been tempbanned for ^360 ^7minutes. Reason:  camping", tmpban);
            Assert.Contains("Tim was dropped: camping", tmpban);
            Assert.Contains("Tim was refused", Run("connect 0110000100000308 40 Tim"));
            // With a number and no name after it, both !kick and !tmpban ask for a player name.
            Assert.Equal(2, Count(Run("chat 0 !kick 3", "chat 0 !tmpban 3"), "-> Alice: Server: Please enter a playername"));
        }

        [Fact]
        public void AnImmunePlayerIsRefusedOnlyAsTheTargetOfTheCommandsBelowTheCheck()
        {
            // Zed's XUID is expected to be immune in the shipped admins file; he takes slot 2.
            Run("connect 0110000100000009 80 Zed");

            Assert.Contains("-> Alice: Server: Zed is immune to that command.", Run("chat 0 !kick zed"));
            Assert.Contains("Zed is immune to that command.", Run("chat 0 !warn zed"));
            // !ping does no immunity check, so Zed is still found.
            Assert.Contains("^2Zed's ^7ping:^280", Run("chat 0 !ping zed"));
            // A number before the name, or Zed's slot, reaches Zed all the same.
            Assert.Equal(3, Count(Run("chat 0 !kick 3 zed", "chat 0 !tmpban 3 zed", "chat 0 !kickc 2"), "Zed is immune to that command."));
            // None of the refused commands dropped Zed.
            Assert.NotNull(Recorder.GetClient(2));
        }

        [Fact]
        public void WarningsCountUpAndDownAndTheLastOneDropsThePlayer()
        {
            // tk expands to "team killing". The count goes warn 1, warn 2, unwarn back to 1, warn
            // camping 2, then warn sk 3, and the third warning kicks Bob.
            String first = Run("chat 0 !warn bob tk");
            Assert.Contains("-> Bob (bold): You have been ^3Warned ^7for ^1team killing  ^7Warning number:^1 1", first);

            Run("chat 0 !warn bob");
            Assert.Contains("has ^3had a warning removed", Run("chat 0 !unwarn bob"));
            Assert.Contains("Warning number:^1 2", Run("chat 0 !warn bob camping"));

            String third = Run("chat 0 !warn bob sk");
            Assert.Contains("^2Bob ^7has been ^1kicked for ^1spawn killing  ^7Warning number:^1 3", third);
            Assert.Contains("Bob was dropped", third);
            // Alice was never warned.
            Assert.Contains("The player does not have any warnings", Run("chat 0 !unwarn alice"));
        }

        [Fact]
        public void WarningsExpireAfterTheirTimeToLive()
        {
            // A warningTTL of 0 only takes effect once !rel has reloaded the settings.
            Recorder.SetServerCFG("ServerAdmin", "warningTTL", "0");
            Run("chat 0 !rel", "chat 0 !warn bob");
            Assert.Contains("Warnings: 1", Run("chat 0 !pi bob"));

            String info = "";
            // Polls once a second for at most 70 tries and stops as soon as the count reads 0,
            // because the warning does not expire at once.
            for (Int32 i = 0; i < 70 && !info.Contains("Warnings: 0"); i++)
            {
                System.Threading.Thread.Sleep(1000);
                info = Run("chat 0 !pi bob");
            }
            Assert.Contains("Warnings: 0", info);
        }

        [Fact]
        public void TheLanguageFilterWarnsForWholeWordsAndAddwordAddsThem()
        {
            // Matching ignores case, so IDIOT counts.
            Assert.Contains("-> Bob (bold): You have been ^3Warned ^7for ^1Bad language", Run("chat 1 you IDIOT"));
            // "idiots," is not a whole-word match, so no warning is given.
            Assert.DoesNotContain("Warned", Run("chat 1 idiots, all of you"));

            Assert.Contains("Word(s) Added!", Run("chat 0 !addword noob scrub"));
            // Each added word is appended on its own line ending in \n.
            Assert.EndsWith("noob\nscrub\n", File.ReadAllText("plugins\\serveradmin\\badwords"));
            // This is Bob's second warning; the first came from IDIOT.
            Assert.Contains("Warning number:^1 2", Run("chat 1 what a scrub"));

            // With no badwords file, an added word starts a new one.
            File.Delete("plugins\\serveradmin\\badwords");
            // !rel runs after the delete so the plugin sees that the file is gone, and addword
            // then creates it holding only the one word.
            Assert.Contains("Word(s) Added!", Run("chat 0 !rel", "chat 0 !addword noob"));
            Assert.Equal("noob\n", File.ReadAllText("plugins\\serveradmin\\badwords"));
        }

        [Fact]
        public void RulesAndHelpArriveLineByLine()
        {
            // The rules arrive over several seconds, so WaitFor collects the later lines. While
            // pmrules is on, they go only to Alice, who asked.
            String rules = Run("chat 0 !rules") + WaitFor("Rule 3", 5);
            Assert.Contains("-> Alice: Server: ^2Rule 1: ^7be respectful to other players", rules);
            Assert.Contains("-> Alice: Server: ^2Rule 3: ^7no spawn killing", rules);
            Assert.DoesNotContain("-> Bob", rules);

            Recorder.SetServerCFG("ServerAdmin", "pmrules", "false");
            // With pmrules false the rules go to everyone, so Bob gets them too.
            Assert.Contains("-> Bob: Server: ^2Rule 1", Run("chat 0 !rules") + WaitFor("-> Bob: Server: ^2Rule 1", 3));
            // Waits out the remaining rule lines so that they do not show up in the help output.
            WaitFor("Rule 3", 4);

            String help = Run("chat 1 !help") + WaitFor("!resetconf", 10);
            // A plain player's help must list 7 commands.
            Assert.Equal(7, Count(help, "-> Bob: Server: ^2!"));
        }

        [Fact]
        public void RelReloadsTheSettingsAndResetconfWritesTheDefaults()
        {
            // resetconf writes the defaults to the config at once: usePermissions false and
            // warningTTL 12.
            Assert.Contains("-> Alice: Server: Config reset", Run("chat 0 !resetconf"));
            Assert.Equal("false", Recorder.GetServerCFG("ServerAdmin", "usePermissions", "x"));
            Assert.Equal("12", Recorder.GetServerCFG("ServerAdmin", "warningTTL", "x"));

            // The defaults count only once !rel has reloaded them: permissions are then off.
            Assert.Contains("You don't have permission", Run("chat 1 !kickc 0"));
            Assert.Contains("Config reloaded", Run("chat 0 !rel"));
            // With permissions off, Bob's !kickc 0 drops Alice; Dispose then restores the config.
            Assert.Contains("Alice was dropped", Run("chat 1 !kickc 0"));
        }
    }
}
