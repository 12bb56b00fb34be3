// Stand-in for the game's dedicated server, a host program that is not rebuilt here. It does the
// server's part and no more: it starts the Addon as the server does, takes players, their chat and
// console commands from standard input, runs the commands the plugins queue, and prints every
// command it runs and every line a player receives. Its state lives in libiw5mp_server.so.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Addon;

namespace DedicatedServer
{
    internal static unsafe class GameServer
    {
        private delegate void TextHandler(String Name, Int32 Kind, String Text);

        [DllImport("iw5mp_server")]
        private static extern void SV_SetTextHandler(TextHandler Handler);

        [DllImport("iw5mp_server")]
        internal static extern void SV_SpawnServer(String Map);

        [DllImport("iw5mp_server")]
        internal static extern void SV_Shutdown();

        [DllImport("iw5mp_server")]
        private static extern Int32 SV_SetDvar(String Name, String Value);

        [DllImport("iw5mp_server")]
        private static extern IntPtr Dvar_FindVar(String Name);

        [DllImport("iw5mp_server")]
        private static extern Int32 SV_ClientConnect(String XUID, Int32 Ping, Int32 Rate, String Name);

        [DllImport("iw5mp_server")]
        private static extern void SV_DropClient(Int32 ClientNum);

        [DllImport("iw5mp_server")]
        private static extern void Cbuf_AddText(String Text);

        [DllImport("iw5mp_server")]
        private static extern Int32 Cbuf_TakeText(StringBuilder Buffer, Int32 Size);

        [DllImport("iw5mp_server")]
        private static extern void SendClientText(IntPtr Client, Int32 Kind, String Text);

        /// <summary>
        /// Kept here so the collector never frees the delegate the library calls.
        /// </summary>
        private static readonly TextHandler Receiver = PrintReceived;

        /// <summary>
        /// Banned XUIDs and when each ban ends; DateTime.MaxValue for a ban that does not.
        /// </summary>
        private static readonly Dictionary<String, DateTime> Bans = new Dictionary<String, DateTime>();

        private const Int32 DefaultRate = 25000;

        public static void Main(String[] args)
        {
            String line;

            Start(args.Length > 0 ? args[0] : "mp_dome");
            while ((line = Console.ReadLine()) != null && RunLine(line))
            {
            }
        }

        /// <summary>
        /// Loads the Addon and its plugins, then the first map.
        /// </summary>
        public static void Start(String Map)
        {
            SV_SetTextHandler(Receiver);
            Module1.PC_Init();
            SV_SpawnServer(Map);
            Module1.PC_TriggerLoad();
        }

        /// <summary>
        /// One console line, then one server frame and the commands queued until then. Returns
        /// false once the server has quit.
        /// </summary>
        public static Boolean RunLine(String Line)
        {
            String[] words = Line.Trim().Split(new Char[] { ' ' }, 2);

            if (words[0] == "connect")
                Connect(words.Length > 1 ? words[1] : "");
            else if (words[0] == "chat")
                Chat(words.Length > 1 ? words[1] : "");
            else
                Cbuf_AddText(Line);

            Module1.PC_TriggerFrame();

            StringBuilder command = new StringBuilder(1024);
            while (Cbuf_TakeText(command, command.Capacity) != 0)
            {
                if (!Execute(command.ToString()))
                    return false;
            }
            return true;
        }

        private static void Connect(String Arguments)
        {
            String[] args = Arguments.Split(new Char[] { ' ' }, 3);
            Int32 ping;

            if (args.Length < 3 || !Int32.TryParse(args[1], out ping))
            {
                Console.WriteLine("usage: connect <xuid> <ping> <name>");
                return;
            }

            String refusal = CheckBan(args[0]);
            if (refusal != null)
            {
                Console.WriteLine(args[2] + " was refused: " + refusal);
                return;
            }

            Int32 slot = SV_ClientConnect(args[0], ping, DefaultRate, args[2]);
            if (slot < 0)
            {
                Console.WriteLine(args[2] + " was refused: the server is full");
                return;
            }
            Console.WriteLine(args[2] + " connected in slot " + slot);
            Module1.PC_TriggerConnect(Module1.GetCIClientByNum(slot), slot);
        }

        /// <summary>
        /// The server's own ban list first, then the plugins.
        /// </summary>
        private static String CheckBan(String XUID)
        {
            DateTime until;

            if (Bans.TryGetValue(XUID, out until) && until > DateTime.Now)
                return "you are banned from this server";

            IntPtr xuid_ptr = Marshal.StringToHGlobalAnsi(XUID);
            try
            {
                return PluginCode.TriggerBanCheck((SByte*)xuid_ptr.ToPointer());
            }
            finally
            {
                Marshal.FreeHGlobal(xuid_ptr);
            }
        }

