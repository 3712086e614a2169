/*
 * Shows one slider per DMX channel and streams the slider values to an RDM port. Both constructors
 * seed the sliders from the port's DmxBuffer. Window_Loaded then sends the current values once and
 * starts a 44 ms timer. On each tick the slider values are copied into a 512-byte array on the UI
 * thread and sent to the port while values are changing, and for a few ticks after they settle.
 * Closing the window stops and disposes the timer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Timers;
using Theatre;
using LANTEVIO;
using UserInterface;

namespace UserInterface
{
    public partial class DmxControllerWindow : Window
    {
        public DmxControllerWindow(Theatre.T_RDMPort port)
        {
            InitializeComponent();

            m_port = port;
            viewModel = new ViewModels.VM_DmxControllerWindow(port);
            this.DataContext = viewModel;

            m_sliderValues = port.DmxBuffer;
            SetSliderValues();

            m_timer.Elapsed += new System.Timers.ElapsedEventHandler(Timer_Elapsed);
            m_timer.Interval = 44;
        }

        public DmxControllerWindow(Theatre.T_DMXDevice device_, Theatre.T_RDMPort port_)
        {
            InitializeComponent();

            m_port = port_;
            viewModel = new ViewModels.VM_DmxControllerWindow(device_);
            this.DataContext = viewModel;

            m_sliderValues = m_port.DmxBuffer;
            SetSliderValues();

            m_timer.Elapsed += new System.Timers.ElapsedEventHandler(Timer_Elapsed);
            m_timer.Interval = 44;
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The work runs through Dispatcher.Invoke because System.Timers.Timer raises Elapsed
            // on a thread-pool thread, while the view-model channels belong to the UI thread.
            Action Timer = () => {
                ReadSliderValues();

                // This stays true only if all 512 values match the previous tick; the first
                // difference clears it and ends the loop.
                bool dirty = true;
                for (int i = 0; i < 512; ++i)
                {
                    if (m_sliderValues[i] != m_previousDMXValues[i])
                    {
                        dirty = false;
                        break;
                    }
                }

                if (dirty) m_sameCount++;
                else
                {
                    m_sameCount = 0;
                    m_sliderValues.CopyTo(m_previousDMXValues, 0);
                }

                // After a change the count is 0 and the buffer is sent. The next three unchanged
                // ticks count 1, 2 and 3 and still send. From the fourth unchanged tick on,
                // nothing is sent until a value changes again.
                if (m_sameCount <= m_sameCountLimit)
                    UpdatePortBuffer();
            };
            
            Dispatcher.Invoke(Timer);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ReadSliderValues();
            UpdatePortBuffer();

            m_timer.Start();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            m_timer.Stop();
            m_timer.Dispose();
        }

        private void ReadSliderValues()
        {
            foreach (ViewModels.VM_DmxControllerWindowChannel channel in viewModel.ChannelCollection)
            {
                // Channel numbers are 1-based, so channel 1 goes to index 0 and channel 512 to
                // index 511.
                m_sliderValues[channel.ChannelNumber - 1] = channel.ChannelValue;
            }
        }

        private void SetSliderValues()
        {
            foreach (ViewModels.VM_DmxControllerWindowChannel channel in viewModel.ChannelCollection)
            {
                channel.ChannelValue = m_sliderValues[channel.ChannelNumber - 1];
            }
        }

        private void UpdatePortBuffer()
        {
            m_port.DmxBuffer = m_sliderValues;
        }

        ushort m_sameCount = 0;
        const ushort m_sameCountLimit = 3;

        System.Timers.Timer m_timer = new System.Timers.Timer();

        byte[] m_previousDMXValues = new byte[512];
        byte[] m_sliderValues = new byte[512];
        Theatre.T_RDMPort m_port;

        ViewModels.VM_DmxControllerWindow viewModel;
    }
}
