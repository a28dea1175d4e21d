/*
 * Tests that handlers attached to a HotelAutomation's events are reached when the
 * Stubs.HotelServer fires them. A message handler's reply returns to the server, and quit and
 * refresh each reach only their own handlers. A removed handler is no longer called.
 */
using System;
using System.Collections.Generic;
using Hotel;
using Xunit;

namespace Garverio.OLE.Tests
{
    // Through a HotelAutomation's own events, which the interop's event provider and sink helper carry.
    public class EventTests
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test has its own server and its own
        /// advised sinks; the in-memory databases are not queried here.
        /// </summary>
        readonly Stubs.HotelServer _server = new Stubs.HotelServer("Data Source=:memory:", "Data Source=:memory:");

        HotelAutomation Automation
        {
            get { return _server; }
        }

        [Fact]
        public void HandlersReplyGoesBackToTheServer()
        {
            Automation.OnMessage += (DateTime dt, int msgId, TipoDestMessaggio destType, int dest, string message, ref string reply, bool parsed, bool endForCpu) =>
                reply = msgId + " " + destType + " " + dest + " " + message;
            Automation.OnQuit += () => { };
            // The destination type prints by its enum name, giving "7 Stampante 2 ping".
            Assert.Equal("7 Stampante 2 ping", _server.SendMessage(7, TipoDestMessaggio.Stampante, 2, "ping"));
        }

        [Fact]
        public void QuitAndForceRefreshReachTheirOwnHandlers()
        {
            int quits = 0, refreshes = 0;
            Automation.OnQuit += () => quits++;
            Automation.OnForceRefresh += () => refreshes++;
            _server.Quit();
            _server.ForceRefresh();
            _server.ForceRefresh();
            Assert.Equal(1, quits);
            Assert.Equal(2, refreshes);
        }

        [Fact]
        public void AfterOneOfTwoHandlersIsRemovedOnlyTheOtherIsCalled()
        {
            var calls = new List<string>();
            IHotelAutomationEvents_OnQuitEventHandler first = () => calls.Add("first");
            IHotelAutomationEvents_OnQuitEventHandler second = () => calls.Add("second");
            Automation.OnQuit += first;
            Automation.OnQuit += second;
            // Only first is removed, so Quit leaves just "second" in the list.
            Automation.OnQuit -= first;
            _server.Quit();
            Assert.Equal(new[] { "second" }, calls);
        }
    }
}
