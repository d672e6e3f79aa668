/*
 * Tests drive the plugin through EntryPoint while the test class itself plays iikoFront's log,
 * operation service, terminal and restaurant, so every terminal-log line lands in a list the
 * assertions inspect. The constructor puts this fake into the static PluginContext, and xUnit
 * builds a new instance for each test, so each test starts with an empty list. The tests check the
 * startup lines, a host failure at startup, how the IikoSink Serilog sink maps levels, the tags
 * and release data on Sentry events, and the order of teardown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Plugin.Extensions;
using Resto.Front.Api;
using Sentry;
using Serilog;
using Serilog.Events;
using Xunit;

namespace Plugin.Tests
{
    // Plugin state is static, so all tests stay in this one class and run one at a time.
    public class EntryPointTests : ILog, IOperationService, ITerminal, IRestaurant
    {
        /// <summary>
        /// Each terminal-log call is kept in order as level, message and exception, with null where
        /// the ILog overload carries no exception, so tests can compare whole tuples.
        /// </summary>
        private readonly List<(string Level, string Message, Exception Exception)> _lines =
            new List<(string, string, Exception)>();
        /// <summary>
        /// When set before the plugin is built, GetHostTerminal throws it instead of answering,
        /// which imitates a host that fails during startup.
        /// </summary>
        private Exception _hostFailure;

        public EntryPointTests()
        {
            PluginContext.Log = this;
            PluginContext.Operations = this;
        }

        void ILog.Info(string message) => _lines.Add(("Info", message, null));
        void ILog.Warn(string message) => _lines.Add(("Warn", message, null));
        void ILog.Error(string message) => _lines.Add(("Error", message, null));
        void ILog.Error(string message, Exception exception) => _lines.Add(("Error", message, exception));
        public ITerminal GetHostTerminal() => _hostFailure == null ? this : throw _hostFailure;
        public IRestaurant GetHostRestaurant() => this;
        public Guid Id { get; } = Guid.NewGuid();
        /// <summary>
        /// The assertions search for these fixed host values in log text and Sentry tags.
        /// </summary>
        string ITerminal.Name => "Front 1";
        string IRestaurant.Name => "Cafe";
        public string DepartmentCode => "D-042";

        [Fact]
        public void StartWritesThePartLineAndTheStartLineAsWarn()
        {
            using (new EntryPoint())
            {
                // The part line is the Information line from Main.Run; Serilog quotes string
                // values when it renders a message template, hence the search for the quoted
                // names.
                Assert.Contains(_lines, line => line.Level == "Info" && line.Message.Contains("\"Front 1\"")
                    && line.Message.Contains("\"Cafe\""));
                Assert.Contains(("Warn", $"Start project:\"{Consts.ProjectName}\", version:\"{Consts.ReleaseVersion}\", env:\"{Consts.ReleaseType}\"", (Exception)null), _lines);
                Assert.DoesNotContain(_lines, line => line.Level == "Error");
            }
        }

        [Fact]
        public void StartupFailureGoesToTheTerminalLog()
        {
            // GetHostTerminal is the first of the two host calls in PluginContext.Initialize, so
            // the only line expected is one Error carrying this exception and its message, and no
            // line from Main.Run.
            _hostFailure = new InvalidOperationException("no terminal");
            using (new EntryPoint())
            {
                Assert.Equal(("Error", "no terminal", _hostFailure), _lines.Single());
            }
        }

        [Fact]
        public void IikoSinkMapsLevels()
        {
            var exception = new Exception("boom");
            using (var logger = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.IikoSink().CreateLogger())
            {
                logger.Error(exception, "e1");
                logger.Error("e2");
                logger.Information("i");
                logger.Warning("w");
                logger.Debug("d");
                logger.Fatal(exception, "f");
            }
            // Error and Fatal map to Error and keep their exception, Information maps to Info, and
            // Warning and Debug both map to Warn, in the order they were logged.
            Assert.Equal(new[]
            {
                ("Error", "e1", exception), ("Error", "e2", null), ("Info", "i", null),
                ("Warn", "w", null), ("Warn", "d", null), ("Error", "f", exception)
            }, _lines);
        }

        [Fact]
        public void WarningBecomesATaggedSentryEvent()
        {
            var events = new List<SentryEvent>();
            using (new EntryPoint())
            {
                // The processor records each event and returns null, which makes Sentry drop the
                // event, so nothing is sent.
                SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(sentryEvent =>
                {
                    events.Add(sentryEvent);
                    return null;
                }));
                // This Information line must not become an event, so events.Single() also checks
                // where breadcrumbs stop and events start.
                Log.Information("breadcrumb only");
                Log.Warning("event");
            }
            var tags = events.Single().Tags;
            Assert.Equal("Front 1", tags["TerminalName"]);
            Assert.Equal("Cafe", tags["RestaurantName"]);
            Assert.Equal("D-042", tags["DepartmentCode"]);
            Assert.Equal(Consts.ProjectName, tags["ProjectName"]);
            // Release and environment come from the same constants as the Warn start line.
            Assert.Equal(Consts.ReleaseVersion, events[0].Release);
            Assert.Equal(Consts.ReleaseType, events[0].Environment);
        }

        [Fact]
        public void DisposeReleasesSubscriptionsNewestFirstAndWritesPluginStoppedLast()
        {
            var plugin = new EntryPoint();
            // Reads the private field subscriptions, the stack passed to Main.Run, so the test can
            // push its own fakes onto it.
            var subscriptions = (Stack<IDisposable>)typeof(EntryPoint)
                .GetField("subscriptions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(plugin);
            var released = new List<string>();
            var failure = new Exception("release failed");
            subscriptions.Push(new Subscription(() => released.Add("older")));
            // The newer subscription throws: the assertions expect the failure as an Error line,
            // with the older subscription still released after it.
            subscriptions.Push(new Subscription(() =>
            {
                released.Add("newer");
                throw failure;
            }));
            plugin.Dispose();
            // A line logged after Dispose must not reach the terminal log, which is why "Plugin
            // stopped." is still expected as the final line.
            Log.Warning("after stop");
            Assert.Equal(new[] { "newer", "older" }, released);
            Assert.Contains(("Error", "release failed", failure), _lines);
            Assert.Contains(_lines, line => line.Message.Contains("stopped on terminal \"Front 1\""));
            Assert.Equal(("Info", "Plugin stopped.", (Exception)null), _lines.Last());
        }

        /// <summary>
        /// Wraps an action as an IDisposable so each fake subscription records when it is released.
        /// </summary>
        private sealed class Subscription : IDisposable
        {
            private readonly Action _dispose;

            public Subscription(Action dispose)
            {
                _dispose = dispose;
            }

            public void Dispose() => _dispose();
        }
    }
}
