/*
 * Holds a four-part version string and its path, and derives a build date from the version's third
 * and fourth parts. BuildDate, BuildDateString and Descriptor are recomputed from Version through
 * GetBuildDateOFVersionString on every read, so they follow any change to Version.
 */
using CommonNetCore.Logwriter;
using System;
using System.Runtime.Serialization;

namespace CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice
{
    [DataContract]
    [Serializable]
    public class VersionDescriptor
    {
        /// <summary>
        /// Contructor
        /// </summary>
        public VersionDescriptor()
        {
            // These defaults parse cleanly: the zero parts decode to 1 January 2000, not to the
            // 1/1/1 fallback.
            Version = "0.0.0.0";
            VersionPath = "";
        }

        [DataMember(Order = 1)]
        public string Version { get; set; }

        [DataMember(Order = 2)]
        public string VersionPath { get; set; }

        /// <summary>
        /// Display descriptor
        /// </summary>
        public string Descriptor
        {
            get
            {
                return  "Server version : " + this.Version + " - Build Date : " + this.BuildDateString;
            }
        }

        /// <summary>
        /// Retreve build date of current version
        /// </summary>
        public DateTime BuildDate
        {
            get
            {
                return GetBuildDateOFVersionString(Version);
            }
        }

        /// <summary>
        /// retreive build date string of current version 
        /// </summary>
        public string BuildDateString
        {
            get
            {
                return BuildDate.ToShortDateString();
            }
        }

        /// <summary>
        /// Retreive build date form version string => see assembly version and versionning setup in solution
        /// </summary>
        public static DateTime GetBuildDateOFVersionString(string p_versionStr)
        {
            // This value is returned when parsing fails, for example on a null string, a
            // non-numeric part or fewer than four parts.
            DateTime buildDate = new DateTime(1, 1, 1);
            try
            {
                string[] _versionSplit = p_versionStr.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                // The third part counts days since 1 January 2000 and the fourth counts two-second
                // units: "1.0.8000.21600" gives 8000 days after that date, then 43200 seconds,
                // which is noon.
                int day = System.Convert.ToInt32(_versionSplit[2]);
                int secondes = System.Convert.ToInt32(_versionSplit[3]);

                DateTime baseDate = new DateTime(2000, 1, 1);
                baseDate = baseDate.AddDays(day);
                buildDate = baseDate.AddSeconds(secondes * 2); // seconds / 2
            }
            catch (Exception Ex)
            {
                // The failure is logged together with the input string and then swallowed, so
                // callers get the 1/1/1 fallback instead of an exception.
                Logger.WriteLog(Ex, "GetBuildDateOFVersionString - " + p_versionStr);
            }

            return buildDate;
        }
    }
}
