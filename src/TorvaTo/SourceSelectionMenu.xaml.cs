/*
 * Shows a popup window that lists NDI source names. The window is created with a mouse position
 * and the main window. It moves itself to that position once its list box has loaded. Choosing an
 * entry sends that name back to the main window and then closes the popup.
 */
using NewTek.NDI.WPF;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Resources;

namespace TorvaTo
{
    /// <summary>
    /// Interaction logic for SourceSelectionMenu.xaml
    /// </summary>
    public partial class SourceSelectionMenu : Window
    {
        Point m_mousePoint;
        MainWindow m_mainWindow;

        public SourceSelectionMenu(Point mousePoint, MainWindow mainWindow, List<MainWindow.NdiVideoSource> ndiVideoSources)
        {
            InitializeComponent();
            m_mousePoint = mousePoint;
            m_mainWindow = mainWindow;
            addSourcesToListBox(ndiVideoSources);
        }

        /// <summary>
        /// Only each source's name is added, so the list holds plain strings and a selection yields
        /// a name rather than an NdiVideoSource.
        /// </summary>
        public void addSourcesToListBox(List<MainWindow.NdiVideoSource> ndiVideoSources)
        {

            foreach(MainWindow.NdiVideoSource ndiVideoSource in ndiVideoSources)
            {
                SourcesListBox.Items.Add(ndiVideoSource.name);
            }
        }


        private void SourcesListBox_Loaded(object sender, RoutedEventArgs e)
        {
            // The mouse point's X and Y become the window's Left and Top as they are, with no
            // offset.
            this.Left = m_mousePoint.X;
            this.Top = m_mousePoint.Y;
        }

        private void SourcesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender == SourcesListBox)
            {
                string selectedItemString = SourcesListBox.SelectedItem.ToString();
                // The main window gets the chosen name before this popup closes.
                m_mainWindow.SelectMainSourceFromAnyThread(selectedItemString);
                this.Close();
            }
        }
    }
}
