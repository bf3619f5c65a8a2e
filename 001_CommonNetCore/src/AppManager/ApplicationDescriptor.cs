using CommonNetCore.AppManager.Apps;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace CommonNetCore.AppManager
{
    [DataContract]
    [Serializable()]
    public class ApplicationDescriptor
    {
        /// <summary>
        /// Az Appok neve
        /// </summary>
        [DataMember(Order = 1)]
        public string Name { get; set; }
        /// <summary>
        /// Az Appok MSStore-bur lecserélt neve
        /// </summary>
        [DataMember(Order = 2)]
        public string MsStoreName { get; set; }

        private string m_UIName { get; set; }
        /// <summary>
        /// Az Appok neve a UI-ban megjelenő
        /// </summary>
        [DataMember(Order = 3)]
        public string UIName
        {
            get
            {
                if (!string.IsNullOrEmpty(m_UIName)) return m_UIName;
                else return Name;
            }
            set
            {
                m_UIName = value;
            }
        }
        /// <summary>
        /// Az Appok tüzetes leírása
        /// </summary>
        [DataMember(Order = 4)]
        public string Description { get; set; }
        /// <summary>
        /// Az Appok elérési útválasztéka
        /// </summary>
        [DataMember(Order = 5)]
        public string Path { get; set; }
        /// <summary>
        /// Mennyit vár neki ha kritikus lenne az indítása
        /// </summary>
        [DataMember(Order = 6)]
        public int WaitToStart { get; set; }
        /// <summary>
        /// Hanyadik indítási listaosszeg tartozik hozzá
        /// </summary>
        [DataMember(Order = 7)]
        public int StartNumber { get; set; }
        /// <summary>
        /// Az Appnak milyen CPU affinity legyen beálítva
        /// </summary>
        [DataMember(Order = 8)]
        public int CPUAffinity { get; set; }
        /// <summary>
        /// Az Appnak milyen priority legyen beállítva
        /// </summary>
        [DataMember(Order = 9)]
        public ProcessPriorityClass Priority { get; set; }
        /// <summary>
        /// Az apphoz bekategorizált processz amit figyelni kell
        /// </summary>
        [DataMember(Order = 10)]
        public string ProcessName { get; set; }
        /// <summary>
        /// MS Store-ból fut
        /// </summary>
        [DataMember(Order = 11)]
        public bool IsMSStoreApp { get; set; }
        /// <summary>
        /// Ha linkel UyarmaResolver.exe segítcével akkor azt fogja megcserélni a path-ban. 
        /// </summary>
        [DataMember(Order = 12)]
        public string PathFromLink { get; set; }
        /// <summary>
        /// Töröljő string az uninstallhoz
        /// </summary>
        [DataMember(Order = 13)]
        public string UninstallString { get; set; }
        /// <summary>
        /// Az installálás argumetumai. csak futórendszerben tároljuk
        /// </summary>
        [DataMember(Order = 14)]
        public string InstallStringArguments { get; set; }
        /// <summary>
        /// Az App verziója
        /// </summary>
        [DataMember(Order = 15)]
        public string Version { get; set; }

        [DataMember(Order = 16)]
        public bool IsVideoPlayer { get; set; }
        [DataMember(Order = 17)]
        public BaseApplicationSetup ApplicationSetup { get; set; }
        [DataMember(Order = 18)]
        public string QuietUninstallString { get; set; }
        [DataMember(Order = 19)]
        public bool IsWebApp { get; set; }

        public ApplicationBatch Parent { get; set; } = null;
        public string RunStringArguments { get; set; }

        public ApplicationDescriptor()
        {
            Name = "";
            Description = "";
            Path = "";
            WaitToStart = 0;
            CPUAffinity = 0b11111111;
            Priority = ProcessPriorityClass.Normal;
            StartNumber = 1;
            IsMSStoreApp = false;
            Version = "1.0.0.0";
        }

        public override string ToString()
        {
            return UIName;
        }

    }
}
