/*
 * Declares an empty abstract base class with no members of its own.
 */
namespace Garverio.OLE.HotelAutomationWrap
{
    public abstract class BaseOLEObject
    {
    }
}
