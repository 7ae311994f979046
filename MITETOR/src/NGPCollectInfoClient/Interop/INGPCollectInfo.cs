using System;
using System.Runtime.InteropServices;

using MITETOR.NGPCollectInfoCommons.Data;

namespace MITETOR.NGPCollectInfoClient.Interop
{
    /// <summary>
    /// Interface used to expose the .NET component to consuming platforms (like MSIE).
    /// </summary>
    [Guid( "9F4EE696-92BE-4715-A618-963F81ABEE7A" )]
    [InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
    [ComVisible( true )]
    public interface INGPCollectInfo
    {
        /// <summary>
        /// Exposed to COM clients such as script in the browser.
        /// </summary>
        DateTime LastTimeSent
        {
            get;
        }

        string LastErrorMessage
        {
            get;
        }

        /// <summary>
        /// The error code comes back through an out parameter instead of an exception crossing COM.
        /// </summary>
        void Send( string infoXml, out ErrorCode errorCode );
    }
}
