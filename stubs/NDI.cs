// Stand-in for NewTek's NDI library and its WPF receive view: video over the network and its
// renderer can't be had here. The finder finds no sources, since there is no NDI network, there is
// no tally, and the view shows the connected source's name in place of video.
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace NewTek
{
    public static class NDIlib
    {
        public struct tally_t
        {
        }

        public static bool send_get_tally(IntPtr instance, ref tally_t tally, uint timeoutInMs)
        {
            return false;
        }
    }
}

namespace NewTek.NDI
{
    public class Source
    {
        public string Name { get; set; }
    }

    public class Finder : IDisposable
    {
        public ObservableCollection<Source> Sources { get; } = new ObservableCollection<Source>();

        public void Dispose()
        {
        }
    }
}

namespace NewTek.NDI.WPF
{
    public class ReceiveView : ContentControl
    {
        Source m_connectedSource;

        public bool IsAudioEnabled { get; set; }

        public Source ConnectedSource
        {
            get { return m_connectedSource; }
            set
            {
                m_connectedSource = value;
                Content = value == null ? null : value.Name;
            }
        }
    }
}
