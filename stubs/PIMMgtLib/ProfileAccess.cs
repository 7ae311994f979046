// Stand-in for PIMMgtLib, the product's COM profile database, which can't be had here.
// Only the members that the interpreter calls are present. The profiles are kept for real in
// Profiles.xml beside the running program: read on each call, written back by ModifyProfileByID.
// No file is a database with no profiles. errcode is 0 on success, 1 for an index out of range
// or an unknown profile id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace PIMMgtLib
{
    public struct tagProfileInfo
    {
        public string bstrIMEI;
        public string bstrModel;
        public string bstrMPTID;
        public string bstrName;
        public string bstrProfileID;
        public string bstrSN;
    }

    public class ProfileAccess
    {
        private static readonly string ProfilesPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Profiles.xml");
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(List<tagProfileInfo>), new XmlRootAttribute("Profiles"));

        public int GetNumOfProfiles(ref int errcode)
        {
            errcode = 0;
            return Load().Count;
        }

        public tagProfileInfo GetProfileByIndex(ref int errcode, int index)
        {
            List<tagProfileInfo> profiles = Load();
            if (index < 0 || index >= profiles.Count)
            {
                errcode = 1;
                return new tagProfileInfo();
            }
            errcode = 0;
            return profiles[index];
        }

        public void ModifyProfileByID(ref int errcode, string profileId, ref tagProfileInfo info)
        {
            List<tagProfileInfo> profiles = Load();
            int index = profiles.FindIndex(profile => profile.bstrProfileID == profileId);
            if (index < 0)
            {
                errcode = 1;
                return;
            }
            profiles[index] = info;
            using (FileStream stream = File.Create(ProfilesPath))
            {
                Serializer.Serialize(stream, profiles);
            }
            errcode = 0;
        }

        private static List<tagProfileInfo> Load()
        {
            if (!File.Exists(ProfilesPath))
            {
                return new List<tagProfileInfo>();
            }
            using (FileStream stream = File.OpenRead(ProfilesPath))
            {
                return (List<tagProfileInfo>)Serializer.Deserialize(stream);
            }
        }
    }
}
