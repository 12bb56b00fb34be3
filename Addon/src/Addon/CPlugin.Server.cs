using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Runtime;

namespace Addon
{
    public abstract partial class CPlugin
    {
        /// <summary>
        /// The INI file in the server's folder behind GetServerCFG and SetServerCFG.
        /// </summary>
        internal const String ServerCFG = "sv_config.ini";

        /// <summary>
        /// Stands before a line sent with ShowName.
        /// </summary>
        internal const String ServerName = "Server";

        /// <summary>
        /// The kinds of text SendClientText hands a player: a chat line, or bold text in the middle
        /// of the screen.
        /// </summary>
        internal const Int32 TextChat = 0;
        internal const Int32 TextBold = 1;

        public void ServerPrint(String Message)
        {
            Console.WriteLine(Message);
        }

        public unsafe void ServerSay(String Message, Boolean ShowName)
        {
            SendText(null, TextChat, Message, ShowName);
        }

        public unsafe void TellClient(Int32 ClientNum, String Message, Boolean ShowName)
        {
            ConnectionInfo_t* Client = Wrappers.GetCIClientByNum(ClientNum);
            // A slot the server does not have reaches nobody; a null client would mean everyone.
            if (Client != null)
                SendText(Client, TextChat, Message, ShowName);
        }

        /// <summary>
        /// Bold text for Client, or for every player when Client is null.
        /// </summary>
        public unsafe void iPrintLnBold(String Message, ServerClient Client)
        {
            ConnectionInfo_t* CIClient = null;

            if (Client != null)
            {
                CIClient = Wrappers.GetCIClientByNum(Client.ClientNum);
                if (CIClient == null)
                    return;
            }
            SendText(CIClient, TextBold, Message, false);
        }

        /// <summary>
        /// Queued as if typed at the server's console; the server runs it after the current frame.
        /// </summary>
        public unsafe void ServerCommand(String Command)
        {
            IntPtr command_ptr = Marshal.StringToHGlobalAnsi(Command);

            Wrappers.Cbuf_AddText((SByte*)command_ptr.ToPointer());
            Marshal.FreeHGlobal(command_ptr);
        }

        /// <summary>
        /// The value of Key in [Section] of ServerCFG, or Default when the file, the section or the
        /// key is missing. Section and key names match without regard to case.
        /// </summary>
        public String GetServerCFG(String Section, String Key, String Default)
        {
            List<String> lines = ReadServerCFG();
            Int32 end;
            Int32 index = FindCFGKey(lines, Section, Key, out end);

            if (index < 0)
                return Default;

            return lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Replaces the key's line, or adds it at the end of its section, or adds the section at the
        /// end of the file; the file is created when missing.
        /// </summary>
        public void SetServerCFG(String Section, String Key, String Value)
        {
            List<String> lines = ReadServerCFG();
            Int32 end;
            Int32 index = FindCFGKey(lines, Section, Key, out end);
            String entry = Key + "=" + Value;

            if (index >= 0)
            {
                lines[index] = entry;
            }
            else if (end >= 0)
            {
                lines.Insert(end, entry);
            }
            else
            {
                lines.Add("[" + Section + "]");
                lines.Add(entry);
            }
            File.WriteAllLines(ServerCFG, lines.ToArray());
        }

        private static List<String> ReadServerCFG()
        {
            if (!File.Exists(ServerCFG))
                return new List<String>();

            return new List<String>(File.ReadAllLines(ServerCFG));
        }

        /// <summary>
        /// Returns the line of Key in [Section], or -1. End is the line after the section's last
        /// non-empty line, or -1 when there is no such section.
        /// </summary>
        private static Int32 FindCFGKey(List<String> Lines, String Section, String Key, out Int32 End)
        {
            Boolean in_section = false;
            End = -1;

            for (Int32 i = 0; i < Lines.Count; i++)
            {
                String line = Lines[i].Trim();

                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    in_section = String.Equals(line.Substring(1, line.Length - 2).Trim(), Section, StringComparison.OrdinalIgnoreCase);
                    if (in_section)
                        End = i + 1;
                    continue;
                }
                if (!in_section || line.Length == 0)
                    continue;

                End = i + 1;
                Int32 equals = line.IndexOf('=');
                if (equals > 0 && String.Equals(line.Substring(0, equals).Trim(), Key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        private unsafe void SendText(ConnectionInfo_t* Client, Int32 Type, String Message, Boolean ShowName)
        {
            IntPtr text_ptr = Marshal.StringToHGlobalAnsi(ShowName ? ServerName + ": " + Message : Message);

            Wrappers.SendClientText(Client, Type, (SByte*)text_ptr.ToPointer());
            Marshal.FreeHGlobal(text_ptr);
        }
    };
}
