/*
 * Enumerations for destination, document, terminal and reservation kinds, for databases and for
 * print line styles.
 */
namespace Garverio.OLE.HotelAutomationWrap
{
    public enum GeriDestinationType
    {
        Postazione,
        Orderman,
        Stampante,
        Kube,
        Cameriere
    };

    public enum GeriDocumentType
    {
        Ricevuta,
        Fattura,
        Ddt,
        Proforma,
        Scontrino
    };

    public enum GeriTerminalType
    {
        P,
        O
    };

    public enum GeriReservationType
    {
        Ritiro,
        Consegna,
        Passante,
        Tavolo,
        ListaAttesa,
    };

    /// <summary>
    /// QueryOLEObj.Execute accepts only Azienda and Config; Global makes it throw.
    /// </summary>
    public enum HotelDBType
    {
        Azienda,
        Config,
        Global
    };

    /// <summary>
    /// Each value is a distinct bit, so styles combine with bitwise OR, as in Bold | Underline =
    /// 0x0A.
    /// </summary>
    public enum PrintLineType
    {
        NoPrint = 0x01,
        Bold = 0x02,
        Italic = 0x04,
        Underline = 0x08,
        DoubleHeight = 0x10,
    }
}
