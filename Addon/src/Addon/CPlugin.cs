/*
 * Gives plugins an abstract base with overridable server hooks, plus helpers that read dvars, send
 * commands and snapshot connected clients through native calls in Wrappers; the client helpers
 * return null when GetServer reports 0 or a client slot is invalid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows;
using System.Runtime.InteropServices;
using Runtime;

namespace Addon
{
    public enum ChatType
    {
        ChatContinue,
        ChatNone,
        ChatGame,
        ChatAll
    };

    public enum ErrorType
    {
        ErrorNormal,
        ErrorCritical,
        ErrorException
    };

    public enum LogType
    {
        LogConsole,
        LogData
    };

    public abstract partial class CPlugin
    {
        /// <summary>
        /// Overridable hooks with no-op defaults; OnSay answers ChatContinue and OnCheckBan answers
        /// null, which PluginCode treats as no verdict and moves on to the next plugin.
        /// </summary>
        public virtual ChatType OnSay(String Message, ServerClient Client) { return ChatType.ChatContinue; }
        public virtual void OnPlayerConnect(ServerClient Client) { }
        public virtual String OnCheckBan(String xuid) { return null; }
        public virtual void OnServerFrame() { }
        public virtual void OnServerLoad() { }
        public virtual void OnMapChange() { }
        public virtual void OnFastRestart() { }

        /// <summary>
        /// MessageBox.Show blocks until the dialog is dismissed; ErrorNormal then returns to the
        /// caller, while the critical and exception kinds end the process with exit code 0.
        /// </summary>
        public void ServerError(ErrorType error, String Message, String Function)
        {
            switch (error)
            {
                case ErrorType.ErrorNormal:
                    MessageBox.Show(Function + "(): ERROR:" + '\n' + Message, "Server Error", MessageBoxButtons.OK);
                    break;
                case ErrorType.ErrorCritical:
                    MessageBox.Show(Function + "(): FATAL ERROR:" + '\n' + Message, "Server Error", MessageBoxButtons.OK);
                    Wrappers.ExitProcess(0);
                    break;
                case ErrorType.ErrorException:
                    MessageBox.Show(Function + "(): EXCEPTION OCCURED:" + '\n' + Message, "Server Error", MessageBoxButtons.OK);
                    Wrappers.ExitProcess(0);
                    break;
            }
        }

        public unsafe String GetDvar(String Dvar)
        {
            // The name is copied into unmanaged ANSI memory for the native lookup and freed right
            // after, so that pointer must not be used past this point.
            IntPtr dvar_ptr = Marshal.StringToHGlobalAnsi(Dvar);
            SByte* dvar = Wrappers.Dvar_FindVar((SByte*)dvar_ptr.ToPointer());
            Marshal.FreeHGlobal(dvar_ptr);

            if (dvar == null)
                return "";

            return new String(dvar);
        }

        public void SetDvar(String Dvar, String Value)
        {
            // Joins name and value with one space into a single command, so SetDvar("sv_x", "5")
            // sends "sv_x 5"; the value is not quoted.
            ServerCommand(Dvar + " " + Value);
        }

        public unsafe ServerClient GetClient(Int32 ClientNum)
        {
            // Null when the number is at or above GetMaxClients or GetServer reports 0; with 18
            // max clients, 18 is rejected and 17 goes on to the slot lookup.
            if (ClientNum >= Wrappers.GetMaxClients() || Wrappers.GetServer() == 0)
                return null;

            ConnectionInfo_t* CIClient = Wrappers.GetCIClientByNum(ClientNum);
            if (CIClient == null || !Wrappers.IsClientValid(CIClient))
                return null;

            ServerClient client = new ServerClient();
            client.SetInformation(CIClient, ClientNum);

            return client;
        }

        public unsafe List<ServerClient> GetClients()
        {
            // Null here differs from an empty list: null means GetServer returned 0, while an
            // empty list means no slot held a valid client.
            if (Wrappers.GetServer() == 0)
                return null;

            List<ServerClient> clients = new List<ServerClient>();

            for (Int32 i = 0; i < Wrappers.GetMaxClients(); i++)
            {
                ConnectionInfo_t* CIClient = Wrappers.GetCIClientByNum(i);
                if (CIClient == null || !Wrappers.IsClientValid(CIClient))
                    continue;

                ServerClient client = new ServerClient();
                client.SetInformation(CIClient, i);

                clients.Add(client);
            }

            return clients;
        }
    };
}
