/*
 * Checks the plugin's map and gametype chat commands through GameServer, with Alice, an admin, in
 * slot 0. A command writes the rotation file as "map,gametype,1" and points sv_maprotation at it,
 * and the test expects the server to load that map and gametype. The constructor deletes the file
 * before each test, so finding it proves a command wrote it.
 */
using System;
using System.IO;
using Xunit;
using static Tests.ServerFixture;

namespace Tests
{
    [Collection("server")]
    public class QualeVexTests
    {
        /// <summary>
        /// Relative to the working directory; GameServer's StartMapRotation builds the same path
        /// from sv_maprotation.
        /// </summary>
        private const String Rotation = "admin\\meltavel.dspl";

        public QualeVexTests()
        {
            Reset();
            File.Delete(Rotation);
            Run("connect 0110000100000001 50 Alice");
        }

        [Fact]
        public void GametypeWritesTheRotationAnnouncesItAndTheServerLoadsIt()
        {
            String output = Run("chat 0 !gametype mp_seatown tdm");

            // StartMapRotation splits "mp_seatown,tdm,1" at the commas, sets g_gametype to tdm and
            // loads mp_seatown, which LoadMap prints as "Loaded map mp_seatown (tdm)". The third
            // field is not read there.
            Assert.Equal("mp_seatown,tdm,1", File.ReadAllText(Rotation).Trim());
            Assert.Contains("-> Alice: Server: ^2Gametype Changed : ^3tdm ^2Map : ^3mp_seatown", output);
            Assert.Contains("] sv_maprotation meltavel", output);
            Assert.Contains("Loaded map mp_seatown (tdm)", output);

            // A map of zone\dlc does as well as one of zone\english.
            Assert.Contains("Loaded map mp_park (sd)", Run("chat 0 !gametype mp_park sd"));
            Assert.Equal("mp_park,sd,1", File.ReadAllText(Rotation).Trim());
        }

        [Fact]
        public void GametypeRefusesAMapOrDsrThatIsNotThere()
        {
            String output = Run("chat 0 !gametype mp_nowhere tdm", "chat 0 !gametype mp_seatown nothing");
            // Each of the two refusals must print the message once.
            Assert.Equal(2, Count(output, "could'nt find the map or dsr"));

            // ServerAdmin's permissions refuse a plain player before QualeVex sees the line.
            output += Run("connect 0110000100000002 120 Bob", "chat 1 !gametype mp_seatown tdm", "chat 1 !mapseatown");
            Assert.Equal(2, Count(output, "-> Bob: Server: ^2You don't have permission to use that"));
            Assert.DoesNotContain("Loaded map", output);
            Assert.False(File.Exists(Rotation));
        }

        [Fact]
        public void ModKeepsTheMapAndChangesTheGametype()
        {
            String output = Run("chat 0 !mod sd");

            // mp_dome is kept because it is the map the server is on after Reset.
            Assert.Equal("mp_dome,sd,1", File.ReadAllText(Rotation).Trim());
            Assert.Contains("-> Alice: Server: ^2GameType Changed to : ^3sd", output);
            Assert.Contains("Loaded map mp_dome (sd)", output);
            Assert.Contains("could'nt find the dsr", Run("chat 0 !mod nothing"));
        }

        [Fact]
        public void MapShortcutsChangeTheMap()
        {
            Assert.Contains("] map mp_seatown", Run("chat 0 !mapseatown"));
            Assert.Equal("mp_seatown", Recorder.GetDvar("mapname"));
            Run("chat 0 !mapliberation");
            // The shortcut's name differs from the map it loads.
            Assert.Equal("mp_park", Recorder.GetDvar("mapname"));
        }
    }
}
