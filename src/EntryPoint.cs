/*
 * Starts and stops the plugin inside the iiko front host. The constructor sets up a Serilog logger
 * that writes to Sentry and, through IikoSink, to the host's plugin log. It then initializes
 * SailPlay.PluginContext and ViewSession and calls Main.Run with the subscription stack. Dispose
 * runs in roughly reverse order: Main.Stop, disposal of the stack, ViewSession.Shutdown, then a
 * flush of the Serilog logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry;
using Serilog;
using Serilog.Events;
using Plugin.Extensions;
using Plugin.SailPlay;
using PluginContext = Resto.Front.Api.PluginContext;

namespace Plugin
{
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {
        public EntryPoint()
        {
            // Created before the try block so Dispose can drain it even when startup throws
            // partway.
            subscriptions = new Stack<IDisposable>();
            try
            {
                InitializeComponents();
                ViewSession.Initialize();
                Main.Run(subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);
                // At Warning level this message reaches Sentry as an event, since
                // MinimumEventLevel below is Warning; at Information it would only be kept as a
                // breadcrumb.
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", 
                    Consts.ProjectName, Consts.ReleaseVersion, Consts.ReleaseType);
            }
            catch (Exception exception)
            {
                // Startup failures go straight to the host log because the Serilog logger may not
                // be configured yet when the exception occurs; the plugin object is still
                // constructed.
                PluginContext.Log.Error(exception.Message, exception);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            SailPlay.PluginContext.Initialize();
        }
        
        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo.Sentry(options =>
                {
                    options.Dsn = Consts.SentryDsn;
                    options.SendDefaultPii = true;
                    options.StackTraceMode = StackTraceMode.Enhanced;
                    options.MaxBreadcrumbs = 100;
                    options.Environment = Consts.ReleaseType;
                    options.Release = Consts.ReleaseVersion;
                    // Events from Information up are kept as breadcrumbs, at most 100, while only
                    // Warning and above are sent to Sentry as events.
                    options.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    options.MinimumEventLevel = LogEventLevel.Warning;
                    
                    options.DefaultTags.Add("ProjectName", Consts.ProjectName);
                    options.DefaultTags.Add("SourceName", Consts.SourceName);
                    options.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
                    options.DefaultTags.Add("ReleaseType", Consts.ReleaseType);
                    AddIikoTags(options);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags(Sentry.Serilog.SentrySerilogOptions options)
        {
            var hostTerminal = PluginContext.Operations.GetHostTerminal();
            options.DefaultTags.Add("TerminalId", hostTerminal.Id.ToString());
            options.DefaultTags.Add("TerminalName", hostTerminal.Name);
            var hostRestaurant = PluginContext.Operations.GetHostRestaurant();
            options.DefaultTags.Add("RestaurantName", hostRestaurant.Name);
            options.DefaultTags.Add("DepartmentCode", hostRestaurant.DepartmentCode);
        }

        public void Dispose()
        {
            try
            {
                // Each teardown step has its own try block, so a failure in one does not skip the
                // rest; an InvalidComObjectException is swallowed without logging.
                Main.Stop();
            }
            catch (InvalidComObjectException) { }
            catch (Exception exception)
            {
                PluginContext.Log.Error(exception.Message, exception);
            }
            
            // Popping empties the stack last-in, first-out, so the most recently registered
            // subscription is disposed first, and a failing Dispose does not stop the loop.
            while (subscriptions.Any())
            {
                try
                {
                    var disposable = subscriptions.Pop();
                    disposable.Dispose();
                }
                catch (InvalidComObjectException) { }
                catch (Exception exception)
                {
                    PluginContext.Log.Error(exception.Message, exception);
                }
            }
            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception exception)
            {
                PluginContext.Log.Error(exception.Message, exception);
            }
            // Flushed last so messages from the earlier steps still reach the sinks; the final
            // line uses the host log because Serilog is closed by then.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }

        private readonly Stack<IDisposable> subscriptions;
    }
}
