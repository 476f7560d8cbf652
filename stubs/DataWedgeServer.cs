// Stand-in for the COM server behind DataWedgeAPIClass and its scanner, which this machine (no COM)
// cannot create. It serves the connection point of _IDataWedgeAPIEvents to the event provider,
// keeps its state in a DataWedgeState, and Scan plays the scanner.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;

namespace DataWedgeLib.Stubs
{
    public class DataWedgeServer : IConnectionPointContainer, IConnectionPoint, IDataWedgeAPI
    {
        private readonly SortedDictionary<int, _IDataWedgeAPIEvents> m_Sinks = new SortedDictionary<int, _IDataWedgeAPIEvents>();
        private int m_LastCookie;

        public DataWedgeState State { get; private set; } = DataWedgeState.Stopped;

        /// <summary>The cookies of the sinks advised and not yet unadvised.</summary>
        public IReadOnlyCollection<int> Cookies => m_Sinks.Keys;

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            ppCP = riid == typeof(_IDataWedgeAPIEvents).GUID ? this : null;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            pdwCookie = ++m_LastCookie;
            m_Sinks.Add(pdwCookie, (_IDataWedgeAPIEvents)pUnkSink);
        }

        public void Unadvise(int dwCookie)
        {
            m_Sinks.Remove(dwCookie);
        }

        public bool Start()
        {
            if (!MoveTo(DataWedgeState.Ready))
            {
                return false;
            }
            Raise(sink => sink.OnStart());
            return true;
        }

        public bool Stop()
        {
            if (!MoveTo(DataWedgeState.Stopped))
            {
                return false;
            }
            Raise(sink => sink.OnStop());
            return true;
        }

        // bPersist is the real server's to define; the stand-in ignores it.
        public bool Enable(bool bPersist)
        {
            return State != DataWedgeState.Stopped && MoveTo(DataWedgeState.Ready);
        }

        public bool Disable(bool bPersist)
        {
            return State != DataWedgeState.Stopped && MoveTo(DataWedgeState.Disabled);
        }

        /// <summary>The scanner: while Ready the data goes to every sink, otherwise it is dropped.</summary>
        public void Scan(string data)
        {
            if (State == DataWedgeState.Ready)
            {
                Raise(sink => sink.OnData(data));
            }
        }

        // A copy of the sinks, so that a handler may unsubscribe while it runs.
        private void Raise(Action<_IDataWedgeAPIEvents> call)
        {
            foreach (_IDataWedgeAPIEvents sink in new List<_IDataWedgeAPIEvents>(m_Sinks.Values))
            {
                call(sink);
            }
        }

        private bool MoveTo(DataWedgeState state)
        {
            bool changed = State != state;
            State = state;
            return changed;
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) => throw new NotSupportedException();

        public void GetConnectionInterface(out Guid pIID) => throw new NotSupportedException();

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) => throw new NotSupportedException();

        public void EnumConnections(out IEnumConnections ppEnum) => throw new NotSupportedException();
    }
}
