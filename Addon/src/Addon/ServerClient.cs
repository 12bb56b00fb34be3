/*
 * Holds a read-only snapshot of one connected client, copied from the native connection record
 * once by SetInformation and not refreshed afterwards.
 */
using System;
using Runtime;

namespace Addon
{
    public class ServerClient
    {
        private String _Name;
        private String _XUID;
        private Int32 _ClientNum;
        private Int32 _Ping;
        private Int32 _Rate;

        internal ServerClient()
        {
            // Constructor
        }

        internal unsafe void SetInformation(ConnectionInfo_t* Client, Int32 ClientNum)
        {
            // Fields are read at fixed byte offsets from the record: the name as a null-terminated
            // ANSI string at its start, the XUID likewise with surrounding whitespace trimmed, and
            // ping and rate as 32-bit integers.
            _Name = new String((SByte*)Client);
            _XUID = new String((SByte*)(((IntPtr)Client) + 0x20870)).Trim();
            _ClientNum = ClientNum;
            _Ping = *(Int32*)(((IntPtr)Client) + 0x54);
            _Rate = *(Int32*)(((IntPtr)Client) + 0x68);
        }

        public String Name { get { return _Name; } }
        public String XUID { get { return _XUID; } }
        public Int32 ClientNum { get { return _ClientNum; } }
        public Int32 Ping { get { return _Ping; } }
        public Int32 Rate { get { return _Rate; } }
    };
}
