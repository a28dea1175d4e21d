/*
 * Wraps raw SQL like ExecuteOLEQuery, defaulting to the Azienda database, and adds Open, which
 * runs the statement so its rows can be read through QueryOLEObj.
 */
namespace Garverio.OLE.HotelAutomationWrap
{
    public class GenericOLEQuery : QueryOLEObj
    {
        public GenericOLEQuery(HotelAutomationObj haInstance, string sql)
            : base(haInstance, HotelDBType.Azienda, sql)
        {
        }

        public GenericOLEQuery(HotelAutomationObj haInstance, HotelDBType dbType, string sql)
            : base(haInstance, dbType, sql)
        {
        }

        public void Open()
        {
            Execute();
        }
    }
}
