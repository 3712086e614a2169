using System;
using System.Collections.Generic;
using System.Linq;

using Theatre;
using CommonLibrary;
using System.Timers;
namespace ViewModels
{
    public class VM_WdmxChannelViewWindow : Program.INotifyPropertyChangedWrapper, IDisposable
    {
        /*           
        Half of the top of this is a spectrum view of the 2.4GHz band:

                              2.404GHz                                      2.478GHz
        |___________|        |       |       |       |       |       |       |       |       |       |       |       |        |___________|
        
        This is the lower group. Hardware-wise, there are 13 groups of 8 channels, of which the last one is unavailable. So divide any source given for 64 by 8, do a mod 8 on it to get its bit number and then do an amazing XOR.
        The XOR itself is going to have a weird mask I think, because the first bits in the public-facing packet `source` aren't in the internal `channel` list used by the wireless firmware.


                                       5.735GHz                                         5.780GHz
        |___________|        |       |       |       |       |       |       |       |       |       |       |       |        |___________|

        And the bottom half is covering the 5.8GHz band.

        The upper 2.4GHz is using the same bit sets as the internal bit sets.
        Internally the firmware uses a variable for the upper side of the 5.8GHz band which is different to its variable for the public-facing API; we can ignore it.
        Here, we are going to use their family variable and num_received_variable to index into the SpecAn array given by GET SPEC_AN, no other changes to the byte are needed because both variables are identical and both arrays grow in the same direction.
 
        */

		#region Public properties
        public int SpectrumViewPollingPeriod
        {
            get { return m_spectrumViewPollingPeriod; }
            set
            {
                m_spectrumViewPollingPeriod = value;
                // The timer picks up a new interval immediately, even while running.
                m_pollingTimer.Interval = m_spectrumViewPollingPeriod;
            }
        }
        private int m_spectrumViewPollingPeriod = 1000;

        public List<VM_WdmxChannelViewWindowItem> Channels24Ghz
        {
            get { return m_channels24Ghz; }
        }
        private List<VM_WdmxChannelViewWindowItem> m_channels24Ghz = new List<VM_WdmxChannelViewWindowItem>();
        public List<VM_WdmxChannelViewWindowItem> Channels58Ghz
        {
            get { return m_channels58Ghz; }
        }
        private List<VM_WdmxChannelViewWindowItem> m_channels58Ghz = new List<VM_WdmxChannelViewWindowItem>();

        public bool AFHSSEnabled
        {
            get { return m_AFHSSEnabled; }
            set
            {
                m_AFHSSEnabled = value;
                NotifyPropertyChanged("AFHSSEnabled");
            }
        }
        private bool m_AFHSSEnabled;
        public bool FreqMode24GHzEnabled
        {
            get { return m_freqMode24GHzEnabled; }
            set
            {
                m_freqMode24GHzEnabled = value;
                NotifyPropertyChanged("FreqMode24GHzEnabled");
            }
        }
        private bool m_freqMode24GHzEnabled;
        public bool FreqMode58GHzEnabled
        {
            get { return m_freqMode58GHzEnabled; }
            set 
            {
                m_freqMode58GHzEnabled = value;
                NotifyPropertyChanged("FreqMode58GHzEnabled");
            }
        }
        private bool m_freqMode58GHzEnabled;
		#endregion

        #region Constructors
        public VM_WdmxChannelViewWindow(T_RDMDevice wdmxDevice_)
        {
            device = wdmxDevice_;

            // Check the device we got given is a W-DMX device - otherwise it's not worth doing!
            bool notW_DMX = (wdmxDevice_.UID < WDmxID_Min || wdmxDevice_.UID > WDmxID_Max);
            if (notW_DMX)
            {
                T_RDMAlert.RaiseAlert(AlertSource.Network, "Attempted to open the frequency view on a non W-DMX device - continuing", wdmxDevice_);
                return;
            }
			// Get the two mandatory variables - the spectrum analysis range and the active channel selection ranges
			foreach (IGetSetItem item in wdmxDevice_.SupportedPidsList)
			{
				if (item.PidNumber == PID_ACTIVE_CHANNELS)
				{
					m_activeChannelPID = item as T_PID;
					break;
				}
			}
            // Both PIDs must be supported; if either is missing the view stops before hooking
            // events or starting the timer.
            if(m_activeChannelPID == null)
            {
                T_RDMAlert.RaiseAlert(AlertSource.Network, "W-DMX device does not support frequency views - continuing", wdmxDevice_);
                return;
            }
			foreach (IGetSetItem item in wdmxDevice_.SupportedPidsList)
			{
				if (item.PidNumber == PID_SPECTRUM_ANALYSIS)
				{
					m_getNoisePID = item as T_PID;
					break;
				}
			}
            if(m_getNoisePID == null)
            {
                T_RDMAlert.RaiseAlert(AlertSource.Network, "W-DMX device does not support frequency views - continuing", wdmxDevice_);
                return;
            }
			m_activeChannelPID.GetDataSucceeded += ActiveChannelPIDGetDataSucceeded;
			m_activeChannelPID.GetDataFailed += ActiveChannelPIDGetDataFailed;
			m_getNoisePID.GetDataSucceeded += GetNoisePIDGetDataSucceeded;
			m_getNoisePID.GetDataFailed += GetNoisePIDGetDataFailed;
			
			// Lists are filled before polling so the reply handlers can index into them.
			InitializeChannelsList();
			PollForChannelsDataUpdate();
        }

