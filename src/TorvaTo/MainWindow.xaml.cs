/*
 * Runs the main window. The constructor gates start-up on the licence checks, then shows the trial
 * notice or hides the activation controls. It then binds the device list, opens the favourites
 * store and shows its lists, and sets up the NDI finder and the headset toggle over the video
 * view. Storing a favourite writes the selected device to a table and reloads both lists. A
 * right-click snapshots the finder's sources for a menu, and SelectMainSourceFromAnyThread
 * connects the view to the source of a given name from that snapshot.
 */
using ElveVio;
using HelloWorld;
using NewTek.NDI;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace TorvaTo
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// One NDI source as the source selection menu lists it.
        /// </summary>
        public class NdiVideoSource
        {
            /// <summary>
            /// Copied from Source.Name when the menu is built; SelectMainSource finds the entry by
            /// this name.
            /// </summary>
            public string name;
            public Source source;
        }

        FindMeldeFen m_findMeldeFen;
        DbCreator m_dbCreator;
        Finder m_ndiFinder;
        List<NdiVideoSource> m_ndiVideoSources = new List<NdiVideoSource>();
        HeadsetImage m_headsetImage;

        public MainWindow()
        {
            InitializeComponent();

            // The licence comes first: nothing below starts without it.
            if (HWorld.DNA_MD5_Check() != (int)softworkz.DNA.DNA_STATUS.Protection_OK)
                Environment.Exit(0);
            if (HWorld.DNA_ProtectionOK_API() != (int)softworkz.DNA.DNA_STATUS.Protection_OK)
            {
                Hide();
                HWorld.DNA_ProtectionOK_SOURCE(this);
                if (HWorld.DNA_ProtectionOK_API() != (int)softworkz.DNA.DNA_STATUS.Protection_OK)
                    Environment.Exit(0);
            }

            if (softworkz.DNA.DNA_Param("EVAL_CODE") == "1")
            {
                // ParseExact throws a FormatException unless the value matches MM/dd/yyyy; the
                // notice then gives the day without padding, the full month name and the year.
                DateTime date = DateTime.ParseExact(softworkz.DNA.DNA_Param("EXPIRY_DATE"), "MM/dd/yyyy", null);
                trial.Content = "Free 14 day trial expires on " + date.Day + " " + date.ToString("MMMM") + " " + date.Year;
            }
            else
            {
                // Without an evaluation code the trial header and the act control are collapsed,
                // so they take no layout space.
                header.Visibility = Visibility.Collapsed;
                act.Visibility = Visibility.Collapsed;
            }

            m_findMeldeFen = new FindMeldeFen();
            Devices.ItemsSource = m_findMeldeFen.MeldeFens;

            // The order matters: the file and connection come before the tables, and
            // ShowFavourites reads tables that must already exist.
            m_dbCreator = new DbCreator();
            m_dbCreator.createDbFile();
            m_dbCreator.createDbConnection();
            m_dbCreator.createTables();
            ShowFavourites();

            m_ndiFinder = new Finder();
            m_headsetImage = new HeadsetImage(ReceiveViewer);
            m_headsetImage.Source = ToImageSource(Properties.Resources.Icon_Headset_White);
            m_headsetImage.MouseLeftButtonUp += HeadsetImage_MouseLeftButtonUp;
            Audio.Children.Add(m_headsetImage);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            m_findMeldeFen.Dispose();
            m_ndiFinder.Dispose();
        }

        private void Act_Click(object sender, RoutedEventArgs e)
        {
            Activation activation = new Activation(this);
            activation.Show();
        }

        private void Deactivate_Click(object sender, RoutedEventArgs e)
        {
            DeActivate deActivate = new DeActivate(softworkz.DNA.DNA_Param("ACTIVATION_CODE"));
            deActivate.Show();
        }

        /// <summary>
        /// The store hands back the same list on every call, so each list gets a copy.
        /// </summary>
        private void ShowFavourites()
        {
            FavouriteSources.ItemsSource = m_dbCreator.readSources("favSources").ToList();
            FavouriteDestinations.ItemsSource = m_dbCreator.readDestinations("favDestinations").ToList();
        }

        /// <summary>
        /// Stores the selected device; the table's unique host and address pair ignores a device
        /// that is already a favourite.
        /// </summary>
        private void StoreFavourite(string tableName)
        {
            MeldeFenNDI device = Devices.SelectedItem as MeldeFenNDI;
            // The as cast gives null when nothing is selected or the item is of another type, and
            // then nothing is stored.
            if (device == null)
                return;

            // Only the table name is spliced into the text; host and address travel as parameters,
            // so a name with a quote is stored as it is, and the reload below shows the new row.
            m_dbCreator.fillTable("INSERT OR IGNORE INTO " + tableName + " (Host_name, ip_address) VALUES (@host, @address)",
                new SQLiteParameter("@host", device.hostname), new SQLiteParameter("@address", device.ipAddress));
            ShowFavourites();
        }

        private void FavouriteSource_Click(object sender, RoutedEventArgs e)
        {
            StoreFavourite("favSources");
        }

        private void FavouriteDestination_Click(object sender, RoutedEventArgs e)
        {
            StoreFavourite("favDestinations");
        }

        private void ReceiveViewer_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Each right-click rebuilds the list from the finder's current sources and passes the
            // screen coordinates of the click to the menu.
            m_ndiVideoSources = m_ndiFinder.Sources.Select(s => new NdiVideoSource { name = s.Name, source = s }).ToList();
            SourceSelectionMenu menu = new SourceSelectionMenu(PointToScreen(e.GetPosition(this)), this, m_ndiVideoSources);
            menu.Show();
        }

        /// <summary>
        /// Marshals the choice onto the WPF dispatcher thread, so it may be called from any thread.
        /// </summary>
        public void SelectMainSourceFromAnyThread(string sourceName)
        {
            SelectMainSourceDelegate selectMainSourceDelegate = new SelectMainSourceDelegate(SelectMainSource);
            // Dispatcher.Invoke is synchronous: the calling thread waits until SelectMainSource
            // has run on the UI thread.
            Application.Current.Dispatcher.Invoke(selectMainSourceDelegate, sourceName);
        }

        private delegate void SelectMainSourceDelegate(string sourceName);

        private void SelectMainSource(string sourceName)
        {
            // The name must match one in the list from the last right-click; when several share
            // it, the first is taken.
            ReceiveViewer.ConnectedSource = m_ndiVideoSources.Find(s => s.name == sourceName).source;
        }

        private void HeadsetImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (ReceiveViewer.IsAudioEnabled)
            {
                m_headsetImage.headsetDisabled();
                m_headsetImage.Source = ToImageSource(Properties.Resources.Icon_Headset_White);
            }
            else
            {
                m_headsetImage.headsetEnabled();
                m_headsetImage.Source = ToImageSource(Properties.Resources.Icon_Headset_Green);
            }
        }

        /// <summary>
        /// Turns a resource bitmap into an image WPF can show.
        /// </summary>
        private static BitmapSource ToImageSource(System.Drawing.Bitmap bitmap)
        {
            MemoryStream stream = new MemoryStream();
            bitmap.Save(stream, ImageFormat.Png);
            // The stream is rewound so the decoder reads the PNG from its start; OnLoad decodes it
            // fully at creation, so the image does not depend on the stream afterwards.
            stream.Position = 0;
            return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
        }
    }
}
