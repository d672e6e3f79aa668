/*
 * Holds the plugin's constants: the license module id used by the entry-point attribute, the
 * Sentry and log endpoints, and the project and release values that EntryPoint adds to log events
 * and Sentry tags.
 */
namespace Plugin
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 21016318;
        public const string SentryDsn = "https://SENTRY_PUBLIC_KEY@sentry.example/15";
        public const string ElkUrl = "https://elk.example";
        
        public const string ReleaseVersion = "10.12.1";
        public const string ReleaseType = "dev";
        
        public const string ProjectName = "iiko-sailplay";
        public const string SourceName = "plugin";
        public const string PluginName = "Plugin.SailPlayPlugin";
    }
}
