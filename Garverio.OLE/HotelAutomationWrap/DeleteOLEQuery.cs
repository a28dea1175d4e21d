/*
 * Builds a delete statement from a table name and condition strings through
 * OLEUtils.BuildDeleteSQL, and runs it with the inherited Execute; when no database type is given
 * it targets Azienda.
 */
namespace Garverio.OLE.HotelAutomationWrap
{
    public class DeleteOLEQuery : QueryOLEObj
    {
        public DeleteOLEQuery(HotelAutomationObj haInstance, string tableName, params string[] conditions)
            : base(haInstance, HotelDBType.Azienda, OLEUtils.BuildDeleteSQL(tableName, conditions))
        {
        }

        public DeleteOLEQuery(HotelAutomationObj haInstance, HotelDBType dbType, string tableName, params string[] conditions)
            : base(haInstance, dbType, OLEUtils.BuildDeleteSQL(tableName, conditions))
        {
        }
    }
}
