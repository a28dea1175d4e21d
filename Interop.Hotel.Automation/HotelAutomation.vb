' The server's coclass interface and its query, with the members that Garverio.OLE calls.
' They are in VB because C# can neither declare parameterized properties such as QuerySQL(sql)
' nor read them, except from a ComImport interface of a referenced assembly.
Imports System.Runtime.InteropServices

Namespace Hotel

    <ComImport, Guid("5B0D6C2E-3F41-4C7A-9E1B-2D8A7F64C310")>
    Public Interface HotelAutomation
        Inherits IHotelAutomationEvents_Event

        ReadOnly Property QuerySQL(sql As String) As QuerySQL
        ReadOnly Property CfgQuerySQL(sql As String) As QuerySQL
    End Interface

    <ComImport, Guid("A8E3F1C4-6D27-4B95-8C0E-71F5B2D94A66")>
    Public Interface QuerySQL
        Function Locate(keyField As String, keyValue As Object) As Boolean
        Sub First()
        Sub [Next]()
        ReadOnly Property Bof As Boolean
        ReadOnly Property Eof As Boolean
        ReadOnly Property RecordCount As Integer
        ReadOnly Property Field(fieldName As String) As Object
    End Interface

End Namespace
