/*
 * Keeps a static list of loaded plugins and passes server events to each of them in list order.
 * Initialize hooks assembly resolution before loading the plugin DLLs so their dependencies can be
 * found, and must run before LoadPlugin or any trigger, since the list is null until then. Most
 * triggers swallow a plugin's exception and go on to the next plugin; the ban check instead stops
 * at the first plugin that returns a non-null answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using Runtime;

namespace Addon
{
    partial class PluginCode
    {
        internal static void LoadPlugins()
        {
            LoadAssemblies("plugins", "*.dll");
        }

        static List<CPlugin> _plugins;

        public static void Initialize()
        {
            // Registered before loading so that references made by plugin DLLs while they load go
            // through ResolveAssembly.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(ResolveAssembly);

            _plugins = new List<CPlugin>();
            LoadPlugins();
        }

        public static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            // Any requested name containing "addon" (case-sensitive) is answered with this
            // executing assembly, so plugins built against it bind to the running copy.
            if (args.Name.Contains("addon"))
                return Assembly.GetExecutingAssembly();

            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.FullName == args.Name)
                    return asm;
            }

            // Scans the plugins folder relative to the current working directory and compares each
            // file's full assembly name; files that are not assemblies throw and are skipped, and
            // returning null lets the resolution fail.
            foreach (String filename in Directory.GetFiles("plugins"))
            {
                try
                {
                    String fullpath = new FileInfo(filename).FullName;
                    if (AssemblyName.GetAssemblyName(fullpath).FullName == args.Name)
                        return Assembly.LoadFile(fullpath);
                }
                catch (Exception)
                {
                    // Not a loadable assembly, skip this entry..
                }
            }

            return null;
        }

        /// <summary>
        /// Appends without checking for duplicates, so a plugin added twice receives every event
        /// twice.
        /// </summary>
        public static void LoadPlugin(CPlugin script)
        {
            _plugins.Add(script);
        }


        public static unsafe void TriggerConnect(ConnectionInfo_t* Client, Int32 ClientNum)
        {
            // One ServerClient snapshot is built and shared by every plugin for this connect
            // event.
            ServerClient Player = new ServerClient();
            Player.SetInformation(Client, ClientNum);

            foreach (CPlugin script in _plugins)
            {
                try
                {
                    script.OnPlayerConnect(Player);
                }
                catch (Exception)
                {
                    // Problem occured with a give function, continue
                }
            }
        }

        public static unsafe String TriggerBanCheck(SByte* XUID)
        {
            String str_xuid = new String(XUID);

            // The first plugin in list order with a non-null answer decides; with no try/catch
            // here, an exception from OnCheckBan leaves this method and later plugins are not
            // asked.
            foreach (CPlugin script in _plugins)
            {
                String Result = script.OnCheckBan(str_xuid);
                if (Result != null)
                    return Result;
            }

            return null;
        }

        public static void TriggerServerFrame()
        {
            foreach (CPlugin script in _plugins)
            {
                try
                {
                    script.OnServerFrame();
                }
                catch (Exception)
                {
                    // Problem occured with a give function, continue
                }
            }
        }

        public static void TriggerServerLoad()
        {
            foreach (CPlugin script in _plugins)
            {
                try
                {
                    script.OnServerLoad();
                }
                catch (Exception)
                {
                    // Problem occured with a give function, continue
                }
            }
        }

        public static void TriggerMapChange()
        {
            foreach (CPlugin script in _plugins)
            {
                try
                {
                    script.OnMapChange();
                }
                catch (Exception)
                {
                    // Problem occured with a give function, continue
                }
            }
        }

        public static void TriggerFastRestart()
        {
            foreach (CPlugin script in _plugins)
            {
                try
                {
                    script.OnFastRestart();
                }
                catch (Exception)
                {
                    // Problem occured with a give function, continue
                }
            }
        }
    };
}
