using System;
using System.Reflection;
using System.Runtime.InteropServices;
using DataWedgeLib;
using DataWedgeLib.Stubs;

namespace DataWedgeExample
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // On Windows, "new DataWedgeAPI()" creates the COM server, and the runtime creates the
            // event provider when a handler is added. This machine has no COM, so the example does
            // both by hand with the stand-in server.
            DataWedgeServer server = new DataWedgeServer();
            Type providerType = typeof(_IDataWedgeAPIEvents_Event).GetCustomAttribute<ComEventInterfaceAttribute>().EventProvider;
            _IDataWedgeAPIEvents_Event events = (_IDataWedgeAPIEvents_Event)Activator.CreateInstance(providerType, server);
            events.OnStart += () => Console.WriteLine("start");
            events.OnData += data => Console.WriteLine("data: \"" + data + "\"");
            events.OnStop += () => Console.WriteLine("stop");
            server.Start();
            foreach (string arg in args)
            {
                server.Scan(arg);
            }
            server.Stop();
            ((IDisposable)events).Dispose();
        }
    }
}
