/*
 * Mirrors the sensors of one RDM device as a bindable collection of sensor item view models. The
 * constructor hooks the device's sensor collection before it wraps each sensor already present,
 * and sensors added later are wrapped as they arrive. Dispose unhooks the device collection again.
 */
using System;
using System.Collections.ObjectModel;
using Theatre;
using CommonLibrary;
using System.Collections.Specialized;

namespace ViewModels
{
    public class VM_SensorWindow : IDisposable
    {
        private T_RDMDevice m_device;

        #region Public properties
        public ObservableCollection<VM_SensorWindowItem> Items
        {
            get { return m_items; }
        }
        #endregion

        #region Private variables
        private ObservableCollection<VM_SensorWindowItem> m_items = new ObservableCollection<VM_SensorWindowItem>();
        private object m_lock = new object();
        #endregion

        public VM_SensorWindow(T_RDMDevice device_)
        {
            m_device = device_;
            m_device.Sensors.CollectionChanged += new NotifyCollectionChangedEventHandler(UpdateSensorsCollection);

            foreach (ISensor sensor in m_device.Sensors)
            {
                // The constructor's adds and the event handler's adds take the same m_lock around
                // Items.
                lock (m_lock)
                {
                    m_items.Add(new VM_SensorWindowItem(sensor));
                }
            }
        }

        private void UpdateSensorsCollection(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add is handled, so sensors removed or replaced on the device stay in Items.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (object obj in e.NewItems)
                    {
                        ISensor sensor = obj as ISensor;
                        if (sensor != null)
                        {
                            lock (m_lock)
                            {
                                m_items.Add(new VM_SensorWindowItem(sensor));
                            }
                        }
                    }
                    break;
            }
        }

        public void Dispose()
        {
            // A new delegate for the same method still matches and removes the handler the
            // constructor added.
            m_device.Sensors.CollectionChanged -= new NotifyCollectionChangedEventHandler(UpdateSensorsCollection);
        }
    }
}
