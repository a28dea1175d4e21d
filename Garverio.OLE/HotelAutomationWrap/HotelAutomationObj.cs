namespace Garverio.OLE.HotelAutomationWrap
{
    // The hotel program's automation server, connected to by the caller, for the queries to run on.
    public class HotelAutomationObj
    {
        Hotel.HotelAutomation _haInstance;

        public HotelAutomationObj(Hotel.HotelAutomation haInstance)
        {
            _haInstance = haInstance;
        }

        public Hotel.HotelAutomation HotelAutomationInstance
        {
            get { return _haInstance; }
        }
    }
}
