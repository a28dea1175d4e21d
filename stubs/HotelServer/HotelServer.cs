// Stand-in for the hotel program's COM automation server, a Windows program that can't be had
// here. It runs the queries on two SQLite databases (company and configuration), and hands its
// events to the sinks that the interop's event provider advises on it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Hotel;
using Microsoft.Data.Sqlite;

namespace Stubs
{
    public class HotelServer : HotelAutomation, IConnectionPointContainer, IConnectionPoint
    {
        const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);

        readonly string _aziendaConnectionString;
        readonly string _configConnectionString;
        readonly Dictionary<int, IHotelAutomationEvents> _sinks = new Dictionary<int, IHotelAutomationEvents>();
        int _lastCookie;
        IHotelAutomationEvents_Event _events;

        public HotelServer(string aziendaConnectionString, string configConnectionString)
        {
            _aziendaConnectionString = aziendaConnectionString;
            _configConnectionString = configConnectionString;
        }

        // Made on first use from the type that [ComEventInterface] names, as the runtime does on Windows.
        IHotelAutomationEvents_Event Events
        {
            get
            {
                if (_events == null)
                {
                    var attribute = typeof(IHotelAutomationEvents_Event).GetCustomAttribute<ComEventInterfaceAttribute>();
                    _events = (IHotelAutomationEvents_Event)Activator.CreateInstance(attribute.EventProvider, this);
                }
                return _events;
            }
        }

        public event IHotelAutomationEvents_OnMessageEventHandler OnMessage
        {
            add { Events.OnMessage += value; }
            remove { Events.OnMessage -= value; }
        }

        public event IHotelAutomationEvents_OnQuitEventHandler OnQuit
        {
            add { Events.OnQuit += value; }
            remove { Events.OnQuit -= value; }
        }

        public event IHotelAutomationEvents_OnForceRefreshEventHandler OnForceRefresh
        {
            add { Events.OnForceRefresh += value; }
            remove { Events.OnForceRefresh -= value; }
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(IHotelAutomationEvents).GUID) throw new COMException("No connection point for " + riid, CONNECT_E_NOCONNECTION);
            ppCP = this;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            pdwCookie = ++_lastCookie;
            _sinks.Add(pdwCookie, (IHotelAutomationEvents)pUnkSink);
        }

        /// <summary>
        /// An unknown cookie is ignored here, while a COM connection point's Unadvise fails with
        /// CONNECT_E_NOCONNECTION for it.
        /// </summary>
        public void Unadvise(int dwCookie)
        {
            _sinks.Remove(dwCookie);
        }

        /// <summary>
        /// This and the three members below throw NotImplementedException, where a COM connection
        /// point returns an enumerator, its interface ID or its container.
        /// </summary>
        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) => throw new NotImplementedException();

        public void GetConnectionInterface(out Guid pIID) => throw new NotImplementedException();

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) => throw new NotImplementedException();

        public void EnumConnections(out IEnumConnections ppEnum) => throw new NotImplementedException();

        // The server's side: each event goes to every advised sink.
        public string SendMessage(int msgId, TipoDestMessaggio destType, int dest, string message)
        {
            string reply = "";
            foreach (var sink in _sinks.Values.ToArray()) sink.OnMessage(DateTime.Now, msgId, destType, dest, message, ref reply, false, false);
            return reply;
        }

        public void Quit()
        {
            foreach (var sink in _sinks.Values.ToArray()) sink.OnQuit();
        }

        public void ForceRefresh()
        {
            foreach (var sink in _sinks.Values.ToArray()) sink.OnForceRefresh();
        }

        public QuerySQL get_QuerySQL(string sql)
        {
            return Run(_aziendaConnectionString, sql);
        }

        public QuerySQL get_CfgQuerySQL(string sql)
        {
            return Run(_configConnectionString, sql);
        }

        static QuerySQL Run(string connectionString, string sql)
        {
            using (var connection = new SqliteConnection(connectionString))
            {
                connection.Open();
                using (var command = new SqliteCommand(sql, connection))
                using (var reader = command.ExecuteReader())
                {
                    var query = new RowsQuery(reader.FieldCount);
                    for (int i = 0; i < reader.FieldCount; i++) query.Names[i] = reader.GetName(i);
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        query.Rows.Add(row);
                    }
                    return query;
                }
            }
        }

        // The rows that a statement read, and a position on them.
        class RowsQuery : QuerySQL
        {
            public readonly string[] Names;
            public readonly List<object[]> Rows = new List<object[]>();
            int _index;

            public RowsQuery(int fieldCount)
            {
                Names = new string[fieldCount];
            }

            public bool Bof => _index == 0;

            public bool Eof => _index >= Rows.Count;

            public int RecordCount => Rows.Count;

            public void First()
            {
                _index = 0;
            }

            public void Next()
            {
                _index++;
            }

            public object get_Field(string fieldName)
            {
                object value = Rows[_index][Ordinal(fieldName)];
                return value is DBNull ? null : value;
            }

            public bool Locate(string keyField, object keyValue)
            {
                int ordinal = Ordinal(keyField);
                int found = Rows.FindIndex(row => Convert.ToString(row[ordinal]) == Convert.ToString(keyValue));
                if (found >= 0) _index = found;
                return found >= 0;
            }

            int Ordinal(string fieldName)
            {
                int ordinal = Array.FindIndex(Names, name => String.Equals(name, fieldName, StringComparison.OrdinalIgnoreCase));
                if (ordinal < 0) throw new ArgumentException("Unknown field: " + fieldName, nameof(fieldName));
                return ordinal;
            }
        }
    }
}