        private static void Chat(String Arguments)
        {
            String[] args = Arguments.Split(new Char[] { ' ' }, 2);
            Int32 slot;
            ServerClient player = Int32.TryParse(args[0], out slot) ? Player(slot) : null;

            if (player == null || args.Length < 2)
            {
                Console.WriteLine("usage: chat <slot of a player> <text>");
                return;
            }

            IntPtr text_ptr = Marshal.StringToHGlobalAnsi(args[1]);
            IntPtr name_ptr = Marshal.StringToHGlobalAnsi(player.Name);
            Int32 result = Module1.PC_TriggerSay((SByte*)text_ptr.ToPointer(), (SByte*)name_ptr.ToPointer());
            Marshal.FreeHGlobal(text_ptr);
            Marshal.FreeHGlobal(name_ptr);

            if (result != (Int32)ChatType.ChatNone)
                Console.WriteLine(player.Name + ": " + args[1]);
        }

        /// <summary>
        /// Runs one console command. Returns false for quit.
        /// </summary>
        private static Boolean Execute(String Command)
        {
            String[] words = Command.Trim().Split(new Char[] { ' ' }, 2);
            String name = words[0].ToLowerInvariant();
            String rest = words.Length > 1 ? words[1].Trim() : "";
            ServerClient dropped;

            Console.WriteLine("] " + Command);
            switch (name)
            {
                case "":
                    break;
                case "map":
                    LoadMap(rest);
                    break;
                case "map_restart":
                    Module1.PC_TriggerFastRestart();
                    break;
                case "dropclient":
                    Drop(rest, "dropped");
                    break;
                case "banclient":
                    dropped = Drop(rest, "you are banned from this server");
                    if (dropped != null)
                        Bans[dropped.XUID] = DateTime.MaxValue;
                    break;
                case "tempbanclient":
                    dropped = Drop(rest, "temporarily banned");
                    if (dropped != null)
                        Bans[dropped.XUID] = DateTime.Now.AddSeconds(Double.Parse(GetDvar("sv_kickbantime")));
                    break;
                case "start_map_rotate":
                    StartMapRotation();
                    break;
                case "say":
                    SendClientText(IntPtr.Zero, CPlugin.TextChat, "console: " + rest);
                    break;
                case "quit":
                    SV_Shutdown();
                    return false;
                default:
                    if (GetDvar(name) == null)
                        Console.WriteLine("Unknown command \"" + words[0] + "\"");
                    else if (rest == "")
                        Console.WriteLine("\"" + name + "\" is \"" + GetDvar(name) + "\"");
                    else
                        SV_SetDvar(name, rest);
                    break;
            }
            return true;
        }

        private static void LoadMap(String Map)
        {
            if (Map == "")
            {
                Console.WriteLine("usage: map <name>");
                return;
            }
            SV_SpawnServer(Map);
            Console.WriteLine("Loaded map " + Map + " (" + GetDvar("g_gametype") + ")");
            Module1.PC_TriggerMap();
        }

        /// <summary>
        /// Loads the first "map,dsr,..." entry of admin\&lt;sv_maprotation&gt;.dspl.
        /// </summary>
        private static void StartMapRotation()
        {
            String file = "admin\\" + GetDvar("sv_maprotation") + ".dspl";
            String[] entry = File.Exists(file) ? File.ReadAllLines(file)[0].Split(',') : null;

            if (entry == null || entry.Length < 2)
            {
                Console.WriteLine("No map rotation in " + file);
                return;
            }
            SV_SetDvar("g_gametype", entry[1].Trim());
            LoadMap(entry[0].Trim());
        }

        /// <summary>
        /// "&lt;slot&gt; [reason]", the reason's quotes removed.
        /// </summary>
        private static ServerClient Drop(String Arguments, String DefaultReason)
        {
            String[] args = Arguments.Split(new Char[] { ' ' }, 2);
            Int32 slot;
            ServerClient player = Int32.TryParse(args[0], out slot) ? Player(slot) : null;

            if (player == null)
            {
                Console.WriteLine("No player in slot " + args[0]);
                return null;
            }
            SV_DropClient(slot);
            Console.WriteLine(player.Name + " was dropped: " + (args.Length > 1 ? args[1].Replace("\"", "").Trim() : DefaultReason));
            return player;
        }

        private static ServerClient Player(Int32 ClientNum)
        {
            ConnectionInfo_t* client = Module1.GetCIClientByNum(ClientNum);

            if (client == null || Module1.IsClientValid(client) == 0)
                return null;

            ServerClient player = new ServerClient();
            player.SetInformation(client, ClientNum);
            return player;
        }

        private static String GetDvar(String Name)
        {
            IntPtr value = Dvar_FindVar(Name);
            return value == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(value);
        }

        private static void PrintReceived(String Name, Int32 Kind, String Text)
        {
            Console.WriteLine("-> " + Name + (Kind == CPlugin.TextBold ? " (bold)" : "") + ": " + Text);
        }
    }
}
