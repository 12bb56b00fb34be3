/*
 * Keeps the admins as a map from XUID to name, read from the admins file, plus a list of command
 * words any player may use, read from the usercmds file. canIssueCommand allows a command when
 * permissions are off, when the message's first word is in the user list, or when the sender is an
 * admin. addAdmin adds an entry and rewrites the admins file. usePermissions starts false and
 * becomes true only if the admins file opens and the setting parses as true. A file that cannot be
 * opened therefore leaves every command allowed.
 */
using System;
using System.IO;
using System.Collections.Generic;




namespace ServerAdmin
{
    /*
     This Class handles everything that has to do with permissions.
     */
    public class Permissions : Addon.CPlugin
    {
        /// <summary>
        /// Keys are XUIDs, the identity used for every lookup; values are display names and are
        /// used only when writing the file.
        /// </summary>
        private Dictionary<string, string> Admins = new Dictionary<string, string>();
        private List<String> userCmdList = new List<String>();
        private Boolean usePermissions = false;

        public Permissions()
        {
            readFile();
            readUserCmds();
        }
        public Boolean getPermEnabled()
        {
            return usePermissions;
        }

        /// <summary>
        /// A new admin is saved to disk right away, so the change survives a reload of this class.
        /// </summary>
        public void addAdmin(Addon.ServerClient issuer, Addon.ServerClient client)
        {
            // check to see if player is already an admin
            if (playerIsAdmin(client))
            {
                TellClient(issuer.ClientNum, client.Name + " already is an admin!", true);
                return;
            }
            // add Admin
            Admins.Add(client.XUID, client.Name);
            TellClient(client.ClientNum, "You are now an Admin!", true);
            TellClient(issuer.ClientNum, "Player is now an Admin!", true);
            writeFile();

        }
        private Boolean readFile()
        {
            string line;
            char[] splitter = { ' ' };
            string[] values;
            String entry = "";

            // try to read in admins
            try
            {
                using (StreamReader sr = new StreamReader("plugins\\serveradmin\\admins"))
                {
                    // The setting is read only after the file has opened. When it is false, the
                    // method returns before loading any admins.
                    usePermissions = Boolean.Parse(GetServerCFG("ServerAdmin", "usePermissions", "true"));
                    if(!usePermissions)
                    {
                        return false;
                    }
                    while ((line = sr.ReadLine()) != null)
                    {
                        entry = "";
                        // A line is the XUID followed by the name. For "123 Big Bob" the loop
                        // gives "Big Bob " with a trailing space; for "123 Bob" it gives "Bob".
                        values = line.Split(splitter);
                        for (int i = 1; i < values.Length;i++ )
                        {
                            entry += values[i];
                            if (values.Length > 2)
                            {
                                entry += " ";
                            }
                        }
                        // A repeated XUID makes Add throw. The catch then keeps the admins read so
                        // far, and usePermissions stays at the value already parsed.
                        Admins.Add(values[0], entry);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                ServerPrint("Could not read file, Disabling permissions!");
                ServerPrint("Error: " + e.Message);
            }
            return false;
        }
        private void writeFile()
        {
            try
            {
                using (StreamWriter sw = new StreamWriter("plugins\\serveradmin\\admins"))
                {
                    string entry;
                    foreach (KeyValuePair<string, String> item in Admins)
                    {
                        // Written in the same "XUID name" form that readFile splits on spaces.
                        entry = item.Key + " " + item.Value;
                        sw.WriteLine(entry);
                    }
                }
            }
            catch (Exception e)
            {
                ServerPrint("Error while writing:" + e.Message);
            }
        }
        // check to see if a player is an Admin
        public Boolean playerIsAdmin(Addon.ServerClient client)
        {
            // Both conditions are required, so when permissions are disabled no one counts as an
            // admin.
            if (Admins.ContainsKey(client.XUID) == true && usePermissions == true)
                return true;
            else
                return false;
        }
        // check to see if the issued command is an Admin command
        public Boolean canIssueCommand(Addon.ServerClient client, String message)
        {
            if(!usePermissions){
                return true;
            }
            String[] commandLine = message.Split(' ');
            foreach (String item in userCmdList)
            {
                // Only the first word is lowercased, and Equals is case-sensitive, so a usercmds
                // entry matches only if it is stored in lowercase.
                if (item.Equals(commandLine[0].ToLower()))
                {
                    return true;
                }
            }
            if (playerIsAdmin(client))
            {
                return true;
            }
            return false;
        }
        private void readUserCmds()
        {
            try
            {
                using (StreamReader sr = new StreamReader("plugins\\serveradmin\\usercmds"))
                {
                    String line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Lines are stored untrimmed, so trailing spaces in the file prevent a
                        // match.
                        userCmdList.Add(line);
                    }
                }
            }
            catch (Exception e)
            {
                ServerPrint("Could not read file, all commands will be admincommands");
                ServerPrint("Error: " + e.Message);
            }
        }
    }
}
