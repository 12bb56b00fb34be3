/*
 * Reads the rules file into a dictionary keyed by 0-based line number. A timer then sends one rule
 * per second until every rule has gone out, then disposes itself. The pmrules setting decides
 * whether each rule is sent privately to the issuing client or said to the whole server. If the
 * file cannot be read, the timer is never started.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ServerAdmin
{
    class Ruler : Addon.CPlugin
    {
        Dictionary<int, String> ruleList = new Dictionary<int, String>();
        System.Timers.Timer ruleDelay = new System.Timers.Timer();
        /// <summary>
        /// When true, rules go only to the issuer; when false, they are said to everyone.
        /// </summary>
        private Boolean pmRules;
        private int ruleNum = 0;
        private Addon.ServerClient issuer;
            
        public Ruler(Addon.ServerClient Client)
        {

            if (this.readFile() == true)
            {
                this.issuer = Client;
                ruleDelay.Interval = 1000; //1 second per print
                ruleDelay.Enabled = true;
                ruleDelay.Elapsed += new System.Timers.ElapsedEventHandler(this.nextRule);
                ruleDelay.Start();
            }
        }
        private Boolean readFile()
        {
            
            // A missing setting falls back to "false", which broadcasts. A value that cannot be
            // parsed is treated as true, which sends privately.
            if (!Boolean.TryParse(GetServerCFG("ServerAdmin", "pmrules", "false"), out pmRules))
                {
                    pmRules = true;
                    ServerPrint("Could not read pmrules setting, defaulting to true");
                }
            try
            {
                using (StreamReader sr = new StreamReader("plugins\\serveradmin\\rules"))
                {
                    int i = 0;
                    String line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Consecutive keys from 0 let nextRule walk the rules with a single
                        // counter.
                        ruleList.Add(i, line);
                        i++;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                ServerPrint("Could not read file, rules will be empty");
                ServerPrint("Error: " + e.Message);
                return false;
            }
        }
        private void nextRule(Object source, System.Timers.ElapsedEventArgs e)
        {
            String value = "";
            if (pmRules)
            {
                ruleList.TryGetValue(ruleNum, out value);
                TellClient(issuer.ClientNum, value, true);
            }
            else
            {
                ruleList.TryGetValue(ruleNum, out value);
                ServerSay(value, true);
            }
            ruleNum++;
            // With four rules, the ticks send keys 0 to 3, then ruleNum reaches 4 and the timer is
            // disposed.
            if (ruleNum >= ruleList.Count)
            {
                ruleDelay.Dispose();
                ruleList.Clear();
            }
        }
    }
}
