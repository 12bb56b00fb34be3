/*
 * Handles in-game chat commands for a server plugin: the plugin class's OnSay passes every chat
 * message to CommandClass.execCommand, which splits it on spaces and matches the first word. The
 * !gametype and !mod commands first check that the named files exist. They then rewrite a one-line
 * rotation file under admin with the map, the dsr name and 1, and issue the server commands that
 * select and start that rotation. Each !map alias sends one fixed map command. One CommandClass
 * instance is created in OnServerLoad and used by every later chat call.
 */
using Addon;
using System;
using System.Timers;
using System.IO;

namespace QualeVex
{
    /// <summary>
    /// The class responsible for handling commands
    /// </summary>
    class CommandClass : Addon.CPlugin
    {
        public CommandClass()
        { 
        
        }
        /// <summary>
        /// Matches the first space-separated word against the known commands in order. Words beyond
        /// the ones a command reads are ignored, an unknown first word does nothing, and every path
        /// ends in return true.
        /// </summary>
        public bool execCommand(string Message , ServerClient issuer)
        {
            char[] separator = { ' ' };
            string[] words = Message.Split(separator);

            if (words[0] == null)
                return true;

           // Splitting on a single space keeps empty entries, so two spaces in a row put an empty
           // string at that position; the empty checks and IsPlainFileName below both handle that
           // case.
           string[] command = Message.Split(' ');

            if (command[0] == "!gametype")
            {
                // Needs the command plus at least two words, the map and then the dsr; with fewer
                // words the command is silently ignored.
                if (command.Length > 2)
                {
                    // These prompts do not stop processing: an empty name also fails
                    // IsPlainFileName, so the player then gets the not-found message as well.
                    if (command[1] == "")
                        TellClient(issuer.ClientNum, "^2Enter a map name", true);
                    if (command[2] == "")
                        TellClient(issuer.ClientNum, "^2Enter a dsr name", true);

                    // Example: !gametype mp_dome tdm requires admin\tdm.dsr plus either
                    // zone\english\mp_dome.ff or zone\dlc\mp_dome.ff; the dsr must exist in both
                    // branches.
                    if (IsPlainFileName(command[1]) && IsPlainFileName(command[2]) &&
                       ((File.Exists("admin\\" + command[2] + ".dsr") && File.Exists("zone\\english\\" + command[1] + ".ff"))
                       || ((File.Exists("admin\\" + command[2] + ".dsr") && File.Exists("zone\\dlc\\" + command[1] + ".ff")))))
                    {
                        // Deleting first is a no-op if the file is missing, and it means the
                        // appending writer below leaves the file holding only the new line.
                        File.Delete("admin\\meltavel.dspl");
                        using (StreamWriter writer = new StreamWriter("admin\\meltavel.dspl", true))
                        {
                            ServerSay("^2Gametype Changed : ^3" + command[2] + " ^2Map : ^3" + command[1], true);
                            // For the example above this writes mp_dome,tdm,1.
                            writer.WriteLine(command[1] + "," + command[2] + "," + "1");
                        }
                        // Issued after the using block has disposed the writer, so the line has
                        // already been flushed to the file.
                        ServerCommand("sv_maprotation meltavel");
                        ServerCommand("start_map_rotate Default");

                    }
                    else
                        TellClient(issuer.ClientNum, "^1could'nt find the map or dsr", true);

                }
            }
            else if (command[0].Equals("!mod"))
            {
                // Only a dsr name is needed here; the map is taken from the server's current one.
                if (command.Length > 1)
                {
                    if (command[1] == "")
                    {
                        TellClient(issuer.ClientNum, "^2Type a dsr name", true);
                    }
                    if (IsPlainFileName(command[1]) && File.Exists("admin\\" + command[1] + ".dsr"))
                    {

                        File.Delete("admin\\meltavel.dspl");
                        // The mapname dvar may carry a default: prefix, and Replace strips every
                        // occurrence, so default:mp_dome is written as mp_dome.
                        string map = GetDvar("mapname");
                        map = map.Replace("default:", "");
                        using (StreamWriter writer = new StreamWriter("admin\\meltavel.dspl", true))
                        {
                            ServerSay("^2GameType Changed to : ^3" + command[1], true);
                            writer.WriteLine(map + "," + command[1] + "," + "1");
                        }
                        ServerCommand("sv_maprotation meltavel");
                        ServerCommand("start_map_rotate Default");
                    }
                    else
                        TellClient(issuer.ClientNum, "^1could'nt find the dsr", true);

                }
            }


            else if (command[0] == "!mapdome")
            {
                // Each alias from here on sends one fixed map command with no file checks and
                // ignores any further words.
                ServerCommand("map mp_dome");
            }

            else if (command[0] == "!maplockdown")
            {
                ServerCommand("map mp_alpha");
            }


            else if (command[0] == "!mapbootleg")
            {
                ServerCommand("map mp_bootleg");
            }

            else if (command[0] == "!mapmission")
            {
                ServerCommand("map mp_bravo");
            }


            else if (command[0] == "!mapcarbon")
            {

                ServerCommand("map mp_carbon");
            }


            else if (command[0] == "!mapdownturn")
            {
                ServerCommand("map mp_exchange");
            }


            else if (command[0] == "!maphardhat")
            {
                ServerCommand("map mp_hardhat");
            }


            else if (command[0] == "!mapinterchange")
            {
                ServerCommand("map mp_interchange");
            }


            else if (command[0] == "!mapfallen")
            {
                ServerCommand("map mp_lambeth");
            }


            else if (command[0] == "!mapbakaraa")
            {
                ServerCommand("map mp_mogadishu");
            }


            else if (command[0] == "!mapresistance")
            {
                ServerCommand("map mp_paris");
            }


            else if (command[0] == "!maparkaden")
            {
                ServerCommand("map mp_plaza2");

            }

            else if (command[0] == "!mapoutpost")
            {
                ServerCommand("map mp_radar");
            }

            else if (command[0] == "!mapseatown")
            {

                ServerCommand("map mp_seatown");
            }
            else if (command[0] == "!mapunderground")
            {
                ServerCommand("map mp_underground");
            }

            else if (command[0] == "!mapvillage")
            {
                ServerCommand("map mp_village");
            }
            else if (command[0] == "!mapterminal")
            {
                ServerCommand("map mp_terminal_cls");
            }
            else if (command[0] == "!mapoverwatch")
            {
                ServerCommand("map mp_overwatch");
            }
            else if (command[0] == "!mapliberation")
            {
                ServerCommand("map mp_park");
            }
            else if (command[0] == "!mappiazza")
            {
                ServerCommand("map mp_italy");
            }
            else if (command[0] == "!mapblackbox")
            {
                ServerCommand("map mp_morningwood");
            }
            else if (command[0] == "!mapsanctuary")
            {
                ServerCommand("map mp_meteora");
            }
            else if (command[0] == "!mapfoundation")
            {
                ServerCommand("map mp_cement");
            }
            else if (command[0] == "!mapoasis")
            {
                ServerCommand("map mp_qadeem");
            }


            else if (command[0] == "!mapaground")
            {
                ServerCommand("map mp_aground_ss");
            }

            else if (command[0] == "!maperosion")
            {
                ServerCommand("map mp_courtyard_ss");
            }
            else if (command[0] == "!mapgetaway")
            {
                ServerCommand("map mp_hillside_ss");

            }
            else if (command[0] == "!maplookout")
            {
                ServerCommand("map mp_restrepo_ss");

            }
            else if (command[0] == "!maputurn")
            {
                ServerCommand("map mp_burn_ss");

            }
            else if (command[0] == "!mapintersection")
            {
                ServerCommand("map mp_crosswalk_ss");

            }
            else if (command[0] == "!mapvortex")
            {
                ServerCommand("map mp_six_ss");

            }
            else if (command[0] == "!mapdecommission")
            {
                ServerCommand("map mp_shipbreaker");
            }
            else if (command[0] == "!mapoffshore")
            {
                ServerCommand("map mp_roughneck");
            }
            else if (command[0] == "!mapgulch")
            {
                ServerCommand("map mp_moab");
            }
            else if (command[0] == "!mapboardwalk")
            {
                ServerCommand("map mp_boardwalk");
            }
            else if (command[0] == "!mapparish")
            {
                ServerCommand("map mp_nola");
            }

            // Reached on every path, including unknown commands, so callers always get true.
            return true;
        }

