// Stand-in for the hotel program's COM automation server, a Windows program that can't be had
// here. It runs the queries on two SQLite databases (company and configuration).
using System;
using System.Collections.Generic;
using Hotel;
using Microsoft.Data.Sqlite;

namespace Stubs
{
    public class HotelServer : HotelAutomation
    {
        readonly string _aziendaConnectionString;
        readonly string _configConnectionString;

        public HotelServer(string aziendaConnectionString, string configConnectionString)
        {
            _aziendaConnectionString = aziendaConnectionString;
            _configConnectionString = configConnectionString;
        }

        public event IHotelAutomationEvents_OnMessageEventHandler OnMessage
        {
            add { throw new NotImplementedException(); }
            remove { throw new NotImplementedException(); }
        }

        public event IHotelAutomationEvents_OnQuitEventHandler OnQuit
        {
            add { throw new NotImplementedException(); }
            remove { throw new NotImplementedException(); }
        }

        public event IHotelAutomationEvents_OnForceRefreshEventHandler OnForceRefresh
        {
            add { throw new NotImplementedException(); }
            remove { throw new NotImplementedException(); }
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
