using System;

namespace Runtime
{
    /// <summary>
    /// The server functions the plugin API calls; each forwards to the native Module1 binds to
    /// the server.
    /// </summary>
    internal static class Wrappers
    {
        public static void ExitProcess(UInt32 ExitCode)
        {
            Environment.Exit((Int32)ExitCode);
        }

        public static unsafe SByte* Dvar_FindVar(SByte* Name)
        {
            return Module1.Dvar_FindVar(Name);
        }

        public static unsafe void Cbuf_AddText(SByte* Text)
        {
            Module1.Cbuf_AddText(Text);
        }

        public static unsafe void SendClientText(ConnectionInfo_t* Client, Int32 Type, SByte* Text)
        {
            Module1.SendClientText(Client, Type, Text);
        }

        public static Int32 GetMaxClients()
        {
            return Module1.GetMaxClients();
        }

        public static Int32 GetServer()
        {
            return Module1.GetServer();
        }

        public static unsafe ConnectionInfo_t* GetCIClientByNum(Int32 ClientNum)
        {
            return Module1.GetCIClientByNum(ClientNum);
        }

        /// <summary>
        /// Nonzero from the server is true.
        /// </summary>
        public static unsafe Boolean IsClientValid(ConnectionInfo_t* Client)
        {
            return Module1.IsClientValid(Client) != 0;
        }
    }
}
