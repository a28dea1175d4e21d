/*
 * Declares the hotel server's COM event contract: the destination kinds of a message, the sink
 * interface with its three events, one delegate per event, and the .NET event interface that
 * ComEventInterface ties to its provider type. The provider's explicit event accessors pass each
 * += and -= on to its add_ and remove_ methods. Its Finalize tears down the connection to the
 * server.
 */
namespace Hotel
{
    using System;
    using System.Runtime.InteropServices;

    public enum TipoDestMessaggio
    {
        Postazione,
        Orderman,
        Stampante,
        Kube,
        Cameriere
    }

    [ComImport]
    [Guid("73BD51E4-97F6-4D85-A296-2A552D2E4CC0")]
    public interface IHotelAutomationEvents
    {
        /// <summary>
        /// A handler answers by writing reply; the caller passes it by ref and reads back whatever
        /// the handlers left in it.
        /// </summary>
        void OnMessage(DateTime dt, int msgId, TipoDestMessaggio destType, int dest, string message, ref string reply, bool parsed, bool endForCpu);

        void OnQuit();

        void OnForceRefresh();
    }

    public delegate void IHotelAutomationEvents_OnMessageEventHandler(DateTime dt, int msgId, TipoDestMessaggio destType, int dest, string message, ref string reply, bool parsed, bool endForCpu);

    public delegate void IHotelAutomationEvents_OnQuitEventHandler();

    public delegate void IHotelAutomationEvents_OnForceRefreshEventHandler();

    /// <summary>
    /// The second type is the provider that gets created to back these events on an object; the
    /// Stubs.HotelServer finds it by reading this attribute through reflection.
    /// </summary>
    [ComEventInterface(typeof(IHotelAutomationEvents), typeof(IHotelAutomationEvents_EventProvider))]
    public interface IHotelAutomationEvents_Event
    {
        event IHotelAutomationEvents_OnMessageEventHandler OnMessage;

        event IHotelAutomationEvents_OnQuitEventHandler OnQuit;

        event IHotelAutomationEvents_OnForceRefreshEventHandler OnForceRefresh;
    }

    internal sealed partial class IHotelAutomationEvents_EventProvider
    {
        event IHotelAutomationEvents_OnMessageEventHandler IHotelAutomationEvents_Event.OnMessage
        {
            add { add_OnMessage(value); }
            remove { remove_OnMessage(value); }
        }

        event IHotelAutomationEvents_OnQuitEventHandler IHotelAutomationEvents_Event.OnQuit
        {
            add { add_OnQuit(value); }
            remove { remove_OnQuit(value); }
        }

        event IHotelAutomationEvents_OnForceRefreshEventHandler IHotelAutomationEvents_Event.OnForceRefresh
        {
            add { add_OnForceRefresh(value); }
            remove { remove_OnForceRefresh(value); }
        }

        // Called by Dispose: unadvises every sink, then releases the connection point and drops the list.
        void Finalize()
        {
            lock (this)
            {
                // A null connection point means the teardown already ran, so a repeat call returns
                // at once.
                if (m_ConnectionPoint == null)
                {
                    return;
                }
                foreach (IHotelAutomationEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                {
                    // Each sink is unadvised with the cookie its Advise returned, so the server
                    // stops calling it.
                    m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                }
                Marshal.ReleaseComObject(m_ConnectionPoint);
                // Clearing both fields is what makes the null check above stop a second teardown.
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }
    }
}