		private void InitializeChannelsList()
		{
			// Add the channels to the lists as empty ones
			for (int i = 0; i < ChannelWidth24Ghz; i++)
			{
				// Labels are built from the index, so index 5 becomes "2.405GHz".
				VM_WdmxChannelViewWindowItem newItem = new VM_WdmxChannelViewWindowItem("2.4" + String.Format("{0:00}", i) + "GHz");
				m_channels24Ghz.Add(newItem);
			}
			for (int i = 0; i < ChannelWidth58Ghz; i++)
			{
				VM_WdmxChannelViewWindowItem newItem = new VM_WdmxChannelViewWindowItem("5.8" + String.Format("{0:00}", i) + "GHz");
				m_channels58Ghz.Add(newItem);
			}
		}

		private void ActiveChannelPIDGetDataFailed(object sender_, EventArgs e_)
		{
		}

		private void ActiveChannelPIDGetDataSucceeded(object sender_, EventArgs e_)
		{
			// Get the data from the GET_ACTIVE so we know what channels are used
			if (m_activeChannelPID.Data.Length != NumBytesActiveChannels)
			{
				T_RDMAlert.RaiseAlert(AlertSource.Network, "W-DMX device sent back an unknown type of AFHSS packet, length of " + m_activeChannelPID.Data.Length + " - continuing", device);
				return;
			}
			GetIsAHFSSEnabled();
			GetFrequencyMode();
            // Only the 2.4GHz channel bits are read here, whatever frequency mode the device
            // reports.
            GetChannelDataFor24GHz(); // By default we will be 2.4 because we haven't actually asked it what AFHSS mode it was using
		}

		private void GetNoisePIDGetDataFailed(object sender_, EventArgs e_)
		{
		}

		private void GetNoisePIDGetDataSucceeded(object sender_, EventArgs e_)
		{
			// The noise reply must hold exactly 84 bytes, one strength per 2.4GHz channel.
			if(m_getNoisePID.Data.Length != NumBytesSpectrumAnalysis)
			{
				T_RDMAlert.RaiseAlert(AlertSource.Network, "W-DMX device sent back an unknown type of Spectrum Analysis packet, length of " + m_getNoisePID.Data.Length + " - continuing", device);
				return;
			}
			// Now run it and mark down the strength for the 2.4GHz channels.
			for (int whichChannelPacket = 0; whichChannelPacket < NumChannelSets; whichChannelPacket++)
			{
				for (int whichChannel = 0; whichChannel < NumBytesSpectrumAnalysis; whichChannel++)
				{
					// Only the 2.4GHz set is written; the 5.8GHz set is looped over but not
					// filled.
					if (whichChannelPacket == (int)eWdmxChannels._24ghz)
					{
						Channels24Ghz[whichChannel].ChannelStrength = m_getNoisePID.Data[whichChannel];
					}
				}
			}
		}

