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

    internal sealed class Operations : IOperationService
    {
        private readonly string[] _args;
        private readonly Guid _terminalId = Guid.NewGuid();

        public Operations(string[] args)
        {
            _args = args;
        }

        public ITerminal GetHostTerminal() => new Terminal(_terminalId, _args[1]);
        public IRestaurant GetHostRestaurant() => new Restaurant(_args[2], _args[3]);
    }

    internal sealed class Terminal : ITerminal
    {
        public Terminal(Guid id, string name)
        {
            Id = id;
            Name = name;
        }

        public Guid Id { get; }
        public string Name { get; }
    }

    internal sealed class Restaurant : IRestaurant
    {
        public Restaurant(string name, string departmentCode)
        {
            Name = name;
            DepartmentCode = departmentCode;
        }

        public string Name { get; }
        public string DepartmentCode { get; }
    }
}
