/*
 * Routes calls that a COM object makes on its IHotelAutomationEvents connection point to managed
 * delegates. The provider wraps an object that implements IConnectionPointContainer. The first
 * handler added looks up the connection point, and every add creates a fresh sink helper, advises
 * it on that point and stores the returned cookie inside it. The sink forwards each incoming call
 * to the one delegate it holds and drops calls for which it holds none. Removing a handler
 * unadvises the first matching sink and releases the connection point once the last sink is gone.
 * Every add and remove locks on the provider instance.
 */
namespace Hotel
{
    using System;
    using System.Runtime.InteropServices;
    using System.Collections;
    using System.Security.Permissions;

    /// <summary>
    /// Object passed to the connection point as the event receiver. Each instance carries a single
    /// handler and the cookie of its own Advise connection.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class IHotelAutomationEvents_SinkHelper : IHotelAutomationEvents
    {

        /// <summary>
        /// The provider sets only one of the three delegate fields on each instance. The other two
        /// stay null, so events of those kinds are ignored by this sink.
        /// </summary>
        public IHotelAutomationEvents_OnMessageEventHandler m_OnMessageDelegate;

        public IHotelAutomationEvents_OnQuitEventHandler m_OnQuitDelegate;

        public IHotelAutomationEvents_OnForceRefreshEventHandler m_OnForceRefreshDelegate;

        /// <summary>
        /// Cookie returned by Advise. Unadvise needs it to disconnect exactly this sink; it stays 0
        /// until Advise writes it.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Whatever the handler assigns to reply flows back to the caller of OnMessage. With no
        /// handler, reply is returned unchanged.
        /// </summary>
        public void OnMessage(System.DateTime dt, int msgId, TipoDestMessaggio destType, int dest, string message, ref string reply, bool parsed, bool endForCpu)
        {
            if (m_OnMessageDelegate != null)
            {
                m_OnMessageDelegate(dt, msgId, destType, dest, message, ref reply, parsed, endForCpu);
            }
        }

        public void OnQuit()
        {
            if (m_OnQuitDelegate != null)
            {
                m_OnQuitDelegate();
            }
        }

        public void OnForceRefresh()
        {
            if (m_OnForceRefreshDelegate != null)
            {
                m_OnForceRefreshDelegate();
            }
        }

        internal IHotelAutomationEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnMessageDelegate = null;
            m_OnQuitDelegate = null;
            m_OnForceRefreshDelegate = null;
        }

    }

    internal sealed partial class IHotelAutomationEvents_EventProvider : IHotelAutomationEvents_Event, System.IDisposable
    {

        /// <summary>
        /// Set only by the constructor, and must be non-null before Init runs.
        /// </summary>
        System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// Holds one sink per added handler. It is null before the first add and again after the
        /// last sink is removed.
        /// </summary>
        System.Collections.ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Null means either not yet looked up or already released. Each add checks it to decide
        /// whether Init must run again.
        /// </summary>
        System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Finds the connection point by the GUID of the events interface and starts a new, empty
        /// sink list. Any old list is replaced, which is why it runs only while the connection
        /// point is null.
        /// </summary>
        void Init()
        {
            System.Guid eventsInterfaceId = typeof(IHotelAutomationEvents).GUID;
            m_ConnectionPointContainer.FindConnectionPoint(ref eventsInterfaceId, out m_ConnectionPoint);
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        public void add_OnMessage(IHotelAutomationEvents_OnMessageEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    this.Init();
                }
                Hotel.IHotelAutomationEvents_SinkHelper sinkHelper = new Hotel.IHotelAutomationEvents_SinkHelper();
                // Advise happens before the delegate is assigned, so a call arriving in between
                // finds a null delegate and is ignored. If Advise throws, the sink is never added
                // to the list.
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                sinkHelper.m_OnMessageDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Delegate equality compares target and method, so a separate but equal delegate instance
        /// still matches. Only the first match is removed, so a handler added twice needs two
        /// removes. An unknown handler changes nothing.
        /// </summary>
        public void remove_OnMessage(IHotelAutomationEvents_OnMessageEventHandler handler)
        {
            lock (this)
            {
                int count;
                int index;
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                count = m_aEventSinkHelpers.Count;
                index = 0;
                if (0 >= count)
                {
                    return;
                }
                do
                {
                    Hotel.IHotelAutomationEvents_SinkHelper sinkHelper = (IHotelAutomationEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if (sinkHelper.m_OnMessageDelegate != null && sinkHelper.m_OnMessageDelegate.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // count was read before RemoveAt, so count <= 1 means the list just
                        // emptied. With one sink, count is 1 and the point is released; with two
                        // sinks, count is 2 and the point is kept.
                        if (count <= 1)
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        // RemoveAt shifts later entries down, so the loop stops here rather than
                        // walking on with a stale count.
                        break;
                    }
                    index = index + 1;
                }
                while (index < count);
            }
        }

        /// <summary>
        /// Works like add_OnMessage but stores the handler in the quit delegate, giving it its own
        /// separate connection.
        /// </summary>
        public void add_OnQuit(IHotelAutomationEvents_OnQuitEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    this.Init();
                }
                Hotel.IHotelAutomationEvents_SinkHelper sinkHelper = new Hotel.IHotelAutomationEvents_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                sinkHelper.m_OnQuitDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Matches on the quit delegate only, so sinks created for other events are never removed
        /// here.
        /// </summary>
        public void remove_OnQuit(IHotelAutomationEvents_OnQuitEventHandler handler)
        {
            lock (this)
            {
                int count;
                int index;
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                count = m_aEventSinkHelpers.Count;
                index = 0;
                if (0 >= count)
                {
                    return;
                }
                do
                {
                    Hotel.IHotelAutomationEvents_SinkHelper sinkHelper = (IHotelAutomationEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if (sinkHelper.m_OnQuitDelegate != null && sinkHelper.m_OnQuitDelegate.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if (count <= 1)
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                    index = index + 1;
                }
                while (index < count);
            }
        }

        /// <summary>
        /// Same sequence as the other adds, for the force-refresh delegate.
        /// </summary>
        public void add_OnForceRefresh(IHotelAutomationEvents_OnForceRefreshEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    this.Init();
                }
                Hotel.IHotelAutomationEvents_SinkHelper sinkHelper = new Hotel.IHotelAutomationEvents_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                sinkHelper.m_OnForceRefreshDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Matches on the force-refresh delegate only. It releases the shared connection point when
        /// the list empties, even if that last sink was the only one left.
        /// </summary>
        public void remove_OnForceRefresh(IHotelAutomationEvents_OnForceRefreshEventHandler handler)
        {
            lock (this)
            {
                int count;
                int index;
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                count = m_aEventSinkHelpers.Count;
                index = 0;
                if (0 >= count)
                {
                    return;
                }
                do
                {
                    Hotel.IHotelAutomationEvents_SinkHelper sinkHelper = (IHotelAutomationEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if (sinkHelper.m_OnForceRefreshDelegate != null && sinkHelper.m_OnForceRefreshDelegate.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if (count <= 1)
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                    index = index + 1;
                }
                while (index < count);
            }
        }

        /// <summary>
        /// The cast throws if the object does not implement IConnectionPointContainer. No
        /// connection is made until the first handler is added.
        /// </summary>
        public IHotelAutomationEvents_EventProvider(object connectionPointContainer)
        {
            m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)connectionPointContainer;
        }

        /// <summary>
        /// Calls Finalize directly, then tells the garbage collector not to call it again for this
        /// instance.
        /// </summary>
        public void Dispose()
        {
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }

    }

}
