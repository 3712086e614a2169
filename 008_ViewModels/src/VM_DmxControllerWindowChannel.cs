using CommonLibrary;
using Theatre;

namespace ViewModels
{
    /// <summary>
    /// One DMX512 channel and its level, bound to a slider; DisplayLabel is the channel number as
    /// text.
    /// </summary>
    public class VM_DmxControllerWindowChannel : ViewModelBase, ILabelable
    {
        ushort m_channelNumber;
        public ushort ChannelNumber
        {
            get
            {
                return m_channelNumber;
            }
            private set
            {
                // DisplayLabel is derived from the channel number, so both change notifications
                // must be raised together.
                m_channelNumber = value;
                NotifyPropertyChanged("ChannelNumber");
                NotifyPropertyChanged("DisplayLabel");
            }
        }
        byte m_channelValue;
        /// <summary>
        /// A byte, so the level is always 0..255, the full DMX512 slot range.
        /// </summary>
        public byte ChannelValue
        {
            get
            {
                return m_channelValue;
            }
            set
            {
                m_channelValue = value;
                NotifyPropertyChanged("ChannelValue");
            }
        }

        public string DisplayLabel
        {
            get
            {
                return m_channelNumber.ToString();
            }
        }

        /// <summary>
        /// Represents a DMX512 Channel and its Value for display in the DMX Controller Window.
        /// </summary>
        /// <param name="ChannelNumber_">The DMX512 channel number.</param>
        /// <param name="DefaultValue_">The initial value of the slider in the DMX Controller Window.</param>
        public VM_DmxControllerWindowChannel(ushort ChannelNumber_, byte DefaultValue_ = 0)
        {
            // Fields are set directly so no change notifications fire before anything is bound.
            this.m_channelNumber = ChannelNumber_;
            this.m_channelValue = DefaultValue_;
        }
    }
}
