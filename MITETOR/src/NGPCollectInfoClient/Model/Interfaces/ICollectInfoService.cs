/*
 * Service contract: upload collected info, download a schema by URI, report the last send time.
 */
using System;

namespace MITETOR.NGPCollectInfoClient.Model.Interfaces
{
    public interface ICollectInfoService
    {
        DateTime LastTimeSent
        {
            get;
        }

        void UploadCollectedInfo( string info );

        string DownloadSchema( string uri );
    }
}
