/*
 * Client entry point: send collected info and read its last send time.
 */
using System;

namespace MITETOR.NGPCollectInfoClient.Model.Interfaces
{
    public interface ICollectInfoModel
    {
        DateTime LastTimeSent
        {
            get;
        }

        void Send( string info );
    }
}
