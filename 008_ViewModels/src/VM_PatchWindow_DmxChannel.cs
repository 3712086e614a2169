using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using CommonLibrary;
using Theatre;

namespace ViewModels
{
    /// <summary>
    /// Represents the view model for a single DMX channel
    /// </summary>
    public class VM_PatchWindow_DmxChannel
        : ViewModelBase
    {
        /// <summary>
        /// Collection containing the list of device parts on this list - we can have multiple ones depending on objects dropped on it
        /// </summary>
        public ObservableCollection<VM_PatchWindow_DevicePart> DeviceParts
        {
            get { return m_deviceParts; }
            private set
            {
                m_deviceParts = value;
            }
        }
        private ObservableCollection<VM_PatchWindow_DevicePart> m_deviceParts;

        /// <summary>
        /// The number for the channel, the actual DMX channel number rather than its position
        /// </summary>
        public UInt16 ChannelNumber { get; private set; }

        /// <summary>
        /// A simple red/green square to say whether a channel is 100% free
        /// </summary>
        public Brush BackgroundColor
        {
            get
			{
				return m_backgroundColor;
			}
			internal set
			{
				m_backgroundColor = value;
				NotifyPropertyChanged("BackgroundColor");
			}
        }

        private Brush m_backgroundColor;

        /// <summary>
        /// Colour of the background on a patch cell
        /// </summary>
        public Brush DevicePartBackgroundColor
        {
			get
			{
				return m_devicePartBackgroundColor;
			}
			internal set
			{
				m_devicePartBackgroundColor = value;
				NotifyPropertyChanged("DevicePartBackgroundColor");
			}
        }

        private Brush m_devicePartBackgroundColor;

        /// <summary>
        /// Error checking on view model creation
        /// </summary>
        /// <param name="channelNumber_">Which channel number this view model is for</param>
        public VM_PatchWindow_DmxChannel(UInt16 channelNumber_, Action putDown_, DelegateType_HoverOverCallback hoverOver_)
        {
            // DMX channels are numbered 1 to 512; 0 and anything above 512 are rejected before any
            // state is set.
            if (channelNumber_ == 0 || channelNumber_ > 512)
            {
                throw new Program.ProgrammersFaultException("You tried to create one more channel than exists!");            
            }

            m_deviceParts = new ObservableCollection<VM_PatchWindow_DevicePart>();
			// Every channel starts with a red background until something recolours it through the
			// internal setter.
			m_backgroundColor = new SolidColorBrush(Color.FromRgb(0xFF,0,0));
            ChannelNumber = channelNumber_;
            putDownAction = putDown_;
            hoverOverHandler = hoverOver_;
        }

        /// <summary>
        /// Passes this channel to the hover callback so the handler knows which cell the pointer is
        /// over.
        /// </summary>
        public void NotifyHoverOverThisChannel()
        {
            hoverOverHandler(this);
        }

        public void NotifyPutDownAtThisChannel()
        {
            putDownAction();
        }

        /// <summary>
        /// Because we're datatemplating to a grid, each device will be given a new row. We know which is the next free row, so we start putting devices in that row.
        /// </summary>
        internal int NextNewIndex
        {
            // Each device part sits on its own grid row, so the count of parts is the index of the
            // next free row; with 3 parts the next one goes on row 3.
            get { return m_deviceParts.Count(); }
            private set { }
        }

        public int ZIndex
        {
            // Lower channel numbers get higher Z order, so channel 1 draws at 511 above channel
            // 512 at 0, and a part overflowing into later cells stays on top.
            get { return 512 - ChannelNumber; }
        }

        /// <summary>
        /// Override of the ToString method, for debugging
        /// </summary>
        public override string ToString()
        {
            // Height here is the number of device parts stacked on this channel.
            return "Channel: " + ChannelNumber + ", Height: " + m_deviceParts.Count;
        }
        private Action putDownAction;
        private DelegateType_HoverOverCallback hoverOverHandler;
    }
}
