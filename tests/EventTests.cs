using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using DataWedgeLib.Stubs;
using Xunit;

namespace DataWedgeLib.Tests
{
    public class EventTests
    {
        // As the runtime does for a COM object: the provider named by ComEventInterface, created
        // with the server.
        private static _IDataWedgeAPIEvents_Event CreateProvider(DataWedgeServer server)
        {
            Type providerType = typeof(_IDataWedgeAPIEvents_Event).GetCustomAttribute<ComEventInterfaceAttribute>().EventProvider;
            return (_IDataWedgeAPIEvents_Event)Activator.CreateInstance(providerType, server);
        }

        [Fact]
        public void EachEventReachesOnlyItsHandlerWithTheDataUnchanged()
        {
            DataWedgeServer server = new DataWedgeServer();
            _IDataWedgeAPIEvents_Event events = CreateProvider(server);
            List<string> log = new List<string>();
            events.OnStart += () => log.Add("start");
            events.OnData += data => log.Add(data);
            events.OnStop += () => log.Add("stop");

            server.Start();
            server.Scan("0123456789");
            // An empty scan must still reach OnData as an empty string.
            server.Scan("");
            server.Stop();

            Assert.Equal(new[] { "start", "0123456789", "", "stop" }, log);
        }

        [Fact]
        public void RemovingAHandlerUnadvisesOnlyItsOwnSink()
        {
            DataWedgeServer server = new DataWedgeServer();
            _IDataWedgeAPIEvents_Event events = CreateProvider(server);
            List<string> log = new List<string>();
            _IDataWedgeAPIEvents_OnDataEventHandler first = data => log.Add("first " + data);
            _IDataWedgeAPIEvents_OnDataEventHandler second = data => log.Add("second " + data);
            // Before any add there is nothing to remove.
            events.OnData -= first;
            // The OnStart subscription stays throughout: removing the last one would release the
            // connection point, which only Windows COM can do.
            events.OnStart += () => log.Add("start");
            events.OnData += first;
            events.OnData += second;
            // Cookies follow advise order (OnStart, first, second), so removing first leaves
            // indexes 0 and 2.
            int[] cookies = server.Cookies.ToArray();

            events.OnData -= first;
            // A new lambda is a different delegate from any added one, and OnStop has no sink, so
            // neither removal changes the cookies.
            events.OnData -= data => log.Add("never added");
            events.OnStop -= () => log.Add("never added");
            Assert.Equal(new[] { cookies[0], cookies[2] }, server.Cookies);

            // Adding second again advises a separate sink, so "A" is logged twice.
            events.OnData += second;
            server.Start();
            server.Scan("A");
            Assert.Equal(new[] { "start", "second A", "second A" }, log);

            // Each removal unadvises only one of the two second sinks: "B" still arrives once, "C"
            // not at all, and only the OnStart cookie remains.
            events.OnData -= second;
            server.Scan("B");
            events.OnData -= second;
            server.Scan("C");
            Assert.Equal(new[] { "start", "second A", "second A", "second B" }, log);
            Assert.Equal(new[] { cookies[0] }, server.Cookies);
        }

        [Fact]
        public void DisposeUnadvisesEverySink()
        {
            DataWedgeServer server = new DataWedgeServer();
            _IDataWedgeAPIEvents_Event events = CreateProvider(server);
            List<string> log = new List<string>();
            events.OnData += data => log.Add(data);
            events.OnStop += () => log.Add("stop");
            server.Start();

            ((IDisposable)events).Dispose();
            // After Dispose neither the scan nor Stop may reach a handler.
            server.Scan("0123456789");
            server.Stop();

            Assert.Empty(server.Cookies);
            Assert.Empty(log);
        }
    }
}
