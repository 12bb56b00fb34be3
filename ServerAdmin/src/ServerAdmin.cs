/*
 * Serves as the plugin entry point. On server load it creates the CommandClass, and every chat
 * message is then passed to execCommand, whose result decides the chat type returned. Each
 * connecting player is announced, and their warnings are passed to clearWarning.
 */
using Addon;


namespace ServerAdmin
{
    public class ServerAdmin : Addon.CPlugin
    {
        private CommandClass commander;
        public override void OnServerFrame() { }

        public override void OnServerLoad()
        {
            ServerPrint("Galvobex's ingame RCON v0.5.5 BETA loaded");
            // commander exists only after this runs, so OnPlayerConnect and OnSay depend on the
            // load event coming first.
            commander = new CommandClass();
        }

        public override void OnPlayerConnect(Addon.ServerClient Client)
        {
            ServerSay("Player " + Client.Name + " has connected.", true);
            commander.clearWarning(Client);
        }

        public override Addon.ChatType OnSay(string Message, Addon.ServerClient Client)
        {
            if (!commander.execCommand(Message, Client))
            {
                return ChatType.ChatNone;
            }
            else
            {
                return ChatType.ChatContinue;
            }
        }
    }
}
