using System.Text.Json;

namespace CoreRemoteController.SRC.Models
{
    /// <summary>
    /// The client's own setup, kept as JSON in the app's data folder.
    /// </summary>
    public class ClientSetup
    {
        static string SetupFile => Path.Combine(FileSystem.Current.AppDataDirectory, "ClientSetup.json");

        /// <summary>
        /// IP address of the server the client was last connected to.
        /// </summary>
        public string LastConnectedServer { get; set; }

        public static ClientSetup Load()
        {
            try
            {
                if (File.Exists(SetupFile))
                {
                    return JsonSerializer.Deserialize<ClientSetup>(File.ReadAllText(SetupFile)) ?? new ClientSetup();
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ClientSetup load error : " + ex.Message);
            }
            return new ClientSetup();
        }

        public async Task SaveSetupAsync()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SetupFile));
            await File.WriteAllTextAsync(SetupFile, JsonSerializer.Serialize(this));
        }
    }
}
