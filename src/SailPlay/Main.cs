using System;
using System.Collections.Generic;
using Serilog;

namespace Plugin.SailPlay
{
    public static class Main
    {
        /// <summary>
        /// Host subscriptions opened here go on the stack, which EntryPoint releases newest first;
        /// the part opens none yet.
        /// </summary>
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType,
            string releaseVersion)
        {
            Log.Information("SailPlay {Project} {Version} ({Env}) running on terminal {TerminalName}, restaurant {RestaurantName}",
                projectName, releaseVersion, releaseType, PluginContext.Terminal.Name, PluginContext.Restaurant.Name);
        }

        public static void Stop()
        {
            Log.Information("SailPlay stopped on terminal {TerminalName}", PluginContext.Terminal?.Name);
        }
    }
}
