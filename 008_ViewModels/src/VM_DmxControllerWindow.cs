/*
 * Builds the list of per-channel view-models that a DMX controller window binds to. One
 * constructor fills all 512 channels numbered from 1. The other fills only the channels a device
 * occupies, from its start address through start plus footprint minus one. The collection is
 * created when the field is initialized, so it exists even when no channel is added.
 */
using System.Collections.ObjectModel;

using CommonLibrary;

namespace ViewModels
{
    public class VM_DmxControllerWindow
    {
        public ObservableCollection<VM_DmxControllerWindowChannel> ChannelCollection
        {
            get { return m_channelCollection; }
            private set { m_channelCollection = value; }
        }
        ObservableCollection<VM_DmxControllerWindowChannel> m_channelCollection = new ObservableCollection<VM_DmxControllerWindowChannel>();

        public VM_DmxControllerWindow(Theatre.T_RDMPort port)
        {
            // Use all 512 channels.
            for (ushort nChannelNumber = 1; nChannelNumber <= 512; nChannelNumber++)
            {
                this.ChannelCollection.Add(new VM_DmxControllerWindowChannel(nChannelNumber));
            }
        }

        public VM_DmxControllerWindow(Theatre.T_DMXDevice device)
        {
            if (device.DMX512StartAddress != null)
            {
                // A missing start address, or one equal to 65535, leaves the collection empty.
                if ((device.DMX512StartAddress == null ? null : new int?((int)device.DMX512StartAddress)) != 65535)
                {
                    ushort StartAddress = (ushort)device.DMX512StartAddress;
                    // Example: a start address of 10 with a footprint of 4 gives an end of 13, so
                    // channels 10 to 13 are added.
                    ushort EndAddress = (ushort)(StartAddress + device.DMX512Footprint - 1);
                    // A range that starts at 0 or ends past 512 adds no channels at all.
                    if (StartAddress >= 1 && EndAddress < 513)
                    {
                        for (ushort nChannelNumber = StartAddress; nChannelNumber <= EndAddress; nChannelNumber++)
                        {
                            this.ChannelCollection.Add(new VM_DmxControllerWindowChannel(nChannelNumber));
                        }
                    }
                }
            }
        }
    }
}
