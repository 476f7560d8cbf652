/*
 * Bridges a COM object's connection-point events to .NET handlers for three events: OnStart,
 * OnStop and OnData. The constructor keeps the object's connection point container, and the first
 * add looks up the connection point for the _IDataWedgeAPIEvents interface. Each add then
 * registers a new sink helper with Advise and stores it with its cookie. Each remove finds the
 * sink holding an equal delegate and calls Unadvise with its cookie; once the last sink of any
 * event is gone, it releases the connection point so the next add looks it up again. Every add and
 * remove locks on this instance.
 */
namespace DataWedgeLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Collections;

    /// <summary>Helper class containing Add and Remove event methods for
    /// the _IDataWedgeAPIEvents event interface
    /// </summary>
    internal sealed partial class _IDataWedgeAPIEvents_EventProvider : _IDataWedgeAPIEvents_Event, IDisposable
    {
        /// <summary>Maintains the connection between the connection point
        /// and the client's sink
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Sink helpers for all three events share this list, one per successful add; it is null
        /// before the first add and again after the last remove.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means the connection point is not yet looked up or was released; the add methods
        /// test it to decide whether Init must run.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Needs the container set by the constructor, and replaces the sink list with an empty
        /// one, so it runs only while m_ConnectionPoint is null.
        /// </summary>
        private void Init()
        {
            Guid eventInterfaceGuid = typeof(_IDataWedgeAPIEvents).GUID;
            // The GUID of the event interface selects which outgoing interface's connection point
            // the COM object returns.
            m_ConnectionPointContainer.FindConnectionPoint(ref eventInterfaceGuid, out this.m_ConnectionPoint);
            this.m_aEventSinkHelpers = new ArrayList();
        }

        public void add_OnStart(_IDataWedgeAPIEvents_OnStartEventHandler handler)
        {
            // Locking on the instance keeps the lookup, the Advise call and the list update
            // together against concurrent adds and removes.
            System.Threading.Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                // Each add gets its own sink and cookie, so adding the same handler twice
                // registers two sinks, and each remove takes out one.
                _IDataWedgeAPIEvents_SinkHelper _SinkHelper = new _IDataWedgeAPIEvents_SinkHelper();
                // Advise runs before the handler is set and the sink is stored; if it throws, the
                // finally releases the lock and nothing is recorded.
                this.m_ConnectionPoint.Advise(_SinkHelper, out _SinkHelper.m_dwCookie);
                _SinkHelper.m_OnStartDelegate = handler;
                this.m_aEventSinkHelpers.Add(_SinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes at most one sink, the first whose OnStart delegate equals the handler; an
        /// unknown handler or a null list does nothing.
        /// </summary>
        public void remove_OnStart(_IDataWedgeAPIEvents_OnStartEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    // Count is read before RemoveAt, so it includes sinks of all three events plus
                    // the one being removed; a count of 1 means the list is now empty.
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _IDataWedgeAPIEvents_SinkHelper _SinkHelper = (_IDataWedgeAPIEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                        if (_SinkHelper.m_OnStartDelegate != null && _SinkHelper.m_OnStartDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(_SinkHelper.m_dwCookie);
                            // Example: with one OnStart and one OnData sink, removing OnStart sees
                            // count 2 and keeps the connection point; removing OnData then sees
                            // count 1 and releases it.
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            // The loop must stop here, because the list has shrunk while the loop
                            // bound is still the old count.
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same steps as add_OnStart, storing the handler in the sink's OnStop delegate.
        /// </summary>
        public void add_OnStop(_IDataWedgeAPIEvents_OnStopEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IDataWedgeAPIEvents_SinkHelper _SinkHelper = new _IDataWedgeAPIEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(_SinkHelper, out _SinkHelper.m_dwCookie);
                _SinkHelper.m_OnStopDelegate = handler;
                this.m_aEventSinkHelpers.Add(_SinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same steps as remove_OnStart, matching on the OnStop delegate.
        /// </summary>
        public void remove_OnStop(_IDataWedgeAPIEvents_OnStopEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _IDataWedgeAPIEvents_SinkHelper _SinkHelper = (_IDataWedgeAPIEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                        if (_SinkHelper.m_OnStopDelegate != null && _SinkHelper.m_OnStopDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(_SinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same steps as add_OnStart, storing the handler in the sink's OnData delegate.
        /// </summary>
        public void add_OnData(_IDataWedgeAPIEvents_OnDataEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IDataWedgeAPIEvents_SinkHelper _SinkHelper = new _IDataWedgeAPIEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(_SinkHelper, out _SinkHelper.m_dwCookie);
                _SinkHelper.m_OnDataDelegate = handler;
                this.m_aEventSinkHelpers.Add(_SinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same steps as remove_OnStart, matching on the OnData delegate.
        /// </summary>
        public void remove_OnData(_IDataWedgeAPIEvents_OnDataEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _IDataWedgeAPIEvents_SinkHelper _SinkHelper = (_IDataWedgeAPIEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                        if (_SinkHelper.m_OnDataDelegate != null && _SinkHelper.m_OnDataDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(_SinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if the object is not a connection point container;
        /// no connection point is looked up until the first add.
        /// </summary>
        public _IDataWedgeAPIEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer)container;
        }

        public void Dispose()
        {
            // Runs the Finalize cleanup directly, then tells the garbage collector not to run it a
            // second time.
            this.Finalize();
            GC.SuppressFinalize(this);
        }
    }
}
