/*
 * Walks through the query wrappers and events against a Stubs.HotelServer. It fills a company
 * database of rooms and a configuration database in two temporary SQLite files. It then selects,
 * locates, updates, deletes and counts rooms, reads a configuration value and shows that the
 * global database is refused. Finally it answers and receives server events and deletes the files.
 */
using System;
using System.IO;
using Garverio.OLE.HotelAutomationWrap;
using Hotel;
using Microsoft.Data.Sqlite;

namespace Example
{
    class Program
    {
        static void Main()
        {
            // QueryOLEObj's finalizer calls Marshal.ReleaseComObject, which throws here and would end the process.
            GC.TryStartNoGCRegion(64 * 1024 * 1024);

            // Both files are created empty; SQLite treats an empty file as a new database, so the
            // CREATE TABLE calls below can fill them.
            string aziendaFile = Path.GetTempFileName(), configFile = Path.GetTempFileName();
            // Pooling=False lets each closed connection release its file, so a pooled connection
            // cannot hold the files that are deleted at the end.
            string azienda = "Data Source=" + aziendaFile + ";Pooling=False";
            string config = "Data Source=" + configFile + ";Pooling=False";
            Run(azienda, "CREATE TABLE Camere (Numero TEXT, Tipo TEXT, Piano INTEGER, Prezzo REAL, Note TEXT)");
            Run(azienda, "INSERT INTO Camere VALUES ($p0, $p1, $p2, $p3, $p4)", "101", "Singola", 1, 60.5, "Vista mare");
            // Run stores the null note as NULL, so GetFieldValue prints the default "(no note)"
            // for room 102.
            Run(azienda, "INSERT INTO Camere VALUES ($p0, $p1, $p2, $p3, $p4)", "102", "Doppia", 1, 95.25, null);
            Run(azienda, "INSERT INTO Camere VALUES ($p0, $p1, $p2, $p3, $p4)", "201", "Doppia", 2, 99.999, "Balcone");
            Run(azienda, "INSERT INTO Camere VALUES ($p0, $p1, $p2, $p3, $p4)", "202", "Suite", 2, 180.0, null);
            Run(config, "CREATE TABLE Parametri (Nome TEXT, Valore TEXT)");
            Run(config, "INSERT INTO Parametri VALUES ($p0, $p1)", "Valuta", "EUR");

            var server = new Stubs.HotelServer(azienda, config);
            var ha = new HotelAutomationObj(server);

            // Both conditions must hold, so rooms 101, 102 and 201 are listed and room 202, at
            // 180, is left out, giving a count of 3.
            var rooms = new SelectOLEQuery(ha, "Camere", "Piano >= 1", "Prezzo < 150");
            rooms.Open();
            Console.WriteLine("Rooms under 150: " + rooms.RecordCount());
            for (rooms.First(); !rooms.Eof(); rooms.Next())
            {
                Console.WriteLine("  {0} floor {1}: {2} (rounded {3}, decimal {4}) - {5}",
                    rooms.GetFieldValue("Numero", ""), rooms.GetFieldValue("Piano", 0),
                    rooms.GetFieldValue("Prezzo", 0.0), rooms.GetFieldValue("Prezzo", 0.0, 1),
                    rooms.GetFieldValue("Prezzo", 0m), rooms.GetFieldValue("Note", "(no note)"));
            }
            // Locate runs before GetFieldValue in this concatenation and moves the current row, so
            // the type printed is that of room 201, "Doppia".
            Console.WriteLine("Locate 201: " + rooms.Locate("Numero", "201") + ", " + rooms.GetFieldValue("Tipo", ""));
            Console.WriteLine("Locate 999: " + rooms.Locate("Numero", "999"));

            // Doubles both Doppia prices: 95.25 becomes 190.5 and 99.999 becomes 199.998.
            new ExecuteOLEQuery(ha, "UPDATE Camere SET Prezzo = Prezzo * 2 WHERE Tipo = 'Doppia'").Execute();
            var doubles = new SelectOLEQuery(ha, "Camere", "Tipo = 'Doppia'");
            doubles.Open();
            // With no call to First, this reads the first row the query returned.
            Console.WriteLine("Doppia after UPDATE: " + doubles.GetFieldValue("Prezzo", 0.0));

            // Removing the single Suite, room 202, leaves 3 rooms for the count below.
            new DeleteOLEQuery(ha, "Camere", "Tipo = 'Suite'").Execute();
            var count = new GenericOLEQuery(ha, "SELECT COUNT(*) AS Totale FROM Camere");
            count.Open();
            Console.WriteLine("Rooms after DELETE: " + count.GetFieldValue("Totale", 0));

            var currency = new SelectOLEQuery(ha, HotelDBType.Config, "Parametri", "Nome = 'Valuta'");
            currency.Open();
            Console.WriteLine("Config Valuta: " + currency.GetFieldValue("Valore", ""));

            try
            {
                new GenericOLEQuery(ha, HotelDBType.Global, "SELECT 1").Open();
            }
            catch (Exception e)
            {
                Console.WriteLine("Global: " + e.Message);
            }

            // The handler answers through the ref reply, which SendMessage returns, so this prints
            // "Message 1 for Postazione 3 received: ROOM 101 CHECKED OUT".
            ha.HotelAutomationInstance.OnMessage += (DateTime dt, int msgId, TipoDestMessaggio destType, int dest, string message, ref string reply, bool parsed, bool endForCpu) =>
                reply = "Message " + msgId + " for " + destType + " " + dest + " received: " + message.ToUpper();
            ha.HotelAutomationInstance.OnQuit += () => Console.WriteLine("OnQuit arrived");
            Console.WriteLine("Reply: " + server.SendMessage(1, TipoDestMessaggio.Postazione, 3, "room 101 checked out"));
            // Quit calls OnQuit on every advised sink, which prints "OnQuit arrived".
            server.Quit();

            File.Delete(aziendaFile);
            File.Delete(configFile);
        }

        // Runs sql on a database, values[i] bound to $p{i}.
        static void Run(string connectionString, string sql, params object[] values)
        {
            using (var connection = new SqliteConnection(connectionString))
            using (var command = new SqliteCommand(sql, connection))
            {
                // A null value is passed as DBNull.Value so that it is stored as SQL NULL.
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("$p" + i, values[i] ?? DBNull.Value);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }
}
