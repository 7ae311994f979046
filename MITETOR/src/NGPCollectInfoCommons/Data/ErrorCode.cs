/*
 * COM-visible status codes shared with script callers. Unknown is 0 and each following member
 * takes the next integer, so reordering changes the values.
 */
using System;
using System.Runtime.InteropServices;

namespace MITETOR.NGPCollectInfoCommons.Data
{
    [Guid( "40122B4C-4291-4840-B743-85B602A304CB" )]
    [ComVisible( true )]
    public enum ErrorCode : int
    {
        Unknown = 0,
        NoError,
        NamespaceMissing,
        InvalidXml,
        NoInternetConnection,
        XmlSchemaMissing,
        SecureConnectionRequired,
        SendingFailed,
        RequestRateExceeded,      // Don't send again
        FileSizeExceeded
    }
}
