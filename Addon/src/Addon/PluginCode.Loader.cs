using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Runtime;

namespace Addon
{
    partial class PluginCode
    {
        /// <summary>
        /// Loads each file in Folder that matches Pattern, in name order, and adds one instance of
        /// every public, non-abstract class in it that derives from CPlugin. A file that fails to
        /// load is reported on the console and skipped.
        /// </summary>
        internal static void LoadAssemblies(String Folder, String Pattern)
        {
            String[] files = Directory.GetFiles(Folder, Pattern);
            Array.Sort(files, StringComparer.Ordinal);

            foreach (String filename in files)
            {
                try
                {
                    Assembly assembly = Assembly.LoadFile(Path.GetFullPath(filename));
                    foreach (Type type in assembly.GetExportedTypes())
                    {
                        if (type.IsClass && !type.IsAbstract && type.IsSubclassOf(typeof(CPlugin)))
                            LoadPlugin((CPlugin)Activator.CreateInstance(type));
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("Could not load plugin " + filename + ": " + e.Message);
                }
            }
        }

        /// <summary>
        /// The speaker is the connected player with that name, or null. Each plugin sees the line
        /// in order, a throwing one is skipped, and the first result other than ChatContinue ends
        /// the call; the server hides the line when the result is ChatNone.
        /// </summary>
        public static unsafe Int32 TriggerSay(SByte* Message, SByte* Name)
        {
            String str_message = new String(Message);
            ServerClient Player = FindPlayer(new String(Name));

            foreach (CPlugin script in _plugins)
            {
                try
                {
                    ChatType Result = script.OnSay(str_message, Player);
                    if (Result != ChatType.ChatContinue)
                        return (Int32)Result;
                }
                catch (Exception)
                {
                    // Problem occured with a give function, continue
                }
            }

            return (Int32)ChatType.ChatContinue;
        }

        private static unsafe ServerClient FindPlayer(String Name)
        {
            if (Wrappers.GetServer() == 0)
                return null;

            for (Int32 i = 0; i < Wrappers.GetMaxClients(); i++)
            {
                ConnectionInfo_t* CIClient = Wrappers.GetCIClientByNum(i);
                if (CIClient == null || !Wrappers.IsClientValid(CIClient) || new String((SByte*)CIClient) != Name)
                    continue;

                ServerClient Player = new ServerClient();
                Player.SetInformation(CIClient, i);
                return Player;
            }
            return null;
        }
    };
}
