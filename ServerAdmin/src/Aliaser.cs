/*
 * Maps short command names to long ones, read once from the plugins\serveradmin\aliases file when
 * the object is built. Each valid line holds two space-separated words, and both are stored in
 * lower case. getAlias then swaps a short form for its long form and passes unknown words back
 * unchanged.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace ServerAdmin
{
    class Aliaser : Addon.CPlugin
    {
        /*
         * This function reads a file and adds it to a dictionary with short forms and long forms.
         */
        private Dictionary<string, string> aliasList = new Dictionary<string, string>();
        public Aliaser()
        {
            readFile();
        }
        /// <summary>
        /// A line with other than exactly two words is reported and skipped. A repeated short form
        /// makes Add throw, and the catch then ends reading, so later lines are lost.
        /// </summary>
        private bool readFile()
        {
            try
            {
                using (StreamReader sr = new StreamReader("plugins\\serveradmin\\aliases"))
                {
                    String line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        string[] args = line.Split(' ');
                        if (args.Length == 2)
                        {
                            aliasList.Add(args[0].ToLower(), args[1].ToLower());
                        }
                        else
                        {
                            this.ServerPrint("You have an error in the aliases file, ignoring line:" + line);
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                this.ServerPrint("Could not read file, rules will be empty");
                this.ServerPrint("Error: " + e.Message);
                return false;
            }
        }

        /*
         * Returns long form for the short form passed in, or the same if not stored.
         */
        public string getAlias(string alias)
        {
            string value;
            bool success;
            // Example: with a line "!k !kick", getAlias("!k") returns "!kick" and
            // getAlias("!ping") returns "!ping".
            success = aliasList.TryGetValue(alias, out value);
            if (success)
            {
                return value;
            }
            return alias;
        }

    }
}
