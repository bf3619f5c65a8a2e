/*
 * Holds the device configuration as data-contract classes: DeviceSettings nests a PlayerOutput, a
 * CoreUISetup of UI switches and a CoreUser profile. The DataMember Order values set the sequence
 * in which members are serialized, and nested objects are created in constructors so a fresh
 * settings object can be read without null checks, except where noted.
 */
using CommonNetCore.UTILS;
using FluentFTP.Helpers;
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace CommonNetCore.Settings
{
    [Serializable]
    [DataContract]
    public class DeviceSettings : NotifyBase
    {
        [DataMember(Order = 1)]
        public OpMode OperationMode { get; set; }
        [DataMember(Order = 2)]
        public string ControlNetworkCardName { get; set; }
        [DataMember(Order = 3)]
        public string ControlNetworkCardMAC { get; set; }
        [DataMember(Order = 4)]
        public int DisplayOff { get; set; }
        [DataMember(Order = 6)]
        public PlayerOutput Output { get; set; }
        [DataMember(Order = 7)]
        public CoreUISetup CoreUISetup { get; set; }
        [DataMember(Order = 8)]
        public CoreUser UserSettings { get; set; }
        /// <summary>
        /// Creates the UI setup and user objects but not Output, which stays null until it is
        /// assigned or read from stored data. DataContractSerializer does not run constructors, so
        /// these defaults apply only to objects made with new.
        /// </summary>
        public DeviceSettings()
        {
            CoreUISetup = new CoreUISetup();
            UserSettings = new CoreUser();
        }
    }

    [Serializable]
    [DataContract]
    public class CoreUser()
    {
        [DataMember(Order = 1)]
        public string UserName { get; set; }
        [DataMember(Order = 2)]
        public string UserMail { get; set; }
        [DataMember(Order = 3)]
        public bool BetaUser { get; set; }
    } 


    [Serializable]
    [DataContract]
    public class PlayerOutput
    {
        [DataMember(Order = 1)]
        public int OutputLatency { get; set; }
        [DataMember(Order = 2)]
        public string OutputAudioPath { get; set; }
        [DataMember(Order = 3)]
        public string OutputDevice { get; set; }
        /// <summary>
        /// The defaults of 100 latency and an empty audio path apply only when the object is built
        /// in code; deserialized instances take whatever was stored.
        /// </summary>
        public PlayerOutput()
        {
            OutputLatency = 100;
            OutputAudioPath = "";
        }
    }

    [Serializable]
    [DataContract]
    public class CoreUISetup()
    {
        [DataMember(Order = 1)]
        public bool ThirdAppOnlyIcons { get; set; }
        [DataMember(Order = 2)]
        public bool HideIconWindowIfAppStarted { get; set; }
        [DataMember(Order = 3)]
        public bool CloseIconWindowIfAppClosed { get; set; }
        [DataMember(Order = 4)]
        public bool SurfaceAdminMode { get; set; }
        [DataMember(Order = 5)]
        public bool StartAppImmediately { get; set; }
    }
}
