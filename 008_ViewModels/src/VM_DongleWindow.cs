/*
 * Mirrors the agent's active and inactive dongle collections as two observable lists of item
 * view-models, kept in step by CollectionChanged handlers. Each item wraps one dongle, copies its
 * name and IP settings into editable fields, and refreshes them when the dongle reports a change.
 * The window-level commands forward to SelectedDongle, whose item sends the request and waits for
 * a response or timeout callback. Busy flags on the window and the items drop a second request
 * while one is pending. The flags are cleared in those callbacks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using System.Net.Sockets;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;

using Program;
using LANTEVIO;
using CommonLibrary;
using Theatre;
using System.Windows.Controls;

namespace ViewModels
{
    #region VM_DongleWindow

    /// <summary>
    /// The view-model for a Window containing a list of LANTEVIO dongles.
    /// </summary>
    public class VM_DongleWindow : NewViewModelBase
    {
        /// <summary>
        /// Used only to tell the main window about a dongle newly marked active in
        /// NotifyMarkDongleAsActive.
        /// </summary>
        VM_MainWindow m_mainWindowViewModel;    // Allows communication with the MainWindow.

        /// <summary>
        /// Holds one item per dongle in T_LantevioAgent.ActiveDongles; it is filled in the
        /// constructor and afterwards changed only by ActiveDongles_CollectionChanged.
        /// </summary>
        public ObservableCollection<VM_DongleWindowItem>ActiveDonglesViewModels
        {
            get { return m_activeDonglesViewModels; }
            private set
            {
                m_activeDonglesViewModels = value;
                NotifyPropertyChanged("ActiveDonglesViewModels");
            }
        }
        ObservableCollection<VM_DongleWindowItem> m_activeDonglesViewModels =
            new ObservableCollection<VM_DongleWindowItem>();

        /// <summary>
        /// Holds one item per dongle in T_LantevioAgent.InActiveDongles; it is filled in the
        /// constructor and afterwards changed only by InActiveDongles_CollectionChanged.
        /// </summary>
        public ObservableCollection<VM_DongleWindowItem>InActiveDonglesViewModels
        {
            get { return m_inActiveDonglesViewModels; }
            private set
            {
                m_inActiveDonglesViewModels = value;
                NotifyPropertyChanged("InActiveDonglesViewModels");
            }
        }
        ObservableCollection<VM_DongleWindowItem> m_inActiveDonglesViewModels =
            new ObservableCollection<VM_DongleWindowItem>();

        /// <summary>
        /// Target of ChangeIpAddrSettings, ChangeFriendlyName and UpdateFirmware, which dereference
        /// it without a null check, so a dongle must be selected before any of them is called.
        /// </summary>
        public VM_DongleWindowItem SelectedDongle
        {
            get { return m_selectedDongle; }
            set
            {
                m_selectedDongle = value;
                NotifyPropertyChanged("SelectedDongle");
            }
        }
        VM_DongleWindowItem m_selectedDongle;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="mainWindowViewModel_">The view-model for the main window.</param>
        public VM_DongleWindow(VM_MainWindow mainWindowViewModel_)
        {
            this.m_mainWindowViewModel = mainWindowViewModel_;

            // The lists are seeded from the agent's current contents first; the handlers
            // subscribed below then apply later additions and removals on top of that starting
            // state.
            foreach (T_LantevioDongle activeDongle in T_LantevioAgent.ActiveDongles)
            {
                VM_DongleWindowItem viewModel = new VM_DongleWindowItem(activeDongle);
                ActiveDonglesViewModels.Add(viewModel);
            }
            foreach (T_LantevioDongle inactiveDongle in T_LantevioAgent.InActiveDongles)
            {
                VM_DongleWindowItem viewModel = new VM_DongleWindowItem(inactiveDongle);
                InActiveDonglesViewModels.Add(viewModel);
            }

            ((INotifyCollectionChanged)T_LantevioAgent.ActiveDongles).CollectionChanged += ActiveDongles_CollectionChanged;
            ((INotifyCollectionChanged)T_LantevioAgent.InActiveDongles).CollectionChanged += InActiveDongles_CollectionChanged;
        }

        /// <summary>
        /// Add wraps each new dongle in a new item. Remove looks for the item whose LantevioDongle
        /// is the same object reference. Every other action, such as Reset, Replace or Move,
        /// rebuilds the whole list from the agent.
        /// </summary>
        void InActiveDongles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // e.NewItems may hold several dongles; each gets its own item appended at the end,
                // not inserted at e.NewStartingIndex.
                foreach (T_LantevioDongle dongle in e.NewItems)
                {
                    InActiveDonglesViewModels.Add(new VM_DongleWindowItem(dongle));
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (T_LantevioDongle dongle in e.OldItems)
                {
                    // The break stops the enumeration right after Remove changes the collection,
                    // which a foreach would otherwise reject on its next step; it also means at
                    // most one item is removed per dongle.
                    foreach (VM_DongleWindowItem dongleViewModel in this.InActiveDonglesViewModels)
                    {
                        if (dongleViewModel.LantevioDongle == dongle)
                        {
                            InActiveDonglesViewModels.Remove(dongleViewModel);
                            break;
                        }
                    }
                }
            }
            else
            {
                // After a rebuild, count and order match InActiveDongles again, whatever the
                // earlier contents were.
                InActiveDonglesViewModels.Clear();
                foreach (T_LantevioDongle inactiveDongle in T_LantevioAgent.InActiveDongles)
                {
                    VM_DongleWindowItem viewModel = new VM_DongleWindowItem(inactiveDongle);
                    InActiveDonglesViewModels.Add(viewModel);
                }
            }
        }

        /// <summary>
        /// Same handling as InActiveDongles_CollectionChanged, applied to the active collection and
        /// its item list.
        /// </summary>
        void ActiveDongles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (T_LantevioDongle dongle in e.NewItems)
                {
                    ActiveDonglesViewModels.Add(new VM_DongleWindowItem(dongle));
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (T_LantevioDongle dongle in e.OldItems)
                {
                    // As in the inactive handler, the break ends the enumeration straight after
                    // the collection is modified.
                    foreach (VM_DongleWindowItem dongleViewModel in this.ActiveDonglesViewModels)
                    {
                        if (dongleViewModel.LantevioDongle == dongle)
                        {
                            ActiveDonglesViewModels.Remove(dongleViewModel);
                            break;
                        }
                    }
                }
            }
            else
            {
                // Rebuilding from the agent makes the list match ActiveDongles exactly after any
                // action other than Add or Remove.
                ActiveDonglesViewModels.Clear();
                foreach (T_LantevioDongle activeDongle in T_LantevioAgent.ActiveDongles)
                {
                    VM_DongleWindowItem viewModel = new VM_DongleWindowItem(activeDongle);
                    ActiveDonglesViewModels.Add(viewModel);
                }
            }
        }

        #region Add-Manual-Dongle
        /// <summary>
        /// Busy flag for the add dongle process.
        /// </summary>
        public bool AddManualDongle_Busy
        {
            // True from AddManualDongle until the agent calls back with success or failure.
            get
            {
                return m_addManualDongle_Busy;
            }
            private set
            {
                m_addManualDongle_Busy = value;
                NotifyPropertyChanged("AddManualDongle_Busy");
            }
        }
        bool m_addManualDongle_Busy = false;

        /// <summary>
        /// The caller's callbacks for the single request in flight; the busy guard keeps a second
        /// call from overwriting them before the first completes.
        /// </summary>
        DelegateType_LantevioDongleCallback addManualDongle_onSuccess;
        Action addManualDongle_onFailure;
        /// <summary>
        /// Manually adds a new dongle.
        /// </summary>
        /// <param name="ipAddress_">The IP address of the dongle.</param>
        /// <param name="onSuccess_">The delegate method to call when the dongle exists at the specified IP address.</param>
        /// <param name="onFailure_">The delegate method to call when the dongle doesn't exists at the specified IP address.</param>
        public void AddManualDongle(IPAddress ipAddress_, DelegateType_LantevioDongleCallback onSuccess_, Action onFailure_)
        {
            // While a request is pending, further calls return at once and their callbacks are
            // never invoked.
            if (AddManualDongle_Busy) return;

            AddManualDongle_Busy = true;
            this.addManualDongle_onSuccess = onSuccess_;
            this.addManualDongle_onFailure = onFailure_;

            // The agent gets this class's wrappers rather than the caller's delegates, so the busy
            // flag is cleared before any caller code runs.
            T_LantevioAgent.NewManualDongle(ipAddress_,
                new DelegateType_LantevioDongleCallback(AddManualSuccess),
                new Action(AddManualFailure));
        }
        void AddManualSuccess(T_LantevioDongle dongle_)
        {
            // Clearing the flag first lets the caller's onSuccess start another AddManualDongle
            // straight away.
            AddManualDongle_Busy = false;
            addManualDongle_onSuccess(dongle_);
        }
        void AddManualFailure()
        {
            // Same order as on success: the flag is cleared, then the caller is told.
            AddManualDongle_Busy = false;
            addManualDongle_onFailure();
        }
        #endregion

        #region Details-Pane
        /// <summary>
        /// Sets the IP address mode and values on the selected dongle.
        /// </summary>
        public void ChangeIpAddrSettings()
        {
            // The selected item applies its own busy guard, so repeated calls while a change is
            // pending do nothing.
            SelectedDongle.NotifyIpSettingsApply();
        }
        /// <summary>
        /// Sets the friendly name on the selected dongle.
        /// </summary>
        public void ChangeFriendlyName()
        {
            SelectedDongle.NotifyDongleNameSettingApply();
        }
        /// <summary>
        /// Puts the selected dongle into firmware update mode and launches the firmware programmer.
        /// </summary>
        public void UpdateFirmware()
        {
            SelectedDongle.NotifyUpdateFirmwareApply();
        }
        #endregion


        /// <summary>
        /// Moves a given dongle from the InActiveLantevioDonglesList to ActiveLantevioDonglesList.
        /// </summary>
        /// <param name="dongleViewModel_"></param>
        public CommonLibrary.VersionCompatibility NotifyMarkDongleAsActive(VM_DongleWindowItem dongleViewModel_)
        {
            // Only a dongle reporting COMPATIBLE is moved to active and announced to the main
            // window; any other value is returned unchanged so the caller can react to it.
            if (dongleViewModel_ != null && dongleViewModel_.LantevioDongle.IsBrowserCompatible == VersionCompatibility.COMPATIBLE)
            {
                T_LantevioAgent.MarkDongleAsActive(dongleViewModel_.LantevioDongle);
                m_mainWindowViewModel.NotifyNewDongle(dongleViewModel_.LantevioDongle);
            }

            // With nothing picked nothing moves, and COMPATIBLE is the result the caller shows no
            // message for.
            return dongleViewModel_ != null ? dongleViewModel_.LantevioDongle.IsBrowserCompatible : VersionCompatibility.COMPATIBLE;
        }

        /// <summary>
        /// Moves a given dongle from the ActiveLantevioDonglesList to InActiveLantevioDonglesList.
        /// </summary>
        /// <param name="dongleViewModel_"></param>
        public void NotifyMarkDongleAsInActive(VM_DongleWindowItem dongleViewModel_)
        {
            // Null means nothing selected and nothing happens. The item lists are not touched
            // here; they change only through the CollectionChanged handlers.
            if (dongleViewModel_ != null)
            {
                T_LantevioAgent.MarkDongleAsInactive(dongleViewModel_.LantevioDongle);
            }
        }
    }
    #endregion


    #region VM_DongleWindowItem

    /// <summary>
    /// This class provides the necessary properties to populate and bind the DongleWindow.
    /// </summary>
    public class VM_DongleWindowItem : NewViewModelBase, IDisposable
    {
        /// <summary>
        /// The <see cref="LANTEVIO.T_LantevioDongle"/> object that is represented by this <see cref="VM_DongleWindowItem"/>.
        /// </summary>
        public T_LantevioDongle LantevioDongle
        {
            get
            {
                return m_lantevioDongle;
            }
        }
        /// <summary>
        /// Set once in the constructor. The read-only properties below read through to it rather
        /// than keeping copies.
        /// </summary>
        T_LantevioDongle m_lantevioDongle;

        /// <summary>
        /// The Friendly name of the dongle.
        /// </summary>
        public string FriendlyName
        {
            get
            {
                return m_lantevioDongle.FriendlyName;
            }
        }

        /// <summary>
        /// The editable Friendly Name of the dongle.
        /// </summary>
        public string EditableFriendlyName
        {
            // Holds the user's pending name. It is reset to the dongle's name at construction,
            // whenever the dongle reports a FriendlyName change, and after a rejected or timed-out
            // rename.
            get { return m_editableFriendlyName; }
            set
            {
                m_editableFriendlyName = value;
                NotifyPropertyChanged("EditableFriendlyName");
            }
        }
        string m_editableFriendlyName = string.Empty;

        /// <summary>
        /// Busy flag for the Change Friendly Name process.
        /// </summary>
        public bool ChangeFriendlyName_Busy
        {
            // True from NotifyDongleNameSettingApply until its response or timeout callback; while
            // set, further rename requests are ignored.
            get
            {
                return m_changeFriendlyName_Busy;
            }
            private set
            {
                m_changeFriendlyName_Busy = value;
                NotifyPropertyChanged("ChangeFriendlyName_Busy");
            }
        }
        bool m_changeFriendlyName_Busy = false;

        /// <summary>
        /// The IP address of the dongle.
        /// </summary>
        public IPAddress IpAddress
        {
            get
            {
                return m_lantevioDongle.IpAddress;
            }
        }

        /// <summary>
        /// Is true when the IP Settings in the details pane are editable.
        /// </summary>
        public bool IsIpAddrSettingsEditable
        {
            // Driven by the EditableSelectedComboBoxIpMode setter, which makes it true only when
            // the selected mode is MANUAL_IP.
            get { return m_isIpAddrSettingsEditable; }
            private set
            {
                m_isIpAddrSettingsEditable = value;
                NotifyPropertyChanged("IsIpAddrSettingsEditable");
            }
        }
        bool m_isIpAddrSettingsEditable;

        /// <summary>
        /// The parsed IP address of the Dongle in UI_DongleWindow.
        /// </summary>
        public IPAddress EditableIpAddress
        {
            get { return this.m_editableIpAddress; }
            // Splits the address into four bytes for per-octet editing. The value must not be
            // null, since GetAddressBytes is called on it. Only the first four bytes are copied.
            set
            {
                this.m_editableIpAddress = value;
                this.EditableIpAddressParts = new byte[4];
                for (int idx = 0; idx < 4; idx++)
                {
                    this.EditableIpAddressParts[idx] = this.m_editableIpAddress.GetAddressBytes()[idx];
                }
            }
        }
        IPAddress m_editableIpAddress;

        /// <summary>
        /// Replaced by a fresh array each time EditableIpAddress is set.
        /// </summary>
        public byte[] EditableIpAddressParts { get; private set; }

        /// <summary>
        /// The Subnet Mask of the dongle.
        /// </summary>
        public IPAddress SubnetMask
        {
            get { return m_lantevioDongle.SubnetMask; }
        }

        /// <summary>
        /// The parsed Subnet Mask of the Dongle in UI_DongleWindow.
        /// </summary>
        public IPAddress EditableSubnetMask
        {
            get { return m_editableSubnetMask; }
            set
            {
                m_editableSubnetMask = value;
                EditableSubnetMaskParts = new byte[4];
                // A null mask leaves the parts as four zero bytes instead of throwing.
                if (EditableSubnetMask != null)
                    for (int i = 0; i < 4; i++)
                    {
                        EditableSubnetMaskParts[i] = EditableSubnetMask.GetAddressBytes()[i];
                    }
            }
        }
        IPAddress m_editableSubnetMask;

        public byte[] EditableSubnetMaskParts { get; private set; }

        /// <summary>
        /// The default gateway for the network of the dongle.
        /// </summary>
        public IPAddress DefaultGateway
        {
            get { return m_lantevioDongle.DefaultGateway; }
        }
        
        //The default gateway for the network of the dongle in UI_DongleWindow.
        public IPAddress EditableDefaultGateway
        {
            get { return m_editableDefaultGateway; }
            set
            {
                m_editableDefaultGateway = value;
                EditableDefaultGatewayParts = new byte[4];
                // As with the mask, a null gateway leaves the parts as four zero bytes.
                if (EditableDefaultGateway != null)
                    for (int i = 0; i < 4; i++)
                    {
                        EditableDefaultGatewayParts[i] = EditableDefaultGateway.GetAddressBytes()[i];
                    }
            }
        }
        IPAddress m_editableDefaultGateway;

        public byte[] EditableDefaultGatewayParts { get; private set; }

        /// <summary>
        /// The list of ComboBoxItems that are shown in the dongle details.
        /// </summary>
        public List<ComboBoxItem> ComboBoxIpModes { get; private set; }

        public ComboBoxItem EditableSelectedComboBoxIpMode
        {
            get
            {
                return m_editableSelectedComboBoxIpMode;
            }
            set
            {
                // Null falls back to the item whose Tag equals the dongle's current IpAddressMode.
                // First() throws when no item matches, as for UNKNOWN, which has no item in
                // ComboBoxIpModes.
                if (value == null)
                    value = (from item in this.ComboBoxIpModes where (LantevioDongleIpAddressModes)item.Tag == this.m_lantevioDongle.IpAddressMode select item).First();
                m_editableSelectedComboBoxIpMode = value;
                NotifyPropertyChanged("EditableSelectedComboBoxIpMode");

                // Each selection also updates IsIpAddrSettingsEditable and IpMode, so the bound
                // editable state follows the combo box.
                this.IsIpAddrSettingsEditable = ((LantevioDongleIpAddressModes)m_editableSelectedComboBoxIpMode.Tag == LantevioDongleIpAddressModes.MANUAL_IP);
                // IpMode receives the enum name, for example DHCP_ASSIGNED, which its setter turns
                // into "DHCP Assigned (Automatic)".
                this.IpMode = ((LantevioDongleIpAddressModes)EditableSelectedComboBoxIpMode.Tag).ToString();
            }
        }
        ComboBoxItem m_editableSelectedComboBoxIpMode;

        /// <summary>
        /// The mode the IP addresses are assigned.
        /// </summary>
        public string IpMode
        {
            get { return m_ipMode; }
            private set
            {
                // Maps the enum names to the same texts used as combo box content; any other name,
                // including UNKNOWN, gives "Unknown".
                switch (value)
                {
                    case "MANUAL_IP":
                        this.m_ipMode = "Manually Configured";
                        break;
                    case "DHCP_ASSIGNED":
                        this.m_ipMode = "DHCP Assigned (Automatic)";
                        break;
                    case "ARTNET_PRIMARY_RANGE":
                        this.m_ipMode = "Artnet Primary (2.x.x.x)";
                        break;
                    case "ARTNET_SECONDARY_RANGE":
                        this.m_ipMode = "Artnet Secondary (10.x.x.x)";
                        break;
                    default:
                        this.m_ipMode = "Unknown";
                        break;
                }
            }
        }
        string m_ipMode;

        /// <summary>
        /// Busy flag for the Change IP Settings process.
        /// </summary>
        public bool ChangeIpSettings_Busy
        {
            get
            {
                // True from NotifyIpSettingsApply until its response or timeout callback; while
                // set, further apply requests are ignored.
                return m_changeIpSettings_Busy;
            }
            private set
            {
                m_changeIpSettings_Busy = value;
                NotifyPropertyChanged("ChangeIpSettings_Busy");
            }
        }
        bool m_changeIpSettings_Busy = false;

        /// <summary>
        /// The number of DMX512 ports on the dongle.
        /// </summary>
        public ushort NumberOfPorts
        {
            get
            {
                return this.LantevioDongle.NumberOfPorts;
            }
        }

        /// <summary>
        /// The firmware version of the dongle.
        /// </summary>
        public double FirmwareVersion
        {
            get
            {
                return this.LantevioDongle.FirmwareVersion;
            }
        }

        /// <summary>
        /// Is the firmware compatible with this browser and supporting software library?
        /// </summary>
        public VersionCompatibility IsBrowserCompatible
        {
            get
            {
                return this.LantevioDongle.IsBrowserCompatible;
            }
        }

        /// <summary>
        /// The serial number of the dongle.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return this.LantevioDongle.SerialNumber;
            }
        }

        /// <summary>
        /// The connection status.
        /// </summary>
        public string ConnectionStatus
        {
            get { return m_connectionString; }
            private set
            {
                // Collapses the connection's state names into ConnectionState values. The three
                // intermediate TCP and hello states all read CONNECTING, and only a received hello
                // response reads CONNECTED. IDLE reads DISCONNECTED, and an unrecognized name
                // reads UNKNOWN.
                switch (value)
                {
                    case "IDLE":
                        this.m_connectionString = ConnectionState.DISCONNECTED.ToString();
                        break;
                    case "ESTABLISHING_TCP_CONNECTION":
                        this.m_connectionString = ConnectionState.CONNECTING.ToString();
                        break;
                    case "TCP_CONNECTION_ESTABLISHED":
                        this.m_connectionString = ConnectionState.CONNECTING.ToString();
                        break;
                    case "TCP_CONNECTION_ESTABLISHED_HELLO_SENT":
                        this.m_connectionString = ConnectionState.CONNECTING.ToString();
                        break;
                    case "TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED":
                        this.m_connectionString = ConnectionState.CONNECTED.ToString();
                        break;
                    case "PENDING_DISCONNECTION":
                        this.m_connectionString = ConnectionState.DISCONNECTING.ToString();
                        break;
                    default:
                        this.m_connectionString = ConnectionState.UNKNOWN.ToString();
                        break;
                }
                NotifyPropertyChanged("ConnectionStatus");
            }
        }
        string m_connectionString = null;

        /// <summary>
        /// Busy flag for the update firmware process.
        /// </summary>
        public bool UpdateFirmware_Busy
        {
            get
            {
                // Cleared when the launched programmer exits, or at once if it could not be
                // started.
                return m_updateFirmware_Busy;
            }
            private set
            {
                m_updateFirmware_Busy = value;
                NotifyPropertyChanged("UpdateFirmware_Busy");
            }
        }
        bool m_updateFirmware_Busy = false;

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="lantevioDongle_">A dongle object to be associated with the dongle viewmodel.</param>
        public VM_DongleWindowItem(T_LantevioDongle lantevioDongle_)
            : base(lantevioDongle_)
        {
            // The dongle must be assigned before the calls below, which all read it.
            // InitializeIpModes must run before InitializeEditableValues, because selecting the IP
            // mode searches ComboBoxIpModes.
            m_lantevioDongle = lantevioDongle_;

            // Sets the initial status. Later changes arrive through ConnectionStateChangedHandler,
            // which reacts only to the ConnectionState property.
            this.ConnectionStatus = m_lantevioDongle.TcpConnection.ConnectionState.ToString();
            ((INotifyPropertyChangedWrapper)this.m_lantevioDongle.TcpConnection).PropertyChanged += ConnectionStateChangedHandler;
            InitializeIpModes();
            InitializeEditableValues();
        }

        void ConnectionStateChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            // Other property names raised by the connection are ignored.
            if (e.PropertyName == "ConnectionState")
            {
                this.ConnectionStatus = m_lantevioDongle.TcpConnection.ConnectionState.ToString();
            }
        }
        #endregion

        #region Friendly-Name
        /// <summary>
        /// Notifies the dongle to set the friendly name with the editable dongle name.
        /// </summary>
        public void NotifyDongleNameSettingApply()
        {
            // A request made while one is pending is dropped; the flag is cleared by the response
            // or timeout callback.
            if (this.ChangeFriendlyName_Busy) return;
            this.ChangeFriendlyName_Busy = true;

            this.LantevioDongle.SetFriendlyName(EditableFriendlyName, 
                new DelegateType_LantevioSetDongleSettingsCallback(SetFriendlyName_onResponse),
                new DelegateType_LantevioTimeoutCallback(SetFriendlyName_onTimeout));
        }

        void SetFriendlyName_onResponse(T_LantevioDongle dongle_, bool result_, object information_)
        {
            // On rejection the editable name reverts to the name the dongle reports; on success it
            // is left as entered.
            if (result_ == false)
            {
                this.EditableFriendlyName = dongle_.FriendlyName;
            }

            this.ChangeFriendlyName_Busy = false;
        }
        void SetFriendlyName_onTimeout(LantevioTimeoutTypes timeoutType_)
        {
            // A timeout also discards the pending name, replacing it with the dongle's current
            // one.
            this.ChangeFriendlyName_Busy = false;
            this.EditableFriendlyName = this.LantevioDongle.FriendlyName;
        }
        #endregion

        #region Edit-IP-Settings
        /// <summary>
        /// Sets the IP address, Subnet Mask, Default Gateway and IP Mode.
        /// </summary>
        public void NotifyIpSettingsApply()
        {
            // Guards against overlapping IP changes in the same way as the rename.
            if (this.ChangeIpSettings_Busy) return;
            this.ChangeIpSettings_Busy = true;

            // For any mode other than MANUAL_IP, the address, mask and gateway sent are all
            // 0.0.0.0. The setters that follow rebuild each parts array, so the first assignments
            // only supply zeroed bytes to the IPAddress constructors.
            if ((LantevioDongleIpAddressModes)this.EditableSelectedComboBoxIpMode.Tag != LantevioDongleIpAddressModes.MANUAL_IP)
            {
                EditableIpAddressParts = new byte[4];
                EditableIpAddress = new IPAddress(EditableIpAddressParts);
                EditableSubnetMaskParts = new byte[4];
                EditableSubnetMask = new IPAddress(EditableSubnetMaskParts);
                EditableDefaultGatewayParts = new byte[4];
                EditableDefaultGateway = new IPAddress(EditableDefaultGatewayParts);
            }

            // The mode sent is the Tag of the selected combo box item, which is always a
            // LantevioDongleIpAddressModes value.
            this.LantevioDongle.SetIpSettings(EditableIpAddress, EditableSubnetMask, EditableDefaultGateway, (LantevioDongleIpAddressModes)this.EditableSelectedComboBoxIpMode.Tag,
                new DelegateType_LantevioSetDongleSettingsCallback(onSetIpAddress_NormalResponse),
                new DelegateType_LantevioTimeoutCallback(onSetIpAddress_TimeoutResponse), false);
        }

        void onSetIpAddress_NormalResponse(T_LantevioDongle dongle_, bool result_, object information_)
        {
            // Only an accepted change restarts the dongle and marks it inactive; a rejection just
            // clears the busy flag.
            if (result_ == true)
            {
                dongle_.Restart(new DelegateType_LantevioSetDongleSettingsCallback(Restart_OnResponse), new DelegateType_LantevioTimeoutCallback(Restart_OnTimeout));
                T_LantevioAgent.MarkDongleAsInactive(dongle_);
            }
            this.ChangeIpSettings_Busy = false;
        }
        void onSetIpAddress_TimeoutResponse(LantevioTimeoutTypes timeoutType_)
        {
            // A timeout leaves the editable values as entered and only clears the flag.
            this.ChangeIpSettings_Busy = false;
        }
        void Restart_OnResponse(T_LantevioDongle dongle_, bool result_, object reserved_)
        {
        }
        void Restart_OnTimeout(LantevioTimeoutTypes timeoutType_)
        {
        }
        #endregion

        #region Set-Firmware-Update-Mode
        /// <summary>
        /// Puts the dongle into firmware update mode and then launches the firmware programmer.  
        /// </summary>
        public void NotifyUpdateFirmwareApply()
        {
            // Flag for firmware update
            if (this.UpdateFirmware_Busy) return;
            // Stays set until the programmer process exits or fails to launch.
            this.UpdateFirmware_Busy = true;

            // Update Firmware
            LantevioDongle.SetFirmwareUpdateMode(
                new DelegateType_LantevioSetDongleSettingsCallback(SetFirmwareUpdateMode_onResponse),
                new DelegateType_LantevioTimeoutCallback(SetFirmwareUpdateMode_onTimeout));
        }
        void SetFirmwareUpdateMode_onResponse(T_LantevioDongle dongle_, bool result_, object reserved_)
        {
            // The response and the timeout are handled alike: the programmer is launched whatever
            // result_ is. The 0 only fills the parameter; the handler does not read timeoutType_.
            SetFirmwareUpdateMode_onTimeout(0);
        }
        void SetFirmwareUpdateMode_onTimeout(LantevioTimeoutTypes timeoutType_)
        {
            // Launch Firmware Programmer
            string programmerLocation = System.AppDomain.CurrentDomain.BaseDirectory + @"\Programmer-UI.exe";
            // Looks first beside the running program, then in the Debug and then the Release
            // output folder of a Programmer-UI project three levels up. If none exists, the last
            // path is still tried, and Process.Start fails into the catch blocks below.
            if (!System.IO.File.Exists(programmerLocation))
            {
                programmerLocation = System.AppDomain.CurrentDomain.BaseDirectory + @"..\..\..\Programmer-UI\bin\Debug\Programmer-UI.exe";
                if (!System.IO.File.Exists(programmerLocation))
                {
                    programmerLocation = System.AppDomain.CurrentDomain.BaseDirectory + @"..\..\..\Programmer-UI\bin\Release\Programmer-UI.exe";
                }
            }

            try
            {
                // The dongle's IP address and subnet mask are passed in their string form as two
                // space-separated arguments.
                Process p = Process.Start(programmerLocation,
                    m_lantevioDongle.IpAddress + " " + m_lantevioDongle.SubnetMask);

                // A background task waits for the programmer to exit, so the busy flag stays set
                // for the whole run without blocking this thread. The flag is then cleared from
                // that task's thread.
                Task firmwareUpdateTask = new Task(() =>
                    {
                         p.WaitForExit();
                        this.UpdateFirmware_Busy = false;
                        return;
                    });

                firmwareUpdateTask.Start();
            }
            catch (System.InvalidOperationException)
            {
                // A failed launch shows a message and clears the flag at once, since no task was
                // started to clear it.
                MessageBox.Show("There was an error in launching the firmware programmer.");
                this.UpdateFirmware_Busy = false;
            }
            catch (System.ComponentModel.Win32Exception)
            {
                MessageBox.Show("There was an error in launching the firmware programmer.");
                this.UpdateFirmware_Busy = false;
            }

            // Runs whether or not the launch succeeded, so the dongle is marked inactive in every
            // case.
            T_LantevioAgent.MarkDongleAsInactive(LantevioDongle);
        }
        #endregion


        /// <summary>
        /// Builds one item for each mode except UNKNOWN; lookups elsewhere match on each item's
        /// Tag.
        /// </summary>
        void InitializeIpModes()
        {
            // The Tag of each item is its LantevioDongleIpAddressModes value; the selection logic
            // matches on it.
            this.ComboBoxIpModes = new List<ComboBoxItem>(4);
            ComboBoxItem ipMode_manual = new ComboBoxItem();
            ipMode_manual.Content = "Manually Configured";
            ipMode_manual.ToolTip = "Manually specify the IP address, Subnet Mask and Default Gateway.";
            ipMode_manual.Tag = LantevioDongleIpAddressModes.MANUAL_IP;
            ComboBoxIpModes.Add(ipMode_manual);

            ComboBoxItem ipMode_dhcp = new ComboBoxItem();
            ipMode_dhcp.Content = "DHCP Assigned (Automatic)";
            ipMode_dhcp.ToolTip = @"Obtain an IP address automatically from a DHCP server on the network. "
                + @"Most residential wireless routers have built in DHCP servers. (Not recommended)";
            ipMode_dhcp.Tag = LantevioDongleIpAddressModes.DHCP_ASSIGNED;
            ComboBoxIpModes.Add(ipMode_dhcp);

            ComboBoxItem ipMode_artnet_primary = new ComboBoxItem();
            ipMode_artnet_primary.Content = "Artnet Primary (2.x.x.x)";
            ipMode_artnet_primary.ToolTip = @"This is an automatic way to assign IP addresses in the Artnet primary range according to "
                + "the Artistic License scheme intending to reduce the chance of IP address conflicts.";
            ipMode_artnet_primary.Tag = LantevioDongleIpAddressModes.ARTNET_PRIMARY_RANGE;
            ComboBoxIpModes.Add(ipMode_artnet_primary);

            ComboBoxItem ipMode_artnet_secondary = new ComboBoxItem();
            ipMode_artnet_secondary.Content = "Artnet Secondary (10.x.x.x)";
            ipMode_artnet_secondary.ToolTip = @"This is an automatic way to assign IP addresses in the Artnet secondary range according to "
                + "the Artistic License scheme intending to reduce the chance of IP address conflicts.";
            ipMode_artnet_secondary.Tag = LantevioDongleIpAddressModes.ARTNET_SECONDARY_RANGE;
            ComboBoxIpModes.Add(ipMode_artnet_secondary);
        }

        /// <summary>
        /// The PropertyChanged subscription keeps the editable fields in step with the dongle, and
        /// Dispose removes it. The addresses are copied before the mode is selected; selecting the
        /// mode then sets IsIpAddrSettingsEditable and IpMode.
        /// </summary>
        void InitializeEditableValues()
        {
            ((INotifyPropertyChangedWrapper)m_lantevioDongle).PropertyChanged += LantevioDonglePropertyChanged;

            EditableFriendlyName = m_lantevioDongle.FriendlyName;
            EditableIpAddress = m_lantevioDongle.IpAddress;
            EditableSubnetMask = m_lantevioDongle.SubnetMask;
            EditableDefaultGateway = m_lantevioDongle.DefaultGateway;

            // UNKNOWN has no combo box item, so MANUAL_IP is shown instead, which also makes the
            // IP fields editable.
            if (m_lantevioDongle.IpAddressMode == LantevioDongleIpAddressModes.UNKNOWN)
            {
                EditableSelectedComboBoxIpMode = (from item in ComboBoxIpModes where (LantevioDongleIpAddressModes)item.Tag == LantevioDongleIpAddressModes.MANUAL_IP select item).First();
            }
            else
            {
                EditableSelectedComboBoxIpMode = (from item in ComboBoxIpModes where (LantevioDongleIpAddressModes)item.Tag == m_lantevioDongle.IpAddressMode select item).First();
            }
        }

        void LantevioDonglePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            T_LantevioDongle dongle = (sender as T_LantevioDongle);
            if (dongle == null)
            {
                // Only T_LantevioDongle instances are subscribed, so any other sender is a fault in
                // this program.
                throw new Program.ProgrammersFaultException("Unable to cast the sender as a T_LantevioDongle");
            }
            // A reported change overwrites the matching editable field and discards any unsaved
            // edit; other property names are ignored.
            switch (e.PropertyName)
            {
                case "FriendlyName":
                    this.EditableFriendlyName = dongle.FriendlyName;
                    break;
                case "IpAddress":
                    this.EditableIpAddress = dongle.IpAddress;
                    break;
                case "SubnetMask":
                    this.EditableSubnetMask = dongle.SubnetMask;
                    break;
                case "DefaultGateway":
                    this.EditableDefaultGateway = dongle.DefaultGateway;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Removing the handler stops the dongle's event from holding a reference to this item.
        /// </summary>
        public void Dispose()
        {
            ((INotifyPropertyChangedWrapper)m_lantevioDongle).PropertyChanged -= LantevioDonglePropertyChanged;
        }
    }
    #endregion
}
