/*
 * Wraps a raw SQL statement for QueryOLEObj.Execute, targeting the Azienda database unless another
 * HotelDBType is given.
 */
namespace Garverio.OLE.HotelAutomationWrap
{
    public class ExecuteOLEQuery : QueryOLEObj
    {
        public ExecuteOLEQuery(HotelAutomationObj haInstance, string sql)
            : base(haInstance, HotelDBType.Azienda, sql)
        {
        }

        public ExecuteOLEQuery(HotelAutomationObj haInstance, HotelDBType dbType, string sql)
            : base(haInstance, dbType, sql)
        {
        }
    }
}