        /// <summary>
        /// Accepts only a non-empty name that contains no character reported by
        /// Path.GetInvalidFileNameChars (on Windows this includes both path separators) and is not
        /// . or .. itself. This keeps the name to a single entry inside the admin, zone\english or
        /// zone\dlc folder it is joined to.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return !string.IsNullOrEmpty(name)
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && name != "." && name != "..";
        }
        
      
    }
    /// <summary>
    /// Plugin entry class: it builds the command handler on load and routes each chat message
    /// through it.
    /// </summary>
    public class Meltavel:CPlugin
    {
	/// <summary>
	/// Set in OnServerLoad, which must run before OnSay uses it.
	/// </summary>
	private  CommandClass commander;
        public override void OnServerLoad()
	{
        ServerPrint("MW3 Map , Gametype Changer by Meltavel v1.1 Beta");
        commander = new CommandClass();
	}
  
	/// <summary>
	/// Because execCommand returns true on every path, this always returns ChatContinue and the
	/// message stays in chat.
	/// </summary>
	public override ChatType OnSay(string Message , ServerClient Client)
	{
        if (!commander.execCommand(Message, Client))
        {
            return ChatType.ChatNone;
        }
        return ChatType.ChatContinue;
	}

     System.Timers.Timer mapSwitch = new System.Timers.Timer();
    }
}
