/*
 * Handles player chat for the admin plugin. Each message goes through execCommand: plain chat goes
 * to the language filter, and a message starting with "!" is checked against Permissions, lowered,
 * resolved through the aliases and then matched against the command names. Commands that act on
 * another player run only after the immunity check. The helpers built in the constructor
 * (permissions, warnings, language filter, aliases, immunity list) are shared by every command and
 * are replaced together by "!rel". Most commands end by returning false, while plain chat, "!rel"
 * and unrecognised commands return true.
 */
using System;
using System.Collections.Generic;
using Addon;

namespace ServerAdmin
{
    class CommandClass : CPlugin
    {
        /// <summary>
        /// Built in the constructor and rebuilt by "!rel"; all command handlers share these
        /// instances.
        /// </summary>
        Warner warner;
        Langfilter teacher;
        Permissions bouncer;
        bool usePermissions;
        Aliaser cloaker;
        Immunitizer untouchables;

        //constructor
        public CommandClass()
        {
            bouncer = new Permissions();
            usePermissions = bouncer.getPermEnabled();
            warner = new Warner();
            teacher = new Langfilter();
            cloaker = new Aliaser();
            untouchables = new Immunitizer();
        }

        /// <summary>
        /// Returns true if the console command should run, false otherwise.
        /// </summary>
        public bool execCommand(string Message, ServerClient issuer)
        {
            char[] divideCharacter = new char[] { ' ' };
            string[] args = Message.Split(divideCharacter);

            if (args[0] == null)
            {
                return true;
            }

            // The permission check sees the raw message, before it is lowered or resolved through
            // an alias.
            if (Message.StartsWith("!") && !bouncer.canIssueCommand(issuer, Message))
            {
                TellClient(issuer.ClientNum, "^2You don't have permission to use that", true);
                return false;
            }

            // Only messages without the "!" prefix are scanned for bad language, so commands are
            // never filtered.
            if (!Message.StartsWith("!"))
            {
                this.testLang(Message, issuer);
            }
            else
            {

                /*CONSOLE COMMANDS*/
                args[0] = args[0].ToLower();
                // Lowering first makes aliases case-insensitive, because the aliases file is also
                // stored in lower case. Example: "!K" becomes "!k", which an alias line "!k !kick"
                // turns into "!kick".
                args[0] = cloaker.getAlias(args[0]);

                if (args[0].Equals("!ping")) //Ping command
                {
                    if (args.Length > 1)
                    {
                        // The name may be any part of a player's name, ignoring case; findClient
                        // returns null both when no player matches and when several do.
                        ServerClient target = this.findClient(args[1]);
                        if (target != null)
                            this.TellClient(issuer.ClientNum, "^2" + target.Name + "'s ^7ping:^2" + target.Ping, true);
                        else
                            this.TellClient(issuer.ClientNum, "No player was found, multiple were found", true);
                    }
                    else
                    {
                        this.TellClient(issuer.ClientNum, "^2Your ping:"+issuer.Ping, true);
                    }
                    return false;
                }
                else if (args[0].Equals("!addadmin"))
                {
                    if (args.Length <= 1)
                    {
                        this.TellClient(issuer.ClientNum, "Please enter a playername", true);
                        return false;
                    }
                    // target is null when no player or several players match, and it is passed to
                    // addAdmin as it is.
                    ServerClient target = findClient(args[1]);
                    bouncer.addAdmin(issuer, target);
                    return false;
                }
                else if (args[0].Equals("!rel")) //Rel reloads the config
                {
                    // Each constructor reloads its own settings; Aliaser and Immunitizer read
                    // their files again, so edits to those files take effect here.
                    bouncer = new Permissions();
                    usePermissions = bouncer.getPermEnabled();
                    warner = new Warner();
                    teacher = new Langfilter();
                    cloaker = new Aliaser();
                    untouchables = new Immunitizer();

                    this.TellClient(issuer.ClientNum, "Config reloaded", true);
                    return true;
                }
                else if (args[0].Equals("!maxping"))
                {
                    this.maxPing();
                    return false;
                }
                else if (args[0].Equals("!minping")) //Reports player with lowest ping
                {
                    this.minPing();
                    return false;
                }
                else if (args[0].Equals("!fastrestart"))
                {
                    ServerCommand("map_restart");
                    return false;
                }
                else if (args[0].Equals("!yell")) //Yell a message
                {
                    this.yellCommand(Message, issuer);
                    return false;
                }
                else if (args[0].Equals("!pi")) //Player info
                {
                    this.playerInfo(Message, issuer);
                    return false;
                }
                else if (args[0].Equals("!ver")) //print version info
                {
                    this.TellClient(issuer.ClientNum, "Galvobex's ingame Rcon, v0.5.5 BETA", true);
                    return false;
                }
                else if (args[0].Equals("!xuid"))
                {
                    this.TellClient(issuer.ClientNum, "^2XUID: ^1" + issuer.XUID, true);
                    return false;
                }
                else if (args[0].Equals("!addword"))
                {
                    this.addToLangFilter(Message, issuer);
                    return false;
                }
                else if (args[0].Equals("!pm"))
                {
                    this.personalMessage(issuer, Message);
                    return false;
                }
                else if (args[0].Equals("!rules"))
                {
                    new Ruler(issuer);
                    return false;
                }
                else if (args[0].Equals("!help"))
                {
                    new Helper(issuer);
                    return false;
                }
                else if (args[0].Equals("!rcon"))
                {
                    string command = "";
                    // The words after "!rcon" are joined with single spaces, and the trailing
                    // space is trimmed before the command is sent.
                    for (int i = 1; i < args.Length; i++)
                    {
                        if (args[i] == null)
                            return false;
                        command = command + args[i] + " ";
                    }
                    this.ServerCommand(command.Trim());
                    return false;
                }

                
                //for some commands an immuned target is an error, no need to do full command to realize this
                ServerClient immune = args.Length > 1 && args[1] != null ? findTarget(args) : null;
                // The check runs for every command that reaches this point with an argument,
                // including "!resetconf" and unknown commands, before they are matched below.
                if (immunityCheck(immune))
                {
                    // immunityCheck is true only for a player that findTarget found, so immune is
                    // not null here.
                    TellClient(issuer.ClientNum, immune.Name + " is immune to that command.", true);
                    return false;
                }
                
                if (args[0].Equals("!kick")) //Kicks user by name
                {
                    this.kickCommand(Message, issuer);
                    return false;
                }
                else if (args[0].Equals("!ban")) //banid user by name
                {
                    this.banCommand(Message, issuer);
                    return false;
                }
                else if (args[0].Equals("!kickc")) //Kicks user by client number
                {
                    this.kickCommandClientNum(Message, issuer);
                    return false;
                }
                else if (args[0].Equals("!banc")) //banid user by clientnum
                {
                    this.banCommandClientNum(Message, issuer);
                    return false;
                }
                else if (args[0].Equals("!warn")) //Warn a user, kicks if it exceeds x warnings
                {
                    this.warnPlayerCommand(Message, issuer);
                    return false;
                }
                else if (args[0].Equals("!tmpban")) //Tempban
                {
                    this.tempBanCommand(Message, issuer);
                    return false;
                }
                else if (args[0].Equals("!unwarn")) //Unwarn
                {
                    this.unWarnPlayerCommand(Message, issuer);
                    return false;
                }
                else if (args[0].Equals("!resetconf"))
                {
                    // Writes fixed default values for five ServerAdmin keys through SetServerCFG.
                    this.SetServerCFG("ServerAdmin", "kickwarnings", "3");
                    this.SetServerCFG("ServerAdmin", "usePermissions", "false");
                    this.SetServerCFG("ServerAdmin", "useLangFilter", "false");
                    this.SetServerCFG("ServerAdmin", "warningTTL", "12");
                    this.SetServerCFG("ServerAdmin", "pmrules", "true");
                    this.TellClient(issuer.ClientNum, "Config reset", true);
                    return false;
                }
            }
            // Reached by plain chat and by "!" commands that match no name above.
            return true;
        }
        //console command for banning a player by username

