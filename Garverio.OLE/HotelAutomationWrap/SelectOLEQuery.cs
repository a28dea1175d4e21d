/*
 * Builds a select statement from a table name and conditions through OLEUtils.BuildSelectSQL; Open
 * runs it, after which rows are read with the inherited navigation and field methods.
 */
namespace Garverio.OLE.HotelAutomationWrap
{
    public class SelectOLEQuery : QueryOLEObj
    {
        public SelectOLEQuery(HotelAutomationObj haInstance, string tableName, params string[] conditions)
            : base(haInstance, HotelDBType.Azienda, OLEUtils.BuildSelectSQL(tableName, conditions))
        {
        }

        public SelectOLEQuery(HotelAutomationObj haInstance, HotelDBType dbType, string tableName, params string[] conditions)
            : base(haInstance, dbType, OLEUtils.BuildSelectSQL(tableName, conditions))
        {
        }

        public void Open()
        {
            Execute();
        }
    }
}
