/*
 * Keeps a lowercased list of banned words, read from the badwords file, along with an on/off flag
 * from the useLangFilter setting. issueWarning reports whether any space-separated word of a chat
 * message equals a listed word, ignoring case and surrounding whitespace. addWord appends a word
 * and rewrites the whole file from the in-memory list. Any failure while reading the file turns
 * the filter off.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ServerAdmin
{
    class Langfilter : Addon.CPlugin
    {
        List<String> wordList = new List<String>();
        private Boolean useLangFilter = false;

        public Langfilter()
        {
            readFile();
        }

        public void addWord(String word)
        {
            wordList.Add(word.ToLower().Trim());
            writeFile();
        }
        /// <summary>
        /// The StreamWriter overwrites the file, so the file ends up holding exactly the current
        /// list, one word per line.
        /// </summary>
        private void writeFile()
        {
            try
            {
                using (StreamWriter sw = new StreamWriter("plugins\\serveradmin\\badwords"))
                {
                    foreach (String item in wordList)
                    {
                        sw.WriteLine(item.Trim().ToLower());
                    }
                }
            }
            catch (Exception e)
            {
                ServerPrint("Error while writing:" + e.Message);
            }
        }
        private void readFile()
        {
            // A value that fails TryParse also makes the Boolean.Parse inside the try throw, so
            // the catch below disables the filter a second time.
            if (!Boolean.TryParse(GetServerCFG("ServerAdmin", "useLangFilter", "false"), out useLangFilter))
            {
                useLangFilter = false;
                ServerPrint("Failed to read language filter settings, language filter disabled");
            }
            try
            {
                using (StreamReader sr = new StreamReader("plugins\\serveradmin\\badwords"))
                {
                    // The list is replaced rather than appended to, so words from an earlier load
                    // are not kept.
                    wordList = new List<String>();
                    String line;
                    useLangFilter = Boolean.Parse(GetServerCFG("ServerAdmin", "useLangFilter", "false"));
                    while ((line = sr.ReadLine()) != null)
                    {
                        wordList.Add(line.ToLower());
                    }
                }
            }
            catch (Exception e)
            {
                useLangFilter = false;
                ServerPrint("Could not read file, Language filter disabled");
                ServerPrint("Error: " + e.Message);
            }
        }
        public Boolean issueWarning(String message)
        {
            if(!useLangFilter)
            {
                return false;
            }
            char[] splitter = { ' ' };
            // Splitting only on spaces means punctuation stays attached to words. For example,
            // "bad!" does not match a listed "bad".
            String[] values = message.Split(splitter);

            for (int i = 0; i < values.Length; i++)
            {
                foreach (String item in wordList)
                {
                    if (values[i] == null)
                    {
                        return false;
                    }
                    // Both sides are trimmed and lowercased, so "Hello BAD" matches a listed "bad"
                    // and the method returns on the first hit.
                    if (values[i].Trim().ToLower().Equals(item.Trim().ToLower()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
