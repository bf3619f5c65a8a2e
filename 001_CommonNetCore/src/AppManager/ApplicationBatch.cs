using CommunityToolkit.Mvvm.ComponentModel;
using System.Runtime.Serialization;
using CommonNetCore.CommunicationInterfaces.GRPCServices.Settings;

namespace CommonNetCore.AppManager
{
    [DataContract]
    [Serializable()]
    public partial class ApplicationBatch : ObservableObject, ISelectableProperty
    {
        /// <summary>
        /// A batch descriptálása a fő UI-ban vagy a freeOptionsban megjelenő szöveg
        /// </summary>
        [DataMember(Order = 1)]
        public string BatchDescriptor { get; set; }
        /// <summary>
        /// A batch neve. ami meghatározza, hogy melyik appban vagyunk
        /// </summary>
        [DataMember(Order = 2)]
        public string Name { get; set; }

        private string m_UIName;

        /// <summary>
        /// A batch neve, ami megjelenik a UI-on ha nincs megadva akkor a Name-t jeleníti meg
        /// </summary>
        [DataMember(Order = 3)]
        public string UIName
        {
            get
            {
                if (!string.IsNullOrEmpty(m_UIName)) return m_UIName;
                else return Name;
            }
            set { m_UIName = value; }
        }
        /// <summary>
        /// A batch ikonja
        /// </summary>
        [DataMember(Order = 4)]
        public string IconURL { get; set; }
        /// <summary>
        /// A batch szines ikonja  (többnyire png)
        /// </summary>
        [DataMember(Order = 5)]
        public string IconColoredURL { get; set; }
        /// <summary>
        /// Az indítási szám. Ami meghatározza az sorrendet
        /// </summary>
        [DataMember(Order = 6)]
        public int StartNumber { get; set; }
        /// <summary>
        /// A kívülről betöltött ikon SKIA byte[]
        /// </summary>
        [DataMember(Order = 7)]
        public byte[] ByteIcon { get; set; }
        /// <summary>
        /// A kívülről betöltött ikon szélessége
        /// </summary>
        [DataMember(Order = 8)]
        public int Width { get; set; }
        /// <summary>
        /// A kívülről betöltött ikon magassága
        /// </summary>
        [DataMember(Order = 9)]
        public int Height { get; set; }
        /// <summary>
        /// A kívülről betöltött ikon pixelformátuma
        /// </summary>
        [DataMember(Order = 10)]
        public int Pixelformat { get; set; }
        //Az Appokat tartalmazza
        [DataMember(Order = 11)]
        public List<ApplicationDescriptor> Batch { get; set; }
        /// <summary>
        /// Azt tartalmazza hogyha release van-e mul ikon betöltve
        /// </summary>
        [DataMember(Order = 12)]
        public bool LinkedBatch { get; set; } = false;
        /// <summary>
        /// A UI-ba betöltött Linkelt(Letöltött) Releasehez tartozó ikon telje üzemben
        /// </summary>
        [DataMember(Order = 13)]
        public byte[] LinkedByteIcon { get; set; }
        /// <summary>
        /// A bacih verziója
        /// </summary>
        public string Version
        {
            get
            {
                return Batch.FirstOrDefault()?.Version ?? "0.0.0.0";
            }
        }
        [ObservableProperty]
        private bool m_IsSelected = false;
        [ObservableProperty]
        public string m_UpdateVersion;
        /// <summary>
        /// A Constructroa
        /// </summary>
        public ApplicationBatch()
        {
            Batch = new List<ApplicationDescriptor>();
            Name = "";
            UIName = "";

        }
        /// <summary>
        /// Paraméteres konstruktor
        /// </summary>
        /// <param name="p_Name">A batch neve</param>
        public ApplicationBatch(string p_Name, string p_UIName = "")
        {
            Batch = new List<ApplicationDescriptor>();
            Name = p_Name;
            UIName = p_UIName;

        }
        /// <summary>
        /// Megnézi hogy a batchen belül van-e videólejátszó
        /// </summary>
        /// <returns>Ha van akkor igaess</returns>
        public bool IsVideoBatch()
        {
            bool isVideo = false;
            if (Batch != null && Batch.Count > 0)
            {
                foreach (ApplicationDescriptor app in Batch)
                {
                    isVideo = app.IsVideoPlayer;
                    if (isVideo) break;
                }
            }
            return isVideo;
        }
        /// <summary>
        /// A Batchen belüls az egyik Appnak visszaadja a referenciáját név alapján
        /// </summary>
        /// <param name="name">Az App neve</param>
        /// <returns>Az app vagy Null ha nem találta</returns>
        public ApplicationDescriptor GetApp(string name)
        {
            return Batch.Where(a => a.Name == name).FirstOrDefault();
        }
        /// <summary>
        /// Megnézi hogy a batchen belül van-e olyan app ami weboldal
        /// </summary>
        /// <returns>Ha van akkor igaess</returns>
        public bool IsWebApp()
        {
            bool isWebApp = false;
            if (Batch != null && Batch.Count > 0)
            {
                foreach (ApplicationDescriptor app in Batch)
                {
                    isWebApp = app.IsWebApp;
                    if (isWebApp) break;
                }
            }
            return isWebApp;
        }

    }
}
