/*
 * Builds SELECT and DELETE statements for a table by appending any conditions after WHERE, joined
 * by AND. For example, BuildSelectSQL("Camere", "Piano >= 1", "Prezzo < 150") gives "SELECT * FROM
 * Camere WHERE Piano >= 1 AND Prezzo < 150". With no conditions, the WHERE is left out.
 */
using System;

namespace Garverio.OLE.HotelAutomationWrap
{
    public static class OLEUtils
    {
        public static string BuildSelectSQL(string tableName, params string[] conditions)
        {
            return AddConditions("SELECT * FROM " + tableName, conditions);
        }

        public static string BuildDeleteSQL(string tableName, params string[] conditions)
        {
            return AddConditions("DELETE FROM " + tableName, conditions);
        }

        static string AddConditions(string sql, string[] conditions)
        {
            if (conditions.Length > 0) sql += " WHERE " + String.Join(" AND ", conditions);
            return sql;
        }
    }
}
