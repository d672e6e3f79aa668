// Plain stand-in for iikoFront: gives the plugin its terminal log and host data, creates it, and disposes it after Enter.
using System;
using System.Linq;
using System.Reflection;
using Resto.Front.Api;

namespace Stubs
{
    public static class Host
    {
        public static void Main(string[] args)
        {
            PluginContext.Log = new ConsoleLog();
            PluginContext.Operations = new Operations(args);
            var pluginType = Assembly.LoadFrom(args[0]).GetTypes()
                .Single(type => typeof(IFrontPlugin).IsAssignableFrom(type));
            var plugin = (IFrontPlugin)Activator.CreateInstance(pluginType);
            Console.ReadLine();
            plugin.Dispose();
        }
    }

    internal sealed class ConsoleLog : ILog
    {
        public void Info(string message) => Console.WriteLine("Info " + message);
        public void Warn(string message) => Console.WriteLine("Warn " + message);
        public void Error(string message) => Console.WriteLine("Error " + message);
        public void Error(string message, Exception exception) => Console.WriteLine("Error " + message + " " + exception);
    }

    // Answers the host terminal and restaurant from the arguments, read when the plugin asks for them.
    internal sealed class Operations : IOperationService, ITerminal, IRestaurant
    {
        private readonly string[] _args;

        public Operations(string[] args)
        {
            _args = args;
        }

        public Guid Id { get; } = Guid.NewGuid();
        string ITerminal.Name => _args[1];
        string IRestaurant.Name => _args[2];
        public string DepartmentCode => _args[3];
        public ITerminal GetHostTerminal() => this;
        public IRestaurant GetHostRestaurant() => this;
    }
}
