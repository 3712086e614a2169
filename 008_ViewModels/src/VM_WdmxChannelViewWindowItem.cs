/*
 * Holds one wireless channel's label, signal strength byte and active flag for binding, and raises
 * notifications when the strength or active flag changes.
 */
using System;

using CommonLibrary;
using Theatre;

namespace ViewModels
{
	public class VM_WdmxChannelViewWindowItem : ViewModelBase, ILabelable
	{
        public String DisplayLabel
        {
            // Built from the constructor's text with " Ghz" appended; that text never changes, so
            // no notification is raised for it.
            get { return m_channelFrequencyGhz + " Ghz";}
        }

		public byte ChannelStrength
		{
			get { return m_channelStrength; }
			set
			{
				m_channelStrength = value;
				NotifyPropertyChanged("ChannelStrength");
			}
		}
		private byte m_channelStrength;
		
		public bool IsChannelActive
		{
			get { return m_isChannelActive; }
			set
			{
				m_isChannelActive = value;
                NotifyPropertyChanged("IsChannelActive");
			}
		}
		private bool m_isChannelActive;

		public VM_WdmxChannelViewWindowItem(string channelFrequencyGhz_)
		{
			m_channelFrequencyGhz = channelFrequencyGhz_;
		}
		private readonly string m_channelFrequencyGhz;
	}
}
