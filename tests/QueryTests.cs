/*
 * Runs the query wrappers against a Stubs.HotelServer over two temporary SQLite files, a guest
 * table and a settings table, built afresh for each test and deleted by Dispose. The tests read
 * typed fields with defaults while moving through rows, locate rows, route a query to the
 * configuration database and expect the global one to be refused. They check deletes and updates
 * through the total of Nights, which starts at 3 + 1 + 5 = 9.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Garverio.OLE.HotelAutomationWrap;
using Garverio.OLE.Properties;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Garverio.OLE.Tests
{
    public class QueryTests : IDisposable
    {
        // QueryOLEObj's finalizer calls Marshal.ReleaseComObject, which throws here and would end the process.
        [ModuleInitializer]
        internal static void StartNoGCRegion()
        {
            // A module initializer runs before any test code in the assembly, so the region is in
            // place before the first query object exists.
            GC.TryStartNoGCRegion(64 * 1024 * 1024);
        }

        readonly string _aziendaFile = Path.GetTempFileName();
        readonly string _configFile = Path.GetTempFileName();
        readonly HotelAutomationObj _ha;

        public QueryTests()
        {
            Run(_aziendaFile, "CREATE TABLE Guests (Name TEXT, Nights INTEGER, Rate REAL, Note TEXT)");
            // Rossi's note is NULL and Verdi's is a single space; the tests read both with
            // defaults.
            Run(_aziendaFile, "INSERT INTO Guests VALUES ($p0, $p1, $p2, $p3)", "Rossi", 3, 80.456, null);
            Run(_aziendaFile, "INSERT INTO Guests VALUES ($p0, $p1, $p2, $p3)", "Bianchi", 1, 120.0, "Late");
            Run(_aziendaFile, "INSERT INTO Guests VALUES ($p0, $p1, $p2, $p3)", "Verdi", 5, 95.5, " ");
            Run(_configFile, "CREATE TABLE Settings (Name TEXT, Value TEXT)");
            Run(_configFile, "INSERT INTO Settings VALUES ($p0, $p1)", "Currency", "EUR");
            _ha = new HotelAutomationObj(new Stubs.HotelServer(ConnectionString(_aziendaFile), ConnectionString(_configFile)));
        }

        public void Dispose()
        {
            File.Delete(_aziendaFile);
            File.Delete(_configFile);
        }

        static string ConnectionString(string file)
        {
            // Pooling=False lets each connection release its file, so Dispose can delete both.
            return "Data Source=" + file + ";Pooling=False";
        }

        static void Run(string file, string sql, params object[] values)
        {
            using (var connection = new SqliteConnection(ConnectionString(file)))
            using (var command = new SqliteCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("$p" + i, values[i] ?? DBNull.Value);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        int TotalNights()
        {
            var query = new GenericOLEQuery(_ha, "SELECT SUM(Nights) AS Total FROM Guests");
            query.Open();
            return query.GetFieldValue("Total", 0);
        }

        [Fact]
        public void SelectWithConditionsWalksTheRowsAndReadsTypedFieldsWithDefaults()
        {
            // Rossi (3 nights, 80.456) and Verdi (5, 95.5) meet both conditions, while Bianchi has
            // 1 night, so the count is 2.
            var query = new SelectOLEQuery(_ha, "Guests", "Nights >= 2", "Rate < 100");
            query.Open();
            Assert.Equal(2, query.RecordCount());
            Assert.True(query.Bof());
            Assert.Equal("Rossi", query.GetFieldValue("Name", ""));
            Assert.Equal(3, query.GetFieldValue("Nights", 0));
            Assert.Equal(80.456, query.GetFieldValue("Rate", 0.0));
            // Rounded to 2 decimals, 80.456 becomes 80.46.
            Assert.Equal(80.46, query.GetFieldValue("Rate", 0.0, 2));
            Assert.Equal(80.456m, query.GetFieldValue("Rate", 0m));
            Assert.Equal("none", query.GetFieldValue("Note", "none"));
            // A NULL field gives the default for string and int alike.
            Assert.Equal(-1, query.GetFieldValue("Note", -1));
            query.Next();
            Assert.False(query.Bof());
            // On Verdi's row the blank note comes back as " " when read as a string, but gives the
            // defaults when read as double or decimal.
            Assert.Equal(" ", query.GetFieldValue("Note", "none"));
            Assert.Equal(-1.5, query.GetFieldValue("Note", -1.5));
            Assert.Equal(-2m, query.GetFieldValue("Note", -2m));
            query.Next();
            Assert.True(query.Eof());
            query.First();
            Assert.Equal("Rossi", query.GetFieldValue("Name", ""));
        }

        [Fact]
        public void LocateMovesToTheRowOrSaysThatNoneMatches()
        {
            var query = new SelectOLEQuery(_ha, "Guests");
            // Before Open, Locate returns false rather than throwing.
            Assert.False(query.Locate("Name", "Verdi"));
            query.Open();
            Assert.True(query.Locate("Name", "Verdi"));
            Assert.Equal(5, query.GetFieldValue("Nights", 0));
            Assert.False(query.Locate("Name", "Neri"));
            // An unknown field throws System.Exception itself, the exact type Assert.Throws needs.
            Assert.Throws<Exception>(() => query.Locate("Surname", "Verdi"));
        }

        [Fact]
        public void GenericQueryRunsItsSql()
        {
            Assert.Equal(9, TotalNights());
        }

        [Fact]
        public void ConfigQueryReadsTheConfigurationDatabaseAndGlobalIsRefused()
        {
            var query = new SelectOLEQuery(_ha, HotelDBType.Config, "Settings", "Name = 'Currency'");
            query.Open();
            Assert.Equal("EUR", query.GetFieldValue("Value", ""));
            var e = Assert.Throws<Exception>(() => new GenericOLEQuery(_ha, HotelDBType.Global, "SELECT 1").Open());
            // The error message starts with the resource text for a refused database operation.
            Assert.StartsWith(ResourcesData.ERR_DB_OPERATION_NOTALLOWED, e.Message);
        }

        [Fact]
        public void DeleteRemovesTheRowsThatMeetAllItsConditions()
        {
            // Only Bianchi (1 night, 120) meets both conditions: Rossi's rate is 80.456 and Verdi
            // has 5 nights, so the total drops from 9 to 8.
            new DeleteOLEQuery(_ha, "Guests", "Nights < 5", "Rate > 90").Execute();
            Assert.Equal(8, TotalNights());
        }

        [Fact]
        public void ExecuteRunsAStatement()
        {
            // One more night for each of the 3 guests raises the total from 9 to 12.
            new ExecuteOLEQuery(_ha, "UPDATE Guests SET Nights = Nights + 1").Execute();
            Assert.Equal(12, TotalNights());
        }
    }
}
