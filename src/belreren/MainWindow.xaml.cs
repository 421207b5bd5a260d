/*
 * Loads settings when the window is built and saves them when it closes. On load, it builds an
 * Xtream or MAG client from the command-line arguments, fetches that client's categories and
 * navigates the frame to a LocalPlayer given both. Loading errors are appended to belreren.log in
 * the per-user application data folder and shown in a message box. Settings are kept in
 * settings.xml in the same folder.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows;
using System.Xml.Serialization;
using belreren.M3U.Mag;
using belreren.M3U.Xtream;
using belreren.Pages.VideoPlayer;

namespace belreren
{
    public partial class MainWindow : Window
    {
        private static readonly string DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "belreren");

        private readonly string[] _args;

        public MainWindow(string[] args)
        {
            InitializeComponent();
            _args = args;
            // Instance must be set before Closed fires, since Save serializes it.
            ConfigMng.Instance = ConfigMng.Load();
            Loaded += OnLoaded;
            Closed += delegate { ConfigMng.Save(); };
        }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                object client;
                IList categories;
                // Accepts exactly xtream <server> <user> <password> (4 args) or mag <portal> <mac>
                // (3 args); anything else shows the usage and closes the window.
                if (_args.Length == 4 && _args[0] == "xtream")
                {
                    XtreamClient xtream = new XtreamClient(_args[1], _args[2], _args[3]);
                    categories = await xtream.GetLiveCategoriesAsync();
                    client = xtream;
                }
                else if (_args.Length == 3 && _args[0] == "mag")
                {
                    MagClient mag = new MagClient(_args[1], _args[2]);
                    // The handshake comes first so that the genre request carries the token.
                    await mag.HandshakeAsync();
                    categories = await mag.GetGenresAsync();
                    client = mag;
                }
                else
                {
                    MessageBox.Show("Usage: belreren xtream <server-url> <user> <password> | mag <portal-url> <mac>");
                    Close();
                    return;
                }
                // The client is passed as a plain object, together with whichever category list it
                // produced.
                PlayerFrame.Navigate(new LocalPlayer(client, categories));
            }
            catch (Exception ex)
            {
                Log.Write(ex.ToString());
                MessageBox.Show(ex.Message);
            }
        }

        public static class Log
        {
            public static void Write(string message)
            {
                Directory.CreateDirectory(DataFolder);
                // Each call opens the log, writes one timestamped line and closes it again.
                using (StreamWriter writer = new StreamWriter(Path.Combine(DataFolder, "belreren.log").OpenAppend()))
                {
                    writer.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + message);
                }
            }
        }

        public class ConfigMng
        {
            private static readonly string FilePath = Path.Combine(DataFolder, "settings.xml");

            public static ConfigMng Instance;

            public string RecordingLocation { get; set; }

            public bool IsDigitalClock { get; set; }

            internal static ConfigMng Load()
            {
                if (!File.Exists(FilePath))
                {
                    // A missing file gives defaults: a null RecordingLocation and a false
                    // IsDigitalClock.
                    return new ConfigMng();
                }
                using (FileStream stream = FilePath.OpenRead())
                {
                    return (ConfigMng)new XmlSerializer(typeof(ConfigMng)).Deserialize(stream);
                }
            }

            internal static void Save()
            {
                Directory.CreateDirectory(DataFolder);
                using (FileStream stream = FilePath.OpenCreate())
                {
                    new XmlSerializer(typeof(ConfigMng)).Serialize(stream, Instance);
                }
            }
        }
    }
}
