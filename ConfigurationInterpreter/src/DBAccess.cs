using System;

namespace ConfigurationInterpreter
{
    /// <summary>
    /// Opens the profile database through PIMMgtLib's profile access object; Close releases it.
    /// </summary>
    internal class DBAccess
    {
        private PIMMgtLib.ProfileAccess profileAccess = new PIMMgtLib.ProfileAccess();

        internal PIMMgtLib.ProfileAccess ProfileAccess
        {
            get { return profileAccess; }
        }

        internal void Close()
        {
            profileAccess = null;
        }
    }
}
