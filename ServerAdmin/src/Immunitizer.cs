/*
 * Keeps the set of immune players, read once from the plugins\serveradmin\immuneplayers file when
 * the object is built. Each line's first word is a XUID, and the remaining words form a name.
 * isPlayerImmune answers by XUID alone.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace ServerAdmin
{
    class Immunitizer : Addon.CPlugin
    {
        /// <summary>
        /// Maps XUID to the name text from the file; only the keys are read elsewhere.
        /// </summary>
        private Dictionary<string, string> Immunes = new Dictionary<string, string>();
        public Immunitizer()
        {
            readFile();
        }

        private bool readFile()
        {
            try
            {
                using (StreamReader sr = new StreamReader("plugins\\serveradmin\\immuneplayers"))
                {
                    String line;
                    char[] dividechar = new char[] { ' ' };
                    string[] args;
                    string immuneName;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Example: "123 John Doe" stores key "123" with "John Doe " (a trailing
                        // space follows each name word when there are three or more words), while
                        // "123 John" stores "John".
                        args = line.Split(dividechar);
                        immuneName = "";
                        for(int i = 1; i < args.Length; i++)
                        {
                            immuneName += args[i];
                            if (args.Length > 2)
                                immuneName += " ";
                        }
                        // A repeated XUID makes Add throw, and the catch then ends reading, so
                        // later lines are lost. A blank line adds an empty key.
                        Immunes.Add(args[0], immuneName);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                this.ServerPrint("Could not read file, No one will be immune");
                this.ServerPrint("Error: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Only the XUID key is checked; the name stored with it is not used.
        /// </summary>
        public bool isPlayerImmune(Addon.ServerClient client)
        {
            if (Immunes.ContainsKey(client.XUID))
                return true;
            else
                return false;
        }
    }
}
