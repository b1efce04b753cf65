/*
 * Defines Image subclasses that carry extra data alongside the picture they show. Most hold a host
 * name and address, and some also hold a port, a wrap panel, a stack panel or other images, all as
 * plain settable properties that these classes never read themselves. HeadsetImage instead wraps
 * an NDI ReceiveView and switches its audio on or off.
 */
using NewTek.NDI.WPF;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TorvaTo
{
    class HeadsetImage : Image
    {
        /// <summary>
        /// Set only by the constructor and never replaced, so both headset methods act on the same
        /// viewer.
        /// </summary>
        ReceiveView m_ndiReceiveViewer;
        public HeadsetImage(ReceiveView ndiReceiveViewer)
        {
            m_ndiReceiveViewer = ndiReceiveViewer;
        }
        /// <summary>
        /// Turns audio on for the wrapped viewer, then fills a default NDI tally_t through
        /// send_get_tally with IntPtr.Zero as the instance and 0 as the last argument.
        /// </summary>
        public void headsetEnabled()
        {
            m_ndiReceiveViewer.IsAudioEnabled = true;
            NewTek.NDIlib.tally_t state = default(NewTek.NDIlib.tally_t);
            NewTek.NDIlib.send_get_tally(IntPtr.Zero, ref state, 0);

        }
        public void headsetDisabled()
        {
            m_ndiReceiveViewer.IsAudioEnabled = false;
        }
    }

    class SettingsImage : Image
    {
        public string IpAddress { get; set; }
        public string HostName { get; set; }
    }

    class Refresh : Image
    {
        public string IpAddress { get; set; }
        public string HostName { get; set; }
        /// <summary>
        /// The port is an Int32 here, as in ImageIcon and Group_Selected.
        /// </summary>
        public Int32 PortNumber { get; set; }
    }



    class AddImage : Image
    {
        public string IpAddress { get; set; }
        public string HostName { get; set; }
        public WrapPanel Group_wrap { get; set; }
    }

    class ImageIcon : Image
    {
        public string IpAddress { get; set; }
        public string HostName { get; set; }
        public Int32 PortNumber { get; set; }
        public WrapPanel Group_wrap { get; set; }
        public string Group_Num { get; set; }
        public Image add { get; set; }
        public StackPanel Panel { get; set; }
    }

    class CloseGroupImage : Image
    {
        public string IpAddress { get; set; }
        public string HostName { get; set; }
        public WrapPanel Group_wrap { get; set; }
    }

    class Group_Selected : Image
    {
        public string IpAddress { get; set; }
        public string HostName { get; set; }
        public WrapPanel Group_wrap { get; set; }
        public Int32 PortNumber { get; set; }
        public Image add { get; set; }
        public Image icon { get; set; }
        public StackPanel Panel { get; set; }
    }

    class Video_Active : Image
    {
        public string IpAddress { get; set; }
        public string HostName { get; set; }
        public ReceiveView view { get; set; }
    }

    class GroupImage : Image
    {
        public string IpAddress { get; set; }
        public string HostName { get; set; }
        /// <summary>
        /// Unlike the other classes with a port, GroupImage stores it as a string.
        /// </summary>
        public string PortNumber { get; set; }
        public StackPanel Panel { get; set; }
    }
}
