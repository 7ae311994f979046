/*
 * Small value types that carry setting values through the merge and insert steps, plus the old and
 * new sets of backup reminder spans.
 */
using System;

namespace ConfigurationInterpreter{
	internal struct BackupReminder
	{
		internal string Span;
	}

    internal struct LastDeviceVolumeType
    {
        internal string LastDeviceVolume;
    }

    /// <summary>
    /// As a struct it is compared by field values, so a list removes the entry whose two names
    /// match.
    /// </summary>
    internal struct LastUsedProfile
    {
        internal String OriginalUserdProfile;
        internal String UpdatedUserdProfile;
    }

    internal struct Location
    {
        internal string NewLocation;
        internal string OldLocation;
    }

    internal enum NewRemindSpan
    { 
        Weekly,
        Monthly
    }

    internal enum OldRemindSpan
    {
        Daily,
        Weekly,
        Monthly,
        Yearly
    }

}//end of namespace
