/*
 * Loads the lines of the help file into a dictionary keyed by 0-based line number. It then uses a
 * timer to send one line to the issuing client every 1.2 seconds. Each tick sends the entry at
 * cmdNum and advances the counter, and the tick that passes the last line disposes the timer. If
 * the file cannot be read, the constructor never starts the timer and nothing is sent.
 */
using System;
using System.Collections.Generic;
using System.IO;

    namespace ServerAdmin
{
    class Helper : Addon.CPlugin
    {
        private Addon.ServerClient issuer;
        /// <summary>
        /// Keys are consecutive line indexes starting at 0, so nextCommand can fetch the next line
        /// by its counter alone.
        /// </summary>
        private Dictionary<int, string> helpList = new Dictionary<int,string>();
        private System.Timers.Timer helpDelay = new System.Timers.Timer();
        private int cmdNum = 0;
        public Helper(Addon.ServerClient Client)
        {
            // The issuer is stored and the timer wired only after a successful read, so a failed
            // read leaves the instance idle.
            if (this.readFile() == true)
            {
                this.issuer = Client;
                helpDelay.Interval = 1200; //1.2 second per print
                helpDelay.Enabled = true;
                helpDelay.Elapsed += new System.Timers.ElapsedEventHandler(this.nextCommand);
                helpDelay.Start();
            }
        }
        private Boolean readFile()
        {
            try
            {
                using (StreamReader sr = new StreamReader("plugins\\serveradmin\\help"))
                {
                    int i = 0;
                    String line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        helpList.Add(i, line);
                        i++;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                ServerPrint("Could not read file, help will be empty");
                ServerPrint("Error: " + e.Message);
                return false;
            }
        }
        private void nextCommand(Object source, System.Timers.ElapsedEventArgs e)
        {
            String value ="";
            helpList.TryGetValue(cmdNum, out value);
            TellClient(issuer.ClientNum, value, true);
            cmdNum++;
            // With a three-line file, the ticks send keys 0, 1 and 2, then cmdNum reaches 3 and
            // the timer is disposed and the list emptied.
            if (cmdNum >= helpList.Count)
            {
                helpDelay.Dispose();
                helpList.Clear();
               
            }
        }
    }
}