        private void GetChannelDataFor24GHz()
        {
			for (Int32 whichChannel = 0; whichChannel < ChannelWidth24Ghz; whichChannel++)
			{
				// Channel n is bit n mod 8 of byte n/8 after the 2 skipped header bytes; channel
				// 10 is bit 2 of byte 3.
				int bitMask = (0x01 << (whichChannel % 8));
				int intResult = (m_activeChannelPID.Data[(whichChannel / 8) + SkipOffsetOfActiveChannel] & bitMask);
				Channels24Ghz[whichChannel].IsChannelActive = intResult != 0;
			}
        }
        private void GetChannelDataFor58GHz()
        {
			for (Int32 whichChannel = 0; whichChannel < ChannelWidth58Ghz; whichChannel++)
			{
				int bitMask = (0x01 << (whichChannel % 8));
				// The 5.8GHz bits start 11 bytes further on, at byte 13.
				int intResult = m_activeChannelPID.Data[(whichChannel / 8) + SkipOffsetOfActiveChannel + 11] & bitMask;
				Channels58Ghz[whichChannel].IsChannelActive = intResult != 0;
			}
        }
		private void GetFrequencyMode()
		{
			if (m_activeChannelPID.Data[(Int32)eByteNumsGetActiveChannel.FrequencyMode] == (byte)eFreqMode.multi24and5ghz)
				{FreqMode24GHzEnabled = true; FreqMode58GHzEnabled = true;	}
			else if (m_activeChannelPID.Data[(Int32)eByteNumsGetActiveChannel.FrequencyMode] == (byte)eFreqMode.multi24ghz)
				{FreqMode24GHzEnabled = true; FreqMode58GHzEnabled = false;	}
			else if (m_activeChannelPID.Data[(Int32)eByteNumsGetActiveChannel.FrequencyMode] == (byte)eFreqMode.multi58ghz)
				{FreqMode24GHzEnabled = false; FreqMode58GHzEnabled = true;	}
			else
			{
				FreqMode24GHzEnabled = false;
				FreqMode58GHzEnabled = false;

				T_RDMAlert.RaiseAlert(AlertSource.Network, "W-DMX device declared support for unknown frequency channel type - continuing", device);
			}
		}

		private void GetIsAHFSSEnabled()
		{
			if (m_activeChannelPID.Data[(Int32)eByteNumsGetActiveChannel.AFHSSEnabled] == (byte)eAHFSSEnabled.yesAFHSSEnabled)
				{AFHSSEnabled = true;}
			else if (m_activeChannelPID.Data[(Int32)eByteNumsGetActiveChannel.AFHSSEnabled] == (byte)eAHFSSEnabled.noAFHSSDisabled)
				{AFHSSEnabled = false;}
			else
				{T_RDMAlert.RaiseAlert(AlertSource.Network, "W-DMX device declared support for unknown AFHSS type - continuing", device);}
		}

		// Poll the device every SpectrumViewPollingPeriod milliseconds
		private void PollForChannelsDataUpdate()
		{
			// The timer fires on a pool thread, so DoPoll and the property updates it triggers run
			// off the UI thread.
			m_pollingTimer.Interval = SpectrumViewPollingPeriod;
			m_pollingTimer.Elapsed += DoPoll;
			m_pollingTimer.Start();
		}
        #endregion
        #region Public functionality
        
		/// <summary>
		/// Each poll alternates between GET_ACTIVE and GET_NOISE.
		/// </summary>
		private void DoPoll(object sender, ElapsedEventArgs e)
		{
			// Alternates requests, so each PID is asked once every two periods, every 2000 ms by
			// default.
			if(m_pollState == 0)
			{
				m_activeChannelPID.GetData(false);
				m_pollState++;
			}
			else if (m_pollState == 1)
			{
				m_getNoisePID.GetData(false);
				m_pollState = 0;
			}
			else
				{m_pollState = 0;}
		}

		public void ApplySettings()
		{
			byte[] desiredChannelMask = new byte[NumBytesActiveChannels];
		}
		#endregion

		#region IDispose implementation
		public void Dispose()
		{
			// Throws are swallowed, since the PIDs are null if construction stopped early.
			try
			{
				m_activeChannelPID.GetDataSucceeded -= ActiveChannelPIDGetDataSucceeded;
				m_activeChannelPID.GetDataFailed -= ActiveChannelPIDGetDataFailed;
				m_getNoisePID.GetDataSucceeded -= GetNoisePIDGetDataSucceeded;
				m_getNoisePID.GetDataFailed -= GetNoisePIDGetDataFailed;
				m_pollingTimer.Stop();
				m_pollingTimer.Elapsed -= DoPoll;
			}
			catch { }
		}
		#endregion

		#region Private variables
		private const ulong WDmxID_Min = 0x575300000000;
		private const ulong WDmxID_Max = 0x5753FFFFFFFE;
		private const int PID_ACTIVE_CHANNELS = 0x8050;
		private const int PID_SPECTRUM_ANALYSIS = 0x8051;
		private const int ChannelWidth24Ghz = 84;
		private const int ChannelWidth58Ghz = 84;
		private const int NumBytesActiveChannels = 13;
		private const int NumBytesSpectrumAnalysis = 84;
		private const int SkipOffsetOfActiveChannel = 2;
		private const int NumChannelSets = 2;

		private T_PID m_activeChannelPID;
		private T_PID m_getNoisePID;
        private Theatre.T_RDMDevice device;
		private System.Timers.Timer m_pollingTimer = new Timer();
		int m_pollState = 0;
		#endregion
    }
}
