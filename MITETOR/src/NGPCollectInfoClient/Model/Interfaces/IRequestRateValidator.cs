using System;

namespace MITETOR.NGPCollectInfoClient.Model.Interfaces
{
    /// <summary>
    /// Limits how often requests may be sent, with a normal gap and an extended gap.
    /// </summary>
    public interface IRequestRateValidator
    {
        // Defines the amount of time that has to pass between 2 subsequent requests
        double AllowedTimeBetweenRequests
        {
            get;
            set;
        }

        // Defines the amount of time that has to pass between 2 subsequent requests
        double ExtendedAllowedTimeBetweenRequests
        {
            get;
            set;
        }

        // Should use the extended of the normal allowed request rate
        bool UseExtendedAllowedTime
        {
            get;
            set;
        }

        // Time, when the last request was made
        DateTime LastRequestTime
        {
            get;
            set;
        }

        // Returns if the time between to subsequent requests was larger than AllowedTimeBetweenRequests
        bool WasAllowedTimeBetweenRequestsObeyed();
    }
}
