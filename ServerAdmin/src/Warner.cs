/*
 * Counts warnings per player XUID and keeps an expiry time for each warned player. warnPlayer
 * expands an abbreviated reason, raises the count and announces it. When the count reaches the
 * kickwarnings setting (default 3), it resets the count to 0 and returns true. A timer checks
 * every minute and resets to 0 any count whose expiry, warningTTL hours (default 12) after the
 * last warning, has passed. The public methods and the timer handler are Synchronized, so they run
 * one at a time against the shared dictionaries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;


namespace ServerAdmin
{
    class Warner : Addon.CPlugin
    {
        /// <summary>
        /// XUID to current warning count; a player with no entry counts as having 0.
        /// </summary>
        private Dictionary<String, int> playerWarnings = new Dictionary<String, int>();
        /// <summary>
        /// Lowercased abbreviation to full reason text, read from the warnings file.
        /// </summary>
        private Dictionary<string, string> warningsAbbr = new Dictionary<string, string>();
        private Dictionary<string, DateTime> warningTime = new Dictionary<string, DateTime>(); //player, time
        System.Timers.Timer warningTimeChecker = new System.Timers.Timer();
        private int kickWarnings;
        private double warningTTL;

        public Warner()
        {
            // The timer fires once a minute, so an expired warning can stay in force for up to a
            // minute past its time.
            warningTimeChecker.Interval = 60000;
            warningTimeChecker.Enabled = true;
            warningTimeChecker.Elapsed += new System.Timers.ElapsedEventHandler(checkWarningReset);
            warningTimeChecker.Start();
            
            // The value is used in hours through AddHours, so 12 means half a day.
            if (!Double.TryParse(GetServerCFG("ServerAdmin", "warningTTL", "12"), out warningTTL))
            {
                warningTTL = 12;
            }
            readFile();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void addClient(Addon.ServerClient client)
        {
            if (!playerWarnings.ContainsKey(client.XUID))
            {
                playerWarnings.Add(client.XUID, 0);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool warnPlayer(Addon.ServerClient target, string reason)
        {
            int warnings = 0;
            reason = reason.Trim();
            // The reason is trimmed first, and the abbreviation keys are lowercased, so " TK "
            // finds the entry "tk".
            reason = reasonParser(reason);
            if (playerWarnings.TryGetValue(target.XUID, out warnings)) //check to see if player is in dictionary
            {
                warnings = warnings + 1;
                // With kickwarnings at 3, a player holding 2 warnings reaches 3, gets the kick
                // message, has their count reset to 0 and expiry removed, and the method returns
                // true.
                if (warnings >= kickWarnings)
                {
                    ServerSay("^2" + target.Name + " ^7has been ^1kicked for " + "^1" + reason + " ^7Warning number:^1 " + warnings, true);
                    playerWarnings.Remove(target.XUID);
                    warningTime.Remove(target.XUID);
                    playerWarnings.Add(target.XUID, 0);
                    return true;
                }
                else if (warnings < kickWarnings)
                {
                    // Dictionary entries are updated by removing and re-adding under the same
                    // XUID.
                    playerWarnings.Remove(target.XUID);
                    playerWarnings.Add(target.XUID, warnings);
                    if (warningTime.ContainsKey(target.XUID))
                    {
                        warningTime.Remove(target.XUID);
                    }
                    // Each warning restarts the expiry from now, so all of a player's warnings
                    // clear warningTTL hours after the latest one.
                    warningTime.Add(target.XUID, DateTime.Now.AddHours(warningTTL));
                    iPrintLnBold("You have been ^3Warned ^7for " + "^1" + reason + " ^7Warning number:^1 " + warnings, target);
                    ServerSay("^2" + target.Name + " ^7has been ^3warned for " + "^1" + reason + " ^7Warning number:^1 " + warnings, true);
                }
            }
            else //if player is not, add him/her to it.
            {
                // First warning for an unknown player. The failed lookup left warnings at 0, so
                // the messages show 1.
                if (!playerWarnings.TryGetValue(target.XUID, out warnings))
                {
                    warnings = warnings + 1;
                    // This branch does not compare against kickWarnings, so a player's first
                    // recorded warning never returns true.
                    playerWarnings.Add(target.XUID, 1);
                    if (warningTime.ContainsKey(target.XUID))
                    {
                        warningTime.Remove(target.XUID);
                    }
                    warningTime.Add(target.XUID, DateTime.Now.AddHours(warningTTL));
                    iPrintLnBold("You have been ^3Warned ^7for " + "^1" + reason + " ^7Warning number:^1 " + warnings, target);
                    ServerSay("^2" + target.Name + " ^7has been ^3warned for " + "^1" + reason + " ^7Warning number:^1 " + warnings, true);
                }
            }
            return false; //he's still here.
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool unWarnPlayer (Addon.ServerClient target, string reason)
        {
            int warnings = 0;
            // The count never drops below 0, and the expiry time is left as it was.
            if (playerWarnings.TryGetValue(target.XUID, out warnings)) //check to see if player is in dictionary
            {
                if (warnings > 0)
                {
                    ServerSay("^2" + target.Name + " ^7has ^3had a warning removed", true);
                    warnings = warnings - 1;
                    playerWarnings.Remove(target.XUID);
                    playerWarnings.Add(target.XUID, warnings);
                    return true; //remove successfull
                }
            }
            return false; //remove unsuccessfull
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public int getWarnings(Addon.ServerClient client)
        {
            int warnings = 0;
            // checks if the client is stored in the dictionary, if not, returns 0
            if (playerWarnings.TryGetValue(client.XUID, out warnings)){
                return warnings; 
            } else return 0;
        }
        private void readFile()
        {
            try
            {
                using (StreamReader sr = new StreamReader("plugins\\serveradmin\\warnings"))
                {
                    char[] splitter = {' '};
                    String line;
                    String entry = ""; //sets entry (the key) to empty
                    while ((line = sr.ReadLine()) != null)
                    {
                        entry = ""; //flush entry
                        // A line like "tk team killing" stores "tk" mapped to "team killing " with
                        // a trailing space. A repeated abbreviation makes Add throw, and the catch
                        // keeps the ones read before it.
                        string[] values = line.Split(splitter);
                        for (int i = 1; i < values.Length; i++)
                        {
                            entry = entry + values[i] + " ";
                        }
                        warningsAbbr.Add(values[0].ToLower(), entry); //add to dictionary.
                    }
                }
            }
            catch (Exception e)
            {
                ServerPrint("Could not read file, Warnings abbreviations disabled");
                ServerPrint("Error: " + e.Message);
            }
            // The kick threshold is read whether or not the file loaded, and anything unparsable
            // falls back to 3.
            if (!Int32.TryParse(GetServerCFG("ServerAdmin", "kickwarnings", "3"), out kickWarnings))
            {
                kickWarnings = 3;
                ServerPrint("Failed to read the number of warnings before a kick, defaulting to 3");
            }
            
        }
        private String reasonParser(String reason)
        {
            String abbr;
            // The lookup is case-insensitive because both the keys and the reason are lowercased;
            // unknown reasons are returned as given.
            if (warningsAbbr.TryGetValue(reason.ToLower(), out abbr))
            {
                return abbr; //its abbreviated, return full version
            } else
                return reason; //not abbreviated, return current value.
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void checkWarningReset(Object source, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a timer thread, one at a time with the methods that read or change the
            // counts. Iterating a copy allows removing from warningTime inside the loop.
            foreach (KeyValuePair<string, DateTime> kvp in new List<KeyValuePair<string, DateTime>>(warningTime))
            {
                // Once the current time reaches the stored expiry, the count is set back to 0 and
                // the expiry entry dropped.
                if (DateTime.Compare(DateTime.Now, kvp.Value) >= 0)
                {
                    playerWarnings.Remove(kvp.Key);
                    playerWarnings.Add(kvp.Key, 0);
                    warningTime.Remove(kvp.Key);
                }
            }
        }

    }
}
