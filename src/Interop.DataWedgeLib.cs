/*
 * Declares the managed COM interop surface for a DataWedge component: a creatable coclass, its
 * dual command interface, a dispatch-only event source, and two ambient-property interfaces for
 * ActiveX hosting. Commands such as Start or Enable go from managed code through extern
 * InternalCall members straight to the COM object, and each returns a bool from it. Events flow
 * back the other way: the COM object calls a sink helper through _IDataWedgeAPIEvents, and the
 * helper invokes whichever .NET delegate it holds. The event provider links the two directions by
 * routing event add and remove to its own methods and, in Finalize, unadvising every helper's
 * cookie before it releases the connection point.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DataWedgeLib
{
    /// <summary>
    /// Receives callbacks from the COM event source and forwards each one to a .NET delegate.
    /// ClassInterfaceType.None keeps the runtime from generating a class interface, so COM sees
    /// this object only as _IDataWedgeAPIEvents. FHidden hides the type from type-library browsers.
    /// Its internal constructor means only code in this assembly, such as the event provider, can
    /// create one.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IDataWedgeAPIEvents_SinkHelper : _IDataWedgeAPIEvents
    {
        /// <summary>
        /// Connection-point cookie for this helper. It is zero until something stores the value
        /// returned on advising, and the provider's Finalize passes it back to Unadvise to detach
        /// this helper.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Each helper carries its own delegate fields, and any of them may stay null. A callback
        /// whose delegate is null is dropped without error.
        /// </summary>
        public _IDataWedgeAPIEvents_OnStartEventHandler m_OnStartDelegate;

        public _IDataWedgeAPIEvents_OnStopEventHandler m_OnStopDelegate;

        public _IDataWedgeAPIEvents_OnDataEventHandler m_OnDataDelegate;

        /// <summary>
        /// Runs when the source raises dispatch id 1. The null check makes the call a no-op when no
        /// start handler was attached.
        /// </summary>
        public void OnStart()
        {
            if (m_OnStartDelegate != null)
            {
                m_OnStartDelegate();
            }
        }
        public void OnStop()
        {
            if (m_OnStopDelegate != null)
            {
                m_OnStopDelegate();
            }
        }
        /// <summary>
        /// The data arrives as a BSTR and is marshalled to a string, then passed to the handler as
        /// is. When no data handler is set, the value is discarded.
        /// </summary>
        public void OnData(string data)
        {
            if (m_OnDataDelegate != null)
            {
                m_OnDataDelegate(data);
            }
        }
        /// <summary>
        /// Sets the cookie and all three delegates to their default values, so a new helper
        /// forwards nothing until a delegate is assigned.
        /// </summary>
        internal _IDataWedgeAPIEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnStartDelegate = null;
            m_OnStopDelegate = null;
            m_OnDataDelegate = null;
        }
    }
}


namespace DataWedgeLib
{
    /// <summary>
    /// The source-interface name list is separated and ended by null characters, which is why it
    /// ends in a doubled terminator.
    /// </summary>
    [Guid("7292BC27-A53D-4C1E-92FF-D234BBEB0E59"), ComImport, ComSourceInterfaces("DataWedgeLib._IDataWedgeAPIEvents\0\0"), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class DataWedgeAPIClass : IDataWedgeAPI, DataWedgeAPI, _IDataWedgeAPIEvents_Event
    {
        /// <summary>
        /// Every member here is extern with InternalCall, so it has no managed body and the runtime
        /// sends each call to the COM object. The DispIds 1, 2, 4 and 5 match those on
        /// IDataWedgeAPI.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool Start();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern bool Stop();

        /// <summary>
        /// Passes bPersist through unchanged. The bool result is whatever the COM object returns.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool Enable([In] bool bPersist);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern bool Disable([In] bool bPersist);

        /// <summary>
        /// The events are extern too. A handler added here reaches the event provider through the
        /// ComEventInterface attribute on _IDataWedgeAPIEvents_Event.
        /// </summary>
        public virtual extern event _IDataWedgeAPIEvents_OnStartEventHandler OnStart;

        public virtual extern event _IDataWedgeAPIEvents_OnStopEventHandler OnStop;

        public virtual extern event _IDataWedgeAPIEvents_OnDataEventHandler OnData;
    }
}

namespace DataWedgeLib
{
    /// <summary>
    /// Ordering rules give these values: Stopped 0, Ready 1, Disabled 2. Sleeping follows Disabled
    /// and gets 3, then Idle gets 4. Inserting a member after Disabled would shift Sleeping and
    /// Idle, so any new member needs an explicit value.
    /// </summary>
    [Guid("7292BC27-A53D-4C1E-92FF-D234BBEB0E60")]
    public enum DataWedgeState
    {
        Stopped,
        Disabled = 2,
        Sleeping,
        Idle,
        Ready = 1
    }
}

namespace DataWedgeLib
{
    /// <summary>
    /// For a dual interface the member order fixes the vtable slots, so reordering members breaks
    /// calls made through the vtable.
    /// </summary>
    [ComImport, Guid("B6EA2051-048A-11D1-82B9-00C04FB9942E"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface IAxWinAmbientDispatch
    {
        /// <summary>
        /// A property's getter and setter share one dispatch id, and the host selects the property
        /// by that id. Changing an id therefore breaks late-bound access even when the name stays
        /// the same.
        /// </summary>
        [DispId(1610743808)]
        bool AllowWindowlessActivation
        {
            [DispId(1610743808)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1610743808)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(-701)]
        uint BackColor
        {
            // Color values cross the boundary as unsigned 32-bit integers, with no conversion to a
            // managed color type.
            [return: MarshalAs(UnmanagedType.U4)]
            [DispId(-701)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(-701)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.U4)]
            set;
        }

        [DispId(-704)]
        uint ForeColor
        {
            [return: MarshalAs(UnmanagedType.U4)]
            [DispId(-704)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(-704)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.U4)]
            set;
        }

        [DispId(-705)]
        uint LocaleID
        {
            [return: MarshalAs(UnmanagedType.U4)]
            [DispId(-705)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(-705)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.U4)]
            set;
        }

        [DispId(-709)]
        bool UserMode
        {
            [DispId(-709)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(-709)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(-713)]
        bool DisplayAsDefault
        {
            [DispId(-713)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(-713)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// The font is passed as an IFontDisp interface pointer from the stdole library, in both
        /// directions.
        /// </summary>
        [DispId(-703)]
        [ComAliasName("stdole.IFontDisp")]
        stdole.IFontDisp Font
        {
            [DispId(-703)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [return: ComAliasName("stdole.IFontDisp")]
            get;
            [DispId(-703)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Interface)]
            [param: ComAliasName("stdole.IFontDisp")]
            set;
        }

        [DispId(-706)]
        bool MessageReflect
        {
            [DispId(-706)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(-706)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// Only a getter is declared, so this property has a single vtable slot, unlike the
        /// read-write properties, which have two.
        /// </summary>
        [DispId(-711)]
        bool ShowGrabHandles
        {
            [DispId(-711)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(-712)]
        bool ShowHatching
        {
            [DispId(-712)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(1610743826)]
        uint DocHostFlags
        {
            [DispId(1610743826)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1610743826)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(1610743828)]
        uint DocHostDoubleClickFlags
        {
            [DispId(1610743828)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1610743828)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(1610743830)]
        bool AllowContextMenu
        {
            [DispId(1610743830)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1610743830)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(1610743832)]
        bool AllowShowUI
        {
            [DispId(1610743832)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1610743832)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// The path string is marshalled as a BSTR in both the getter and the setter.
        /// </summary>
        [DispId(1610743834)]
        string OptionKeyPath
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(1610743834)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(1610743834)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}


namespace DataWedgeLib
{
    /// <summary>
    /// A COM interop interface does not take its vtable layout from .NET inheritance. Every base
    /// member is therefore declared again with new, in the same order, so the derived vtable starts
    /// with the base slots.
    /// </summary>
    [Guid("B2D0778B-AC99-4C58-A5C8-E7724E5316B5"), ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface IAxWinAmbientDispatchEx : IAxWinAmbientDispatch
    {
        [DispId(1610743808)]
        new bool AllowWindowlessActivation
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743808)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743808)]
            [param: In]
            set;
        }

        [DispId(-701)]
        new uint BackColor
        {
            [return: MarshalAs(UnmanagedType.U4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-701)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-701)]
            [param: In]
            [param: MarshalAs(UnmanagedType.U4)]
            set;
        }

        [DispId(-704)]
        new uint ForeColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.U4)]
            [DispId(-704)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-704)]
            [param: In]
            [param: MarshalAs(UnmanagedType.U4)]
            set;
        }

        [DispId(-705)]
        new uint LocaleID
        {
            [return: MarshalAs(UnmanagedType.U4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-705)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-705)]
            [param: In]
            [param: MarshalAs(UnmanagedType.U4)]
            set;
        }

        [DispId(-709)]
        new bool UserMode
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-709)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-709)]
            [param: In]
            set;
        }

        [DispId(-713)]
        new bool DisplayAsDefault
        {
            [DispId(-713)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(-713)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(-703)]
        [ComAliasName("stdole.IFontDisp")]
        new stdole.IFontDisp Font
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-703)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [return: ComAliasName("stdole.IFontDisp")]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-703)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Interface)]
            [param: ComAliasName("stdole.IFontDisp")]
            set;
        }

        [DispId(-706)]
        new bool MessageReflect
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-706)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-706)]
            [param: In]
            set;
        }

        [DispId(-711)]
        new bool ShowGrabHandles
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-711)]
            get;
        }

        [DispId(-712)]
        new bool ShowHatching
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-712)]
            get;
        }

        [DispId(1610743826)]
        new uint DocHostFlags
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743826)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743826)]
            [param: In]
            set;
        }

        [DispId(1610743828)]
        new uint DocHostDoubleClickFlags
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743828)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743828)]
            [param: In]
            set;
        }

        [DispId(1610743830)]
        new bool AllowContextMenu
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743830)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743830)]
            [param: In]
            set;
        }

        [DispId(1610743832)]
        new bool AllowShowUI
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743832)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743832)]
            [param: In]
            set;
        }

        [DispId(1610743834)]
        new string OptionKeyPath
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743834)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743834)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// This is the one member added beyond the base interface, and it occupies the slot after
        /// all the redeclared properties. The object is marshalled as an IDispatch pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(100)]
        void SetAmbientDispatch([In][MarshalAs(UnmanagedType.IDispatch)] object pDispatch);
    }

}


namespace DataWedgeLib
{
    /// <summary>
    /// The member order and DispIds must stay in step with DataWedgeAPIClass.
    /// </summary>
    [Guid("A6ADEBDB-85A9-498C-9651-2A9B5F9512BE"), ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface IDataWedgeAPI
    {
        /// <summary>
        /// Dual and non-extensible, so callers can bind early through the vtable or late through
        /// these dispatch ids, and the COM object's dispatch interface adds no members at run time.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Start();

        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Stop();

        /// <summary>
        /// Enable and Disable share the bPersist parameter, and each returns the COM object's bool
        /// result.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Enable([In] bool bPersist);

        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Disable([In] bool bPersist);
    }
}


namespace DataWedgeLib
{
    /// <summary>
    /// The COM source interface of DataWedgeAPIClass. The event provider looks up its connection
    /// point by this Guid, and each sink helper implements it.
    /// </summary>
    [Guid("16B85EAC-4E4A-420A-A78E-2152F6DFED7F"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IDataWedgeAPIEvents
    {
        /// <summary>
        /// Because the interface is IDispatch-only, the source calls these through Invoke by
        /// dispatch id. Ids 1 to 3 select the method, not the declaration order.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnStart();

        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnStop();

        /// <summary>
        /// Dispatch id 3 is the only event that carries a payload, a BSTR marshalled to a managed
        /// string.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnData([In][MarshalAs(UnmanagedType.BStr)] string data);
    }
}

namespace DataWedgeLib
{
    /// <summary>
    /// The delegate signatures mirror the source methods exactly, so a sink helper can forward each
    /// call without converting anything.
    /// </summary>
    public delegate void _IDataWedgeAPIEvents_OnStartEventHandler();
}

namespace DataWedgeLib
{
    public delegate void _IDataWedgeAPIEvents_OnStopEventHandler();
}

namespace DataWedgeLib
{
    /// <summary>
    /// Handlers receive the same string the sink helper received in OnData.
    /// </summary>
    public delegate void _IDataWedgeAPIEvents_OnDataEventHandler(string data);
}

namespace DataWedgeLib
{
    /// <summary>
    /// The .NET events of _IDataWedgeAPIEvents. When a caller adds a handler to the COM object,
    /// the runtime finds the provider through ComEventInterface and creates it with that object.
    /// </summary>
    [ComEventInterface(typeof(_IDataWedgeAPIEvents), typeof(_IDataWedgeAPIEvents_EventProvider))]
    [ComVisible(false)]
    public interface _IDataWedgeAPIEvents_Event
    {
        /// <summary>
        /// The event names match the source interface's method names, so each event pairs with the
        /// callback of the same name. ComVisible(false) keeps this interface out of COM's view.
        /// </summary>
        event _IDataWedgeAPIEvents_OnStartEventHandler OnStart;

        event _IDataWedgeAPIEvents_OnStopEventHandler OnStop;

        event _IDataWedgeAPIEvents_OnDataEventHandler OnData;
    }
}

namespace DataWedgeLib
{
    /// <summary>
    /// The coclass interface: "new DataWedgeAPI()" creates a DataWedgeAPIClass COM object.
    /// </summary>
    [Guid("A6ADEBDB-85A9-498C-9651-2A9B5F9512BE"), ComImport, CoClass(typeof(DataWedgeAPIClass))]
    public interface DataWedgeAPI : IDataWedgeAPI, _IDataWedgeAPIEvents_Event
    {
    }
}

namespace DataWedgeLib
{
    internal sealed partial class _IDataWedgeAPIEvents_EventProvider
    {
        /// <summary>
        /// These are explicit implementations, reachable only through _IDataWedgeAPIEvents_Event.
        /// Each accessor forwards to this class's add_OnStart or remove_OnStart.
        /// </summary>
        event _IDataWedgeAPIEvents_OnStartEventHandler _IDataWedgeAPIEvents_Event.OnStart
        {
            add { this.add_OnStart(value); }
            remove { this.remove_OnStart(value); }
        }

        event _IDataWedgeAPIEvents_OnStopEventHandler _IDataWedgeAPIEvents_Event.OnStop
        {
            add { this.add_OnStop(value); }
            remove { this.remove_OnStop(value); }
        }

        /// <summary>
        /// The data event is routed the same way, through add_OnData and remove_OnData.
        /// </summary>
        event _IDataWedgeAPIEvents_OnDataEventHandler _IDataWedgeAPIEvents_Event.OnData
        {
            add { this.add_OnData(value); }
            remove { this.remove_OnData(value); }
        }

        /// <summary>
        /// Unadvises every stored sink helper and releases the connection point, under the same
        /// lock as add and remove. Like a finalizer, it lets no exception out.
        /// </summary>
        public void Finalize()
        {
            // Locking on this instance serializes teardown with anything else that locks the same
            // object.
            System.Threading.Monitor.Enter(this);
            try
            {
                // If no connection point was ever obtained, there is nothing to unadvise or
                // release, and the method only takes and drops the lock.
                if (this.m_ConnectionPoint != null)
                {
                    foreach (_IDataWedgeAPIEvents_SinkHelper _SinkHelper in this.m_aEventSinkHelpers)
                    {
                        // Unadvise uses each helper's own cookie, so every sink that was advised
                        // is detached separately. This must happen before the release below, while
                        // the connection point is still usable.
                        this.m_ConnectionPoint.Unadvise(_SinkHelper.m_dwCookie);
                    }
                    // Releasing the connection point decrements its runtime-callable wrapper's
                    // reference count once, after all the helpers are detached.
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Exiting in finally releases the lock even when Unadvise or the release throws,
                // and the empty catch has already swallowed that exception.
                System.Threading.Monitor.Exit(this);
            }
        }
    }
}
