/*
 * Models a DMX512 device as a bindable record: each setter stores its value and then raises a
 * change notification with the property's name. Setting the start address also fires
 * SetDMXAddressSucceeded. The public constructor accepts only UIDs of at least 0x1000000000000 and
 * rejects a start address or footprint above 512.
 */
using CommonLibrary;
using System;
using System.Collections.ObjectModel;


namespace Theatre
{
    public class T_DMXDevice : Program.INotifyPropertyChangedWrapper, ILabelable, IDMXAddressable
    {
        #region Data

        protected ulong m_UID;
        protected string m_deviceLabel;
        protected string m_deviceModelDescription;
        protected string m_deviceManufacturer;
        /// <summary>
        /// Null until assigned; the internal parameterless constructor leaves it null, while the
        /// public constructor always gives it a value.
        /// </summary>
        protected ushort? m_DMX512StartAddress = null;
        protected ushort m_DMX512Footprint;

        public virtual ulong UID
        {
            get
            {
                return m_UID;
            }
            set
            {
                m_UID = value;
                NotifyPropertyChanged("UID");
            }
        }

        public virtual string DeviceLabel 
        {
            get
            {
                return m_deviceLabel;
            }

            set
            {
                m_deviceLabel = value;
                NotifyPropertyChanged("DeviceLabel");
            }
        }

        public virtual string DeviceModelDescription 
        {
            get
            {
                return m_deviceModelDescription;
            } 
           
            set
            {
                m_deviceModelDescription = value;
                NotifyPropertyChanged("DeviceModelDescription");
            }
        }

        public virtual string DeviceManufacturer 
        {
            get
            {
                return m_deviceManufacturer;
            }

            set
            {
                m_deviceManufacturer = value;
                NotifyPropertyChanged("DeviceManufacturer");
            }
        
        }

        public virtual ushort? DMX512StartAddress 
        {
            get
            {
                return m_DMX512StartAddress;
            }

            set
            {
                m_DMX512StartAddress = value;
                NotifyPropertyChanged("DMX512StartAddress");
                // Fires on every assignment, including null or an unchanged value, and only after
                // the change notification has gone out.
                InvokeSetAddressSucceeded();
            }
        
        
        }

        public virtual ushort DMX512Footprint 
        {
            get
            {
                return m_DMX512Footprint;
            }

            set 
            {
                m_DMX512Footprint = value;
                NotifyPropertyChanged("DMX512Footprint");
            }
        }

       
        //NOTE: The user is responsible for keeping this thing propagated properly.
        public ObservableCollection<T_SlotInfo> SlotInfo { get; protected set; }

        #endregion

        #region Code

        public T_DMXDevice(ulong uid_, ushort startAddress_, ushort footprint_)
        {
            // Values below 0x1000000000000 (2^48) fit in 48 bits and are rejected: 0xFFFFFFFFFFFF
            // throws, while 0x1000000000000 is accepted.
            if(uid_ < 0x1000000000000UL)
                throw new Program.ProgrammersFaultException("Should be in NON-RDM UID range");

            this.m_UID = uid_;
            // These go through the virtual properties rather than the fields, so the notifications
            // and SetDMXAddressSucceeded fire here, before any outside handler can have
            // subscribed.
            this.DMX512StartAddress = startAddress_;
            this.DMX512Footprint = footprint_;

            // The check runs after both values are stored and announced, so an out-of-range device
            // has already notified before this throws; 512 itself passes, as does a start address
            // of 0.
            if (DMX512StartAddress > 512 || this.DMX512Footprint > 512)
                throw new Exception("Tried to add a DMX device that was out of spec of DMX...");

        }

        /// <summary>
        /// Leaves every field at its default: UID 0, start address null, footprint 0.
        /// </summary>
        internal T_DMXDevice()
        { }

        public override string ToString()
        {
            // For UID 0x1000000000001 at address 10 this gives "281474976710657: Addr 10"; a null
            // address leaves nothing after "Addr ".
            return (this.m_UID + ": Addr " + this.DMX512StartAddress);
        }

        #region ILabelable Methods

        /// <summary>
        /// Gets the label that should be displayed.
        /// </summary>
        public virtual string DisplayLabel
        {
            get
            {
                // Reads the same field as DeviceLabel; the protected setter discards any value.
                return m_deviceLabel;
            }
            protected set
            {

            }

        }


        #endregion

        #region IDMXAddressable Implemented Members

        public event EventHandler SetDMXAddressSucceeded;
        protected void InvokeSetAddressSucceeded()
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a null invocation; handlers receive null as their EventArgs.
            var localHandler = SetDMXAddressSucceeded;
            if (localHandler != null)
                localHandler(this, null);
        }



        public event EventHandler SetDMXAddressFailed;
        protected void InvokeSetAddressFailed()
        {
            var localHandler = SetDMXAddressFailed;
            if (localHandler != null)
                localHandler(this, null);
        }


        #endregion
        #endregion
    }
}
