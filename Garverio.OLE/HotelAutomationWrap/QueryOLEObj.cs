/*
 * Holds a SQL statement, runs it through a HotelAutomation COM instance, and then exposes the
 * resulting Hotel.QuerySQL object for navigation and field reads. The constructors only store the
 * instance, the database type and the SQL; Execute fetches the query object by indexing QuerySQL
 * or CfgQuerySQL with the SQL text. First, Next, Bof, Eof, RecordCount and GetFieldValue use that
 * object directly, so Execute must run before them, while Locate returns false until it has. The
 * finalizer releases the COM query object.
 */
using Garverio.OLE.Properties;
using System;

namespace Garverio.OLE.HotelAutomationWrap
{
    public abstract class QueryOLEObj : BaseOLEObject
    {
        Hotel.HotelAutomation _haInstance;
        HotelDBType _dbType;
        Hotel.QuerySQL _qry;
        string _sql;

        public QueryOLEObj(Hotel.HotelAutomation haInstance, HotelDBType dbType, string sql)
        {
            _haInstance = haInstance;
            _dbType = dbType;
            _qry = null;

            _sql = sql;
        }

        public QueryOLEObj(HotelAutomationObj haObj, HotelDBType dbType, string sql)
        {
            _haInstance = haObj.HotelAutomationInstance;
            _dbType = dbType;
            _qry = null;

            _sql = sql;
        }

        ~QueryOLEObj()
        {
            // Release COM Obj
            if (_qry != null)  System.Runtime.InteropServices.Marshal.ReleaseComObject(_qry);
            _qry = null;
        }

        public bool Locate(string keyField, object keyValue)
        {
            if (_qry != null)
            {
                try
                {
                    // Any failure is rethrown as a plain Exception that carries only the original
                    // message.
                    return _qry.Locate(keyField, keyValue);
                }
                catch (Exception e)
                {
                    throw new Exception(e.Message);
                }
            }

            return false;
        }

        public void Execute()
        {
            switch (_dbType)
            {
                case HotelDBType.Azienda:
                    _qry = _haInstance.QuerySQL[_sql];
                    break;
                case HotelDBType.Config:
                    _qry = _haInstance.CfgQuerySQL[_sql];
                    break;
                default:
                    // Global, or any other value, is refused here.
                    throw new Exception(ResourcesData.ERR_DB_OPERATION_NOTALLOWED + " - QueryObj.Execute() - " + _dbType);
            }
        }

        public void First()
        {
            _qry.First();
        }

        public void Next()
        {
            _qry.Next();
        }

        public Boolean Bof()
        {
            return _qry.Bof;
        }

        public Boolean Eof()
        {
            return _qry.Eof;
        }

        public int RecordCount()
        {
            return _qry.RecordCount;
        }

        public string GetFieldValue(string fieldName, string defValue)
        {
            var value = _qry.Field[fieldName];
            // Convert.ToString turns DBNull into an empty string, so a DBNull field returns ""
            // rather than defValue.
            if (value != null) return Convert.ToString(value);
            return defValue;
        }

        public int GetFieldValue(string fieldName, int defValue)
        {
            var value = _qry.Field[fieldName];
            // Null or blank values give defValue. Other text must parse, or Convert throws, and a
            // numeric value such as 2.5 rounds to even (2).
            if ((value != null) && (Convert.ToString(value).Trim() != "")) return Convert.ToInt32(value);
            return defValue;
        }

        public double GetFieldValue(string fieldName, double defValue)
        {
            var value = _qry.Field[fieldName];
            if ((value != null) && (Convert.ToString(value).Trim() != "")) return Convert.ToDouble(value);
            return defValue;
        }

        public double GetFieldValue(string fieldName, double defValue, int nDecimals)
        {
            // Rounds the double that was read: 1.2367 with nDecimals 2 gives 1.24, and defValue is
            // also rounded when the field is empty.
            return Math.Round(GetFieldValue(fieldName, defValue), nDecimals);
        }

        public decimal GetFieldValue(string fieldName, decimal defValue)
        {
            var value = _qry.Field[fieldName];
            if ((value != null) && (Convert.ToString(value).Trim() != "")) return Convert.ToDecimal(value);
            return defValue;
        }
    }
}