        private void banCommand(string command, ServerClient issuer)
        {
            char[] divideCharacter = new char[] { ' ' };
            string[] args = command.Split(divideCharacter);

            if (args.Length <= 1)
            {
                this.TellClient(issuer.ClientNum, "Please enter a playername", true);
                return;
            }

            // Only the first word after "!ban" is used as the name, so a name containing a space
            // can be given only by a part without spaces.
            ServerClient target = this.findClient(args[1]);

            if (target != null)
            {
                this.ServerCommand("banClient " + target.ClientNum);
                TellClient(issuer.ClientNum, "Player banned", false);
            }
            else
            {
                if (target == null)
                {
                    this.TellClient(issuer.ClientNum, "Could not find username, or multiple were found.", false);
                    return;
                }
            }
        }

        //console command for finding a user by his username.
        public ServerClient findClient(string clientName)
        {
            // Matching is a substring search that ignores case, so "ab" matches both "Abe" and
            // "Gabby". Two or more matches return null, the same as no match, so a name must be
            // given that fits exactly one player.
            List<ServerClient> players = GetClients();
            int found = 0;
            ServerClient player = null;

            foreach (ServerClient client in players)
            {
                if (client.Name.IndexOf(clientName, StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    player = client;
                    found++;
                }
            }
            if (found > 1)
            {
                return null;
            }
            else if (found == 1)
            {
                return player;
            }
            return null;
        }

        //strips characters that would end the quoted text or start another server command
        private string cleanArg(string text)
        {
            // Example: a"b;c becomes abc.
            return text.Replace("\"", "").Replace(";", "");
        }

        //command for kicking a ceratin user by his username
        private void kickCommand(string command, ServerClient issuer)
        {
            char[] divideCharacter = new char[] { ' ' };
            int number = 0;
            string[] args = command.Split(divideCharacter);

            // A leading number needs a name after it.
            if (args.Length <= 1 || (args.Length == 2 && int.TryParse(args[1], out number)))
            {
                this.TellClient(issuer.ClientNum, "Please enter a playername", true);
                return;
            }
            ServerClient target;
            // When a number comes first, the name is the next word. Example: "!kick 5 bob" looks
            // up "bob".
            if (int.TryParse(args[1], out number))
            {
                target = this.findClient(args[2]);
            }
            else
            {
                target = this.findClient(args[1]);
            }

            if (target != null)
            {
                string msg = "";
                // The reason is built from the third word on, and each word is prefixed with a
                // space. Example: "!kick bob rude talk" gives " rude talk". When a number leads,
                // that third word is the name itself, so the name also appears in the reason.
                if (args.Length > 2)
                {
                    for (int i = 2; i < args.Length; i++)
                    {
                        msg = (msg + " " + args[i]);
                    }
                    // cleanArg keeps the reason from closing the quotes or chaining a second
                    // server command.
                    this.ServerCommand("dropclient " + target.ClientNum + " " + "\"" + cleanArg(msg) + "\"");
                }
                else
                {
                    this.ServerCommand("dropclient " + target.ClientNum + " \"See You...\"");
                }
                // msg is empty when no reason was given, and "See You..." is only sent to the
                // kicked player.
                this.ServerSay("^1" + target.Name + " ^7has been kicked. ^3Reason:" + msg, true);
            }
            else
            {
                if (target == null)
                {
                    this.TellClient(issuer.ClientNum, "Could not find username, or multiple were found.", false);
                    return;
                }
            }
        }

        //command for kicking a ceratin user by his clientnr
        private void kickCommandClientNum(string command, ServerClient issuer)
        {
            char[] divideCharacter = new char[] { ' ' };
            // The slot number is passed on as text after cleanArg and is not parsed, so the server
            // receives whatever word follows "!kickc".
            string[] args = command.Split(divideCharacter);

            if (args.Length <= 1)
            {
                this.TellClient(issuer.ClientNum, "Please enter a player number", true);
                return;
            }

            // The reason is built as in kickCommand, with a space in front of each word after the
            // slot.
            if (args.Length > 2)
            {
                string msg = "";
                for (int i = 2; i < args.Length; i++)
                {
                    msg = (msg + " " + args[i]);
                }
                this.ServerCommand("dropclient " + cleanArg(args[1]) + " " + "\"" + cleanArg(msg) + "\"");
            }
            else
            {
                this.ServerCommand("dropclient " + cleanArg(args[1]) + " \"See You...\"");
            }
        }

        //bans command for users by clientnr
        private void banCommandClientNum(string command, ServerClient issuer)
        {
            char[] divideCharacter = new char[] { ' ' };
            string[] args = command.Split(divideCharacter);

            if (args.Length <= 1)
            {
                this.TellClient(issuer.ClientNum, "Please enter a player number", true);
                return;
            }

            // Sends only the slot text; any further words are ignored.
            this.ServerCommand("banclient " + cleanArg(args[1]));

            TellClient(issuer.ClientNum, "Player kicked", false);
        }

        //yell command
        private void yellCommand(string command, ServerClient issuer)
        {
            char[] divideCharacter = new char[] { ' ' };
            string[] args = command.Split(divideCharacter);
            string msg = "";
            if (args.Length <= 1)
            {
                this.TellClient(issuer.ClientNum, "Please enter a playername or all", true);
                return;
            }
            // The lookup runs even for "all"; in that case its result is not used.
            ServerClient target = this.findClient(args[1]);
            for (int i = 2; i < args.Length; i++)
            {
                msg = (msg + " " + args[i]);
            }
            // The match is exact and case-sensitive, so "All" is treated as a player name. A null
            // target stands for every player.
            if (args[1].Equals("all"))
            {
                this.iPrintLnBold(msg, null);
                return;
            }

            if (target != null)
            {
                this.iPrintLnBold(msg, target);
            }
            else
            {
                if (target == null)
                {
                    this.TellClient(issuer.ClientNum, "Could not find username, or multiple were found.", false);
                    return;
                }
            }
        }

        //playerinfo command
        private void playerInfo(string Message, ServerClient issuer)
        {
            List<ServerClient> players = GetClients();
            char[] divideCharacter = new char[] { ' ' };
            string[] args = Message.Split(divideCharacter);
            string name = "";

            if (args.Length <= 1)
            {
                this.TellClient(issuer.ClientNum, "Please enter a playername", true);
                return;
            }

            // The remaining words are joined with single spaces so that a name containing spaces
            // can be searched. Example: "!pi big bob" searches "big bob".
            for (int i = 1; i < args.Length; i++)
            {
                if (i > 1)
                {
                    name += " ";
                }
                name += args[i];
            }

            // Every match is reported, not just a single one. An empty search word, as in "!pi "
            // with a trailing space, matches every player, because IndexOf of an empty string is
            // 0.
            foreach (ServerClient player in players)
            {
                if (player.Name.IndexOf(name, StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    if (player.Name != "")
                    {
                        this.TellClient(issuer.ClientNum, "^1Name: " + player.Name
                            + " ^2Clientnum: " + player.ClientNum
                            + " ^3XUID:" + player.XUID
                            + " ^1Warnings: " + warner.getWarnings(player), true);
                    }
                }
            }
        }

        //command to warn players.
        private void warnPlayerCommand(string Message, ServerClient issuer)
        {
            char[] divideCharacter = new char[] { ' ' };
            string[] args = Message.Split(divideCharacter);

            if (args.Length <= 1)
            {
                this.TellClient(issuer.ClientNum, "Please enter a playername", true);
                return;
            }

            ServerClient player = this.findClient(args[1]);

            string reason = "";
            bool success = false;
            if (player != null)
            {
                // Every word after the name is added with a trailing space, e.g. "spam" becomes
                // "spam ".
                for (int i = 2; i < args.Length; i++)
                {
                    reason += (args[i]) + " ";
                }
                // A true result from warnPlayer is what triggers dropping the player here.
                success = warner.warnPlayer(player, reason);
                if (success)
                    this.ServerCommand("dropclient " + player.ClientNum + " " + cleanArg(reason));
            }
            else
            {
                this.TellClient(issuer.ClientNum, "Could not find player, or multiple were found", true);
                return;
            }
        }

        //remove 1 warning
        private void unWarnPlayerCommand(string Message, ServerClient issuer)
        {
            char[] divideCharacter = new char[] { ' ' };
            string[] args = Message.Split(divideCharacter);

            if (args.Length <= 1)
            {
                this.TellClient(issuer.ClientNum, "Please enter a playername", true);
                return;
            }

            ServerClient player = this.findClient(args[1]);

            string reason = "";
            bool success = false;
            if (player != null)
            {
                for (int i = 2; i < args.Length; i++)
                {
                    reason += args[i] + " ";
                }
                // A false result is reported as the player having no warnings.
                success = warner.unWarnPlayer(player, reason);
                if (!success)
                    this.TellClient(issuer.ClientNum, "The player does not have any warnings", true);
            }
            else
            {
                this.TellClient(issuer.ClientNum, "Could not find player, or multiple were found", true);
                return;
            }
        }

        //clear a players warnings, ex: player has disconnected or has said sorry
        public void clearWarning(ServerClient client)
        {
            // Warnings are cleared by calling addClient on the shared Warner.
            warner.addClient(client);
        }

        //language filter
        private void testLang(string message, ServerClient target)
        {
            bool success;
            // The whole chat line is passed to the filter; a true result counts as one warning for
            // the speaker.
            if (teacher.issueWarning(message))
            {
                success = false;
                if (target != null)
                {
                    string reason = "Bad language";
                    success = warner.warnPlayer(target, reason);
                    // The same rule as "!warn" applies: when warnPlayer returns true, the player
                    // is dropped with the fixed reason.
                    if (success)
                        this.ServerCommand("dropclient " + target.ClientNum + " " + reason);
                }
            }
        }

        //console command to add words to the langfilter
        private void addToLangFilter(string message, ServerClient issuer)
        {
            char[] divideCharacter = new char[] { ' ' };
            string[] args = message.Split(divideCharacter);

            if (args.Length <= 1)
            {
                this.TellClient(issuer.ClientNum, "Please enter a word or words", true);
                return;
            }

            // Each word is added on its own, so "!addword a b" adds two words. Doubled spaces
            // produce empty words, and these are passed to addWord too.
            for (int i = 1; i < args.Length; i++)
            {
                teacher.addWord(args[i]);
            }
            this.TellClient(issuer.ClientNum, "Word(s) Added!", true);
        }

        //console command for a tempban.
        private void tempBanCommand(string command, ServerClient issuer)
        {
            char[] divideCharacter = new char[] { ' ' };
            int number = 0;
            string[] args = command.Split(divideCharacter);

            // A leading number needs a name after it.
            if (args.Length <= 1 || (args.Length == 2 && int.TryParse(args[1], out number)))
            {
                this.TellClient(issuer.ClientNum, "Please enter a playername", true);
                return;
            }
            ServerClient target;
            if (int.TryParse(args[1], out number))
            {
                target = this.findClient(args[2]);
            }
            else
            {
                target = this.findClient(args[1]);
            }

            if (target != null)
            {
                double banMinutes;
                try
                {
                    // sv_kickbantime is taken as seconds and shown as minutes. Example: "3600"
                    // becomes 60. If the dvar cannot be parsed, 60 is shown instead. The value
                    // appears only in the announcement, and tempbanclient is sent without a
                    // duration.
                    banMinutes = double.Parse(this.GetDvar("sv_kickbantime")) / 60;
                }
                catch
                {
                    banMinutes = 60;
                }
                string msg = "";
                // The reason is built as in kickCommand, with the same leading space and the same
                // case where a leading number puts the name into the reason.
                if (args.Length > 2)
                {
                    for (int i = 2; i < args.Length; i++)
                    {
                        msg = (msg + " " + args[i]);
                    }
                    this.ServerCommand("tempbanclient " + target.ClientNum + " " + "\"" + cleanArg(msg) + "\"");
                }
                else
                {
                    this.ServerCommand("tempbanclient " + target.ClientNum + " \"See You...\"");
                }
                ServerSay("^1" + target.Name + " ^7has been tempbanned for ^3" + banMinutes + " ^7minutes. Reason: " + msg, true);
            }
            else
            {
                if (target == null)
                {
                    this.TellClient(issuer.ClientNum, "Could not find username, or multiple were found.", false);
                    return;
                }
            }
        }

        //minping command
        private void minPing()
        {
            List<ServerClient> clients = GetClients();
            // A player counts only below 10000 and with a non-empty name. A strict "<" keeps the
            // first player on a tie.
            int lowestPing = 10000;
            ServerClient player = null;
            foreach (ServerClient client in clients)
            {
                if (client.Ping < lowestPing && client.Name != "")
                {
                    player = client;
                    lowestPing = client.Ping;
                }
            }
            // player is null when no client qualifies.
            this.ServerSay("^2" + player.Name + " ^7has the lowest ping: ^2" + player.Ping, true);
        }

        //maxping command
        private void maxPing()
        {
            List<ServerClient> clients = GetClients();
            // Starting below 0 lets a player with ping 0 be picked. A strict ">" keeps the first
            // player on a tie.
            int highestPing = -1;
            ServerClient player = null;
            foreach (ServerClient client in clients)
            {
                if (client.Ping > highestPing && client.Name != "")
                {
                    player = client;
                    highestPing = client.Ping;
                }
            }
            // player is null when no client qualifies, for example on an empty server.
            this.ServerSay("^2" + player.Name + " ^7has the highest ping: ^2" + player.Ping, true);
        }

        //privatemessage function
        private void personalMessage(ServerClient issuer, string message)
        {
            // The receiver is the first word, and every word after it goes into the message with a
            // trailing space, so "!pm bob hi there" sends "hi there ".
            string[] args = message.Split(' ');
            if (args.Length <= 1)
            {
                this.TellClient(issuer.ClientNum, "Please provide a receiver", true);
                return;
            }
            if (args.Length <= 2)
            {
                this.TellClient(issuer.ClientNum, "Please provide a message", true);
                return;
            }
            ServerClient target = findClient(args[1]);
            if (target == null)
            {
                this.TellClient(issuer.ClientNum, "Player could not be found, or multiple were found", true);
                return;
            }
            string msg = "";
            for(int i = 2; i < args.Length; i++)
            {
                msg += args[i] + " ";
            }

            TellClient(target.ClientNum, "^1[PM]" + "^2" + issuer.Name + ":^7 " + msg, true);

        }

        //finds the player a command acts on: !kickc and !banc take a slot, and !kick and !tmpban
        //take the name after a leading number
        private ServerClient findTarget(string[] args)
        {
            int number;
            // Examples: "!kickc 3" gives the client in slot 3, "!kick 5 bob" looks up "bob", and
            // "!ban 7" looks up names containing "7".
            if (!int.TryParse(args[1], out number))
                return findClient(args[1]);
            if (args[0].Equals("!kickc") || args[0].Equals("!banc"))
                return GetClient(number);
            return findClient(args.Length > 2 && (args[0].Equals("!kick") || args[0].Equals("!tmpban")) ? args[2] : args[1]);
        }

        //checks if the player is immune to commands
        private bool immunityCheck(ServerClient client)
        {
            // Immunity is decided by XUID, so renaming does not escape it.
            if (client != null && untouchables.isPlayerImmune(client))
            {
                return true;
            }
            return false;
        }
    }
}
