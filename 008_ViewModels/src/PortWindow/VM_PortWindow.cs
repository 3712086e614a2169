/*
 * Backs the window that edits one dongle port's DMX source and its Art-Net and sACN universe
 * numbers. The constructor fills the mode list for the dongle's model, selects the item matching
 * the port's current state and copies the port's universe numbers into editable properties.
 * ApplyChanges validates the choice and counts how many SET requests will be sent. It then sends
 * the DMX source and, for Art-Net or sACN modes, the universe number. Every reply or timeout calls
 * IncrementProgressBar, which uses the shared m_pendingApplyChangesCount to move the progress bar;
 * the last one restarts the dongle, and a timer re-enables Apply.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using Theatre;
using CommonLibrary;
using Program;
using LANTEVIO;

namespace ViewModels.PortWindow
{
    /// <summary>
    /// Each instance edits the port passed to its constructor, and every public property setter
    /// raises NotifyPropertyChanged so bound controls follow the value.
    /// </summary>
    public class VM_PortWindow : INotifyPropertyChangedWrapper
    {

        /// <summary>
        /// The model of this port's Dongle decides which items are listed, which ports receive SETs
        /// and how many replies ApplyChanges waits for.
        /// </summary>
        private LANTEVIO.T_LantevioDonglePort m_donglePort;

        /// <summary>
        ///  m_isApplyDmxChangeToTwoPorts is for changing the DMX mode of both of port 1 and port2 on a Mock Dongle
        /// </summary>
        /* 
         * If changing the DMX mode of Port 2, port 2 and 1 will both be changed.
         * If changing the DMX mode of Port 1, port 1 AND 2 will both be changed.
         * The Mock Dongle FW requires that both ports toggle between DMX->Ethernet and Ethernet->DMX modes at the same time.
         */
        private bool m_isApplyDmxChangeToTwoPorts;

        /// <summary>
        /// m_pendingApplyChangesCount is the number of inflight SET commands. Used to track which SET request is last so the ProgressBar can be updated appropriately. 
        /// </summary>
        private int m_pendingApplyChangesCount;


        #region PROPERTIES
        /// <summary>
        /// Set to 5 when Apply starts sending and to 100 by the final reply or by the restart timer
        /// handler.
        /// </summary>
        private int m_applyChangesProgressPercentage;
        /// <summary>
        /// ProgressPercentage gets incremented every time all of the controls tell me the value has been changed.
        /// </summary>
        public int ApplyChangesProgressPercentage
        {
            get
            {
                return m_applyChangesProgressPercentage;
            }
            private set
            {
                m_applyChangesProgressPercentage = value;
                NotifyPropertyChanged("ApplyChangesProgressPercentage");
            }
        }

        // Disable the Apply button once it has been clicked
        private bool m_isApplyButtonEnabled = true;
        /// <summary>
        /// False from the moment ApplyChanges starts sending until the final reply or the restart
        /// timer sets it back to true, so a second apply can't start while replies are still
        /// counted.
        /// </summary>
        public bool IsApplyButtonEnabled
        {
            get
            {
                return m_isApplyButtonEnabled;
            }
            set
            {
                m_isApplyButtonEnabled = value;
                NotifyPropertyChanged("IsApplyButtonEnabled");
            }
        }
        /// <summary>
        /// List of [Config_DropDownBox's Items]. The items are the DMX/RDM options.
        /// </summary>
        public List<System.Windows.Controls.ComboBoxItem> ComboBoxDmxSources { get; private set; }

        private System.Windows.Controls.ComboBoxItem m_selectedComboBoxDmxSource;
        /// <summary>
        /// After ApplyChanges() is run, do not write visibility logic here. Instead, ChangeDmxSource_onResponse handles the visibility logic.
        /// </summary>
        public System.Windows.Controls.ComboBoxItem SelectedComboBoxDmxSource
        {
            get
            {
                return m_selectedComboBoxDmxSource;
            }
            // Setting this property is what switches IsArtnetOptionSelected and
            // IsSacnOptionSelected, and ApplyChanges reads those two flags to pick the universe
            // SET and count its reply. The value must be a list item whose Tag is a DmxModes,
            // since Tag is cast without a check.
            set
            {
                m_selectedComboBoxDmxSource = value;
                NotifyPropertyChanged("SelectedComboBoxDmxSource");
                // Both Art-Net directions count as the Art-Net option; for example, DMX -> Artnet
                // sets IsArtnetOptionSelected to true and IsSacnOptionSelected to false, so the
                // two flags never both hold.
                if ((DmxModes)m_selectedComboBoxDmxSource.Tag == DmxModes.DMX_TO_ARTNET || (DmxModes)m_selectedComboBoxDmxSource.Tag == DmxModes.ARTNET_TO_DMX)
                {
                    IsArtnetOptionSelected = true;
                }

                else
                {
                    IsArtnetOptionSelected = false;
                }


                if ((DmxModes)m_selectedComboBoxDmxSource.Tag == DmxModes.sACN_TO_DMX || (DmxModes)m_selectedComboBoxDmxSource.Tag == DmxModes.DMX_TO_sACN)
                {
                    IsSacnOptionSelected = true;
                }

                else
                {
                    IsSacnOptionSelected = false;
                }
            }
        }

        private bool m_isArtnetOptionSelected;
        public bool IsArtnetOptionSelected
        {
            get
            {
                return m_isArtnetOptionSelected;
            }
            set
            {
                m_isArtnetOptionSelected = value;
                NotifyPropertyChanged("IsArtnetOptionSelected");
            }
        }

        /// <summary>
        /// Holds the typed value until ApplyChanges sends it as a ushort; a reply or timeout then
        /// overwrites it with the port's ArtnetToDmxUniverseNumber.
        /// </summary>
        private int m_editableArtnetUniverseNumber;
        public int EditableArtnetUniverseNumber
        {
            get
            {
                return m_editableArtnetUniverseNumber;
            }
            set
            {
                m_editableArtnetUniverseNumber = value;
                NotifyPropertyChanged("EditableArtnetUniverseNumber");
            }
        }

        /// <summary>
        /// Upper bound for the Art-Net box, set once in InitializeEditableUniverseNumbers from the
        /// dongle's IsArtnet3Compatible flag.
        /// </summary>
        private int m_maxValidArtnetUniverseNumber;
        public int MaxValidArtnetUniverseNumber
        {
            get
            {
                return m_maxValidArtnetUniverseNumber;
            }
            set
            {
                m_maxValidArtnetUniverseNumber = value;
                NotifyPropertyChanged("MaxValidArtnetUniverseNumber");
            }
        }

        private bool m_isSacnOptionSelected;
        public bool IsSacnOptionSelected
        {
            get
            {
                return m_isSacnOptionSelected;
            }
            set
            {
                m_isSacnOptionSelected = value;
                NotifyPropertyChanged("IsSacnOptionSelected");
            }
        }

        /// <summary>
        /// Sent as a ushort by ChangeSacnUniverseNumber; a reply or timeout reloads it from the
        /// port's SacnUniverseNumber.
        /// </summary>
        private int m_editableSacnUniverseNumber;
        public int EditableSacnUniverseNumber
        {
            get
            {
                return m_editableSacnUniverseNumber;
            }
            set
            {
                m_editableSacnUniverseNumber = value;
                NotifyPropertyChanged("EditableSacnUniverseNumber");
            }
        }

        /// <summary>
        /// Fixed at 63999 for every model by InitializeEditableUniverseNumbers.
        /// </summary>
        private int m_maxValidSacnUniverseNumber;
        public int MaxValidSacnUniverseNumber
        {
            get
            {
                return m_maxValidSacnUniverseNumber;
            }
            set
            {
                m_maxValidSacnUniverseNumber = value;
                NotifyPropertyChanged("MaxValidSacnUniverseNumber");
            }
        }

        // Because of output flickering after a mode change, the Dongle must be rebooted whenever its DMX source changes.
        private bool m_isDonglePendingRestart;

        // Timer used for showing the "Dongle rebooting..." before allowing the user to click the Apply button again
        private Timer m_donglePendingRestartTimer = new Timer();
        #endregion Properties

        /// <summary>
        /// The models that show each port on its own, so that the window edits its own port only.
        /// </summary>
        private bool IsOwnPortModel
        {
            // Recomputed on each read from the dongle's ModelName and true for exactly D1, D2,
            // D1p, D1e and A2. These models take the same branches as B2_Single_Port in most model
            // checks below, but IsArtnetUniverseNumberValid does not include them.
            get
            {
                DongleModels model = m_donglePort.Dongle.ModelName;
                return model == DongleModels.D1 || model == DongleModels.D2 || model == DongleModels.D1p || model == DongleModels.D1e || model == DongleModels.A2;
            }
        }

        #region CONSTRUCTORS
        /// <summary>
        /// The list must be built before InitializeEditableDmxSource searches it for the item to
        /// select.
        /// </summary>
        public VM_PortWindow(LANTEVIO.T_LantevioDonglePort donglePort_)
        {
            m_donglePort = donglePort_;
            PopulateDmxSourcesComboxBox();
            InitializeEditableDmxSource();
            InitializeEditableUniverseNumbers();
        }
        #endregion Constructors

        #region METHODS

        /// <summary>
        /// Builds the mode list for the dongle's model. A1 gets only the ArtNet -&gt; DMX item.
        /// Other models get an optional leading Unassigned item, then the six shared modes, then a
        /// trailing Unassigned item when the port's mode is UNASSIGNED. Example: a D1 port in
        /// DMX_INPUT lists Unassigned first, then the six modes, because DMX_INPUT has no item of
        /// its own.
        /// </summary>
        private void PopulateDmxSourcesComboxBox()
        {
            ComboBoxDmxSources = new List<ComboBoxItem>();

            switch (m_donglePort.Dongle.ModelName)
            {
                case DongleModels.A1:
                    ComboBoxDmxSources.Add(new System.Windows.Controls.ComboBoxItem()
                    {
                        Content = "ArtNet -> DMX",
                        ToolTip = "Convert an incoming ArtNet stream into DMX",
                        Tag = DmxModes.ARTNET_TO_DMX
                    });
                    // Returning here skips the shared items and the trailing UNASSIGNED check, so
                    // an A1 list never holds Unassigned.
                    return;

                case DongleModels.Mock:
                    if (m_donglePort.DmxSource == DmxModes.DMX_OFF)
                    {
                        AddUnassignedToDmxSourcesComboBox();
                    }
                    break;

                case DongleModels.B2_Single_Port:
                // This guarded pattern matches any model for which IsOwnPortModel is true.
                // Title_B2R1 and Title_B2S1 match no case, so they get no leading Unassigned item
                // here.
                case DongleModels _ when IsOwnPortModel:
                    // The modes that these models list no item for show as Unassigned.
                    if (m_donglePort.DmxSource == DmxModes.DMX_OFF || m_donglePort.DmxSource == DmxModes.DMX_INPUT || m_donglePort.DmxSource == DmxModes.DMX_STREAM_NOT_AVAILABLE || m_donglePort.DmxSource == DmxModes.UNKNOWN)
                    {
                        AddUnassignedToDmxSourcesComboBox();
                    }
                    break;

                case DongleModels.Title_B2S2:
                    if (m_donglePort.DmxSource == DmxModes.DMX_OFF)
                    {
                        AddUnassignedToDmxSourcesComboBox();
                    }
                    break;
            }
            ComboBoxDmxSources.Add(new System.Windows.Controls.ComboBoxItem()
            {
                Content = "(RDM) Etherlight Browser -> DMX",
                ToolTip = "RDM injector and generate DMX output from the built-in DMX controller in the Etherlight Browser",
                Tag = DmxModes.LANTEVIO_TO_DMX
            });
            ComboBoxDmxSources.Add(new System.Windows.Controls.ComboBoxItem()
            {
                Content = "(RDM) DMX Through",
                ToolTip = "RDM injector and transmit DMX data through directly",
                Tag = DmxModes.DMX_THROUGH
            });
            ComboBoxDmxSources.Add(new System.Windows.Controls.ComboBoxItem()
            {
                Content = "(RDM) ArtNet -> DMX",
                ToolTip = "Convert an incoming ArtNet stream into DMX",
                Tag = DmxModes.ARTNET_TO_DMX
            });
            ComboBoxDmxSources.Add(new System.Windows.Controls.ComboBoxItem()
            {
                Content = "DMX -> Artnet",
                ToolTip = "Convert an incoming DMX stream into Artnet",
                Tag = DmxModes.DMX_TO_ARTNET
            });
            ComboBoxDmxSources.Add(new System.Windows.Controls.ComboBoxItem()
            {
                Content = "(RDM) sACN -> DMX",
                ToolTip = "Convert an incoming sACN stream into DMX",
                Tag = DmxModes.sACN_TO_DMX
            });
            ComboBoxDmxSources.Add(new System.Windows.Controls.ComboBoxItem()
            {
                Content = "DMX -> sACN",
                ToolTip = "Convert an incoming DMX stream into sACN",
                Tag = DmxModes.DMX_TO_sACN
            });
            // The leading checks above never test UNASSIGNED, so this append can't produce a
            // second Unassigned item.
            if (m_donglePort.DmxSource == DmxModes.UNASSIGNED)
            {
                AddUnassignedToDmxSourcesComboBox();
            }
        }

        /// <summary>
        /// Appends rather than inserts, so the item lands first or last depending on whether it is
        /// called before or after the shared modes are added.
        /// </summary>
        private void AddUnassignedToDmxSourcesComboBox()
        {
            ComboBoxDmxSources.Add(new System.Windows.Controls.ComboBoxItem()
            {
                Content = "Unassigned",
                ToolTip = "The DMX mode has not yet been assigned",
                Tag = DmxModes.UNASSIGNED
            });
        }

        /// <summary>
        /// Set value of ComboBox based on port's current DMX mode
        /// </summary>
        private void InitializeEditableDmxSource()
        {
            // For these models a listed Unassigned item takes precedence over the port's real
            // mode, and the null check at the end then leaves that choice alone.
            if (m_donglePort.Dongle.ModelName == DongleModels.Mock || m_donglePort.Dongle.ModelName == DongleModels.Title_B2S2 || m_donglePort.Dongle.ModelName == DongleModels.B2_Single_Port || IsOwnPortModel)
            {// For Mock and Title Dongle: If an unassigned mode exists, show as selected
                if (ComboBoxDmxSources.Any(item => (DmxModes)item.Tag == DmxModes.UNASSIGNED))
                {
                    SelectedComboBoxDmxSource = ComboBoxDmxSources.Where(item => (DmxModes)item.Tag == DmxModes.UNASSIGNED).First();
                }
            }

            // PopulateDmxSourcesComboxBox adds no Unassigned item for Title_B2R1, so it is added
            // here only when port 2 is also DMX_OFF. Port 2 is read whichever port this window
            // edits. Example: this port DMX_OFF with port 2 in DMX_TO_sACN selects DMX -> sACN.
            if (m_donglePort.Dongle.ModelName == DongleModels.Title_B2R1 && m_donglePort.DmxSource == DmxModes.DMX_OFF)
            {// For Title Dongle: If only this port is unassigned, show the other port's mode as selected
                LANTEVIO.T_LantevioDonglePort otherPort = m_donglePort.Dongle.GetPort(2);
                if (otherPort.DmxSource == DmxModes.DMX_OFF)
                {// if both ports are unassigned
                    AddUnassignedToDmxSourcesComboBox();
                    SelectedComboBoxDmxSource = ComboBoxDmxSources.Where(item => (DmxModes)item.Tag == DmxModes.UNASSIGNED).First();
                }
                else
                {// otherPort has been changed from UNASSIGN
                    SelectedComboBoxDmxSource = ComboBoxDmxSources.Where(item => (DmxModes)item.Tag == otherPort.DmxSource).First();
                }
            }

            // The fallback selects the item whose Tag equals the port's mode. This requires that
            // mode to be among the listed tags, since First throws InvalidOperationException when
            // nothing matches.
            if (SelectedComboBoxDmxSource == null)
            {
                SelectedComboBoxDmxSource = ComboBoxDmxSources.Where(item => (DmxModes)item.Tag == m_donglePort.DmxSource).First();
            }
        }

        /// <summary>
        /// Set values of ArtNet and sACN universe numbers
        /// </summary>
        private void InitializeEditableUniverseNumbers()
        {
            EditableArtnetUniverseNumber = m_donglePort.ArtnetToDmxUniverseNumber;
            // Art-Net 3 compatible dongles allow universes up to 32767, others up to 255.
            MaxValidArtnetUniverseNumber = m_donglePort.Dongle.IsArtnet3Compatible ? 32767 : 255;
            EditableSacnUniverseNumber = m_donglePort.SacnUniverseNumber;
            MaxValidSacnUniverseNumber = 63999;
        }


        /// <summary>
        /// 'Apply' Button
        /// </summary>
        /* 
         * - Mock Dongle : both ports must be set together to either DMX->Ethernet or Ethernet->DMX modes.
         * 
         * - After a change of mode, some random flickering appears on the output.
         *         To avoid this situation, we reboot the Dongle after each port mode change.
         */
        public void ApplyChanges()
        {
            // Unassigned only displays a state that can't be sent, so it is refused before
            // anything is counted, leaving the button enabled and the bar unchanged.
            if ((DmxModes)SelectedComboBoxDmxSource.Tag == DmxModes.UNASSIGNED)
            {
                MessageBox.Show("'" + "UNASSGINED" + "' is not a valid DMX mode. Please select another option.", "Invalid DMX mode selected");
                return;
            }

            // Validation may show Yes/No prompts, and a No aborts here before the progress bar or
            // the button changes.
            if (!CheckIfChangesAreValid())
            {
                return;
            }

            ApplyChangesProgressPercentage = 5; // 5% because 20 steps of 5% is 100% and since the ProgressBar is invisible at 0%, we'll have a 5% non-zero offset
            IsApplyButtonEnabled = false;

            // The pending count must equal the number of replies that will arrive, because
            // IncrementProgressBar finishes on the last one. These three models send two DMX
            // source SETs in ChangeDmxSource. For A1 that happens only when ArtNet -> DMX is
            // selected, which is the only item its list holds.
            if (m_donglePort.Dongle.ModelName == DongleModels.A1 || m_donglePort.Dongle.ModelName == DongleModels.Title_B2R1 || m_donglePort.Dongle.ModelName == DongleModels.Title_B2S2)
            {
                m_pendingApplyChangesCount += 2; // because these models do DMX change on port 1 and port 2 
                
            }
            else if (m_donglePort.Dongle.ModelName == DongleModels.Mock || m_donglePort.Dongle.ModelName == DongleModels.Title_B2S1 || m_donglePort.Dongle.ModelName == DongleModels.B2_Single_Port || IsOwnPortModel)
            {
                // Title_B2S1, B2_Single_Port and the IsOwnPortModel models send a single SET on
                // the edited port.
                m_pendingApplyChangesCount++;
            }
            else
            {
                // This throws before any SET is sent.
                throw new ProgrammersFaultException("Unexpected dongle model");
            }

            // The Art-Net and sACN flags exclude each other, so at most one universe SET is added.
            // Example: Title_B2R1 with DMX -> Artnet counts 2 + 1 = 3 replies.
            if (IsArtnetOptionSelected || IsSacnOptionSelected)
            {
                m_pendingApplyChangesCount++;
            }

            // Cleared here, then set to true by ChangeDmxSource, so the last reply of this apply
            // restarts the dongle instead of ending the apply at once.
            m_isDonglePendingRestart = false;
            // The count alone, not which request a reply belongs to, decides when the apply is
            // done.
            ChangeDmxSource();

            if (IsArtnetOptionSelected)
            {
                ChangeArtnetUniverseNumber();
            }
            if (IsSacnOptionSelected)
            {
                ChangeSacnUniverseNumber();
            }
        }

        /// <summary>
        /// Returns false only when the user answers No to a prompt. The two-port flag is reset on
        /// every call, so a Yes from an earlier apply doesn't carry over.
        /// </summary>
        private bool CheckIfChangesAreValid()
        {
            m_isApplyDmxChangeToTwoPorts = false;
            // Any port number other than 1 is treated as having port 1 as its other port.
            byte otherPortNumber = (m_donglePort.PortNumber == 1) ? (byte)2 : (byte)1;

            if (!IsDmxModeValid(otherPortNumber))// on mock dongle
            {
                DmxModes newMode = (DmxModes)SelectedComboBoxDmxSource.Tag;
                if (MessageBox.Show("Both ports must be set to either DMX->Ethernet mode or Ethernet->DMX mode. "
                    + "Setting this port's mode to " + T_EnumHelper.GetDescription(newMode) + " will also force the other port to be set to the same mode. Continue?",
                    "DMX mode change", MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return false;
                }
                else
                {
                    m_isApplyDmxChangeToTwoPorts = true;
                }
            }
            // Example: typing 37 while the other port holds 50 gives blocks 2 and 3, so the prompt
            // appears.
            if (!IsArtnetUniverseNumberValid(otherPortNumber))
            {
                if (MessageBox.Show("Due to Art-Net protocol limitations, setting this port's universe number to "
                    + EditableArtnetUniverseNumber + " will also force changes to the other ports too. Continue?",
                    "Art-Net universe number change", MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only a Mock dongle of brand TITLE can fail this check. Network-to-DMX modes here
        /// conflict with DMX-to-network modes on the other port, and the reverse also conflicts.
        /// DMX_THROUGH and the off or unassigned states never conflict. Example: selecting sACN
        /// -&gt; DMX while the other port is in DMX_TO_ARTNET returns false.
        /// </summary>
        private bool IsDmxModeValid(byte otherPortNumber)
        {
            // Mock Dongle has different DMX modes for each port, Mock Dongle cannot have Dmx->Ethernet for port1 and Ethernet->Dmx for port 2
            if (m_donglePort.Dongle.ModelName == DongleModels.Mock && m_donglePort.Dongle.DeviceBrand == LantevioDeviceBrands.TITLE)
            {
                // Easier to declare shorter variable names in nested if's
                DmxModes dmxMode = (DmxModes)SelectedComboBoxDmxSource.Tag;
                DmxModes otherPortMode = m_donglePort.Dongle.GetPort(otherPortNumber).DmxSource;

                if ((dmxMode == DmxModes.LANTEVIO_TO_DMX || dmxMode == DmxModes.ARTNET_TO_DMX || dmxMode == DmxModes.sACN_TO_DMX)
                    && (otherPortMode == DmxModes.DMX_TO_ARTNET || otherPortMode == DmxModes.DMX_TO_sACN))
                {
                    return false;
                }
                if ((dmxMode == DmxModes.DMX_TO_ARTNET || dmxMode == DmxModes.DMX_TO_sACN)
                    && (otherPortMode == DmxModes.LANTEVIO_TO_DMX || otherPortMode == DmxModes.ARTNET_TO_DMX || otherPortMode == DmxModes.sACN_TO_DMX))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies only to Mock, Title_B2S1 and B2_Single_Port; every other model passes. The typed
        /// value is compared with the other port's current universe, not with any value still being
        /// sent to it.
        /// </summary>
        private bool IsArtnetUniverseNumberValid(byte otherPortNumber)
        {
            // compare the high byte of the universe value : it has to be the same between port1 and port2
            if (m_donglePort.Dongle.ModelName == DongleModels.Mock || m_donglePort.Dongle.ModelName == DongleModels.Title_B2S1 || m_donglePort.Dongle.ModelName == DongleModels.B2_Single_Port)
            {
                int otherPortNb = m_donglePort.Dongle.GetPort(otherPortNumber).ArtnetToDmxUniverseNumber;
                // Each value is reduced to its block of 16 by subtracting the remainder and
                // dividing. For non-negative numbers this equals integer division by 16, for
                // example (37 - 5) / 16 = 2.
                int UbyteHigh = (EditableArtnetUniverseNumber - (EditableArtnetUniverseNumber % 16)) / 16;
                int otherPortUbyteHigh = (otherPortNb - (otherPortNb % 16)) / 16;

                if (UbyteHigh != otherPortUbyteHigh)
                {
                    return false;
                }
            }
            return true;
        }

        // Increments the ProgressBar after receiving a response or timeout from sending Set_LantevioDongleSettings
        private void IncrementProgressBar()
        {
            // Each call but the last moves the bar by a share of the remaining distance. Example
            // with 3 pending from 5%: 5 + 95/3 = 36, then 36 + 64/2 = 68, and the third call takes
            // the count-1 branch. A call with the count at 0 changes nothing.
            if (m_pendingApplyChangesCount > 1)
            {
                ApplyChangesProgressPercentage += ((100 - ApplyChangesProgressPercentage) / m_pendingApplyChangesCount);
                m_pendingApplyChangesCount--;
            }
            else if (m_pendingApplyChangesCount == 1)
            {
                // With the restart flag set, the last reply restarts the dongle and leaves the
                // count at 1, so the bar and the button wait for the timer handler.
                if (m_isDonglePendingRestart == false)
                {
                    ApplyChangesProgressPercentage = 100; //This is the last increment
                    m_pendingApplyChangesCount = 0; // Guard against duplicate responses so gratuitous apply button clicks don't happen
                    IsApplyButtonEnabled = true;
                }
                else
                {
                    m_donglePort.Dongle.Restart(null,null);
                    // Apply stays disabled for 8000 ms after the restart request, and the bar
                    // keeps its last value meanwhile.
                    m_donglePendingRestartTimer = new Timer(8000);
                    m_donglePendingRestartTimer.Elapsed += new ElapsedEventHandler(m_donglePendingRestartTimer_Elapsed);
                    m_donglePendingRestartTimer.Start();
                }
            }
        }
        /// <summary>
        /// Ends the apply the same way the non-restart branch of IncrementProgressBar does.
        /// </summary>
        private void m_donglePendingRestartTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer that fired is stopped, so each restart wait ends the apply only once, even
            // when a later reply has put a newer timer in the field.
            ((Timer)sender).Stop();
            ApplyChangesProgressPercentage = 100; //This is the last increment
            m_pendingApplyChangesCount = 0; // Guard against duplicate responses so gratuitous apply button clicks don't happen
            IsApplyButtonEnabled = true;

        }
        /// <summary>
        /// Relies on ApplyChanges having set m_pendingApplyChangesCount, because each SET's reply
        /// or timeout decrements it through IncrementProgressBar. It maps the selected mode to
        /// per-port SETs by model. On Title_B2R1, network-to-DMX and through modes go to port 1
        /// with port 2 switched off. DMX-to-network modes go to port 2 with port 1 switched off.
        /// </summary>
        public void ChangeDmxSource()
        {
            m_isDonglePendingRestart = true;
            DmxModes selectedMode = (DmxModes)SelectedComboBoxDmxSource.Tag; //Easier to declare shorter variable names in nested if's

            // No SET is sent unless the mode is ArtNet -> DMX, which is the only item an A1 list
            // holds.
            if (m_donglePort.Dongle.ModelName == DongleModels.A1)
            {
                if (selectedMode == DmxModes.ARTNET_TO_DMX)
                {
                    m_donglePort.Dongle.GetPort(1).SetDmxSource(selectedMode, ChangeDmxSource_onResponse, ChangeDmxSource_onTimeout);
                    // no RDM, so we have to set DMX, but there is nothing on port 2
                    m_donglePort.Dongle.GetPort(2).SetDmxSource(DmxModes.DMX_OFF, ChangeDmxSource_onResponse, ChangeDmxSource_onTimeout);
                }
            }
            else if (m_donglePort.Dongle.ModelName == DongleModels.Title_B2R1)
            {
                if (selectedMode == DmxModes.LANTEVIO_TO_DMX || selectedMode == DmxModes.ARTNET_TO_DMX || selectedMode == DmxModes.sACN_TO_DMX)
                {
                    m_donglePort.Dongle.GetPort(1).SetDmxSource(selectedMode, ChangeDmxSource_onResponse, ChangeDmxSource_onTimeout);
                    // there is nothing on port 2, so we reset it
                    m_donglePort.Dongle.GetPort(2).SetDmxSource(DmxModes.DMX_OFF, ChangeDmxSource_onResponse, ChangeDmxSource_onTimeout);
                }
                else if (selectedMode == DmxModes.DMX_THROUGH)
                {
                    m_donglePort.Dongle.GetPort(1).SetDmxSource(DmxModes.DMX_THROUGH, ChangeDmxSource_onResponse, ChangeDmxSource_onTimeout); //PASS through
                    // case by case we reset the port 2
                    m_donglePort.Dongle.GetPort(2).SetDmxSource(DmxModes.DMX_OFF, ChangeDmxSource_onResponse, ChangeDmxSource_onTimeout);
                }
                else if (selectedMode == DmxModes.DMX_TO_ARTNET)
                {
                    m_donglePort.Dongle.GetPort(1).SetDmxSource(DmxModes.DMX_OFF, ChangeDmxSource_onResponse, ChangeDmxSource_onTimeout); //to reset Port1
                    m_donglePort.Dongle.GetPort(2).SetDmxSource(selectedMode, ChangeDmxSource_onResponse, ChangeDmxSource_onTimeout);
                }
                else if (selectedMode == DmxModes.DMX_TO_sACN)
                {
                    m_donglePort.Dongle.GetPort(1).SetDmxSource(DmxModes.DMX_OFF, ChangeDmxSource_onResponse, ChangeDmxSource_onTimeout); //to reset Port1
                    m_donglePort.Dongle.GetPort(2).SetDmxSource(selectedMode, ChangeDmxSource_onResponse, ChangeDmxSource_onTimeout);
                }
            }
            else if (m_donglePort.Dongle.ModelName == DongleModels.Title_B2S2)
            {
                // Every mode goes to port 1 with port 2 switched off, whichever port this window
                // edits.
                m_donglePort.Dongle.GetPort(1).SetDmxSource(selectedMode, ChangeDmxSource_onResponse, ChangeDmxSource_onTimeout);
                m_donglePort.Dongle.GetPort(2).SetDmxSource(DmxModes.DMX_OFF, ChangeDmxSource_onResponse, ChangeDmxSource_onTimeout);
            }
            else if (m_donglePort.Dongle.ModelName == DongleModels.Mock)
            {
                // Both ports get the same mode, which matches the prompt CheckIfChangesAreValid
                // shows when the two ports would disagree.
                m_donglePort.Dongle.GetPort(1).SetDmxSource(selectedMode, ChangeDmxSource_onResponse, ChangeDmxSource_onTimeout);
                m_donglePort.Dongle.GetPort(2).SetDmxSource(selectedMode, ChangeDmxSource_onResponse, ChangeDmxSource_onTimeout);
            }
            else if (m_donglePort.Dongle.ModelName == DongleModels.B2_Single_Port || m_donglePort.Dongle.ModelName == DongleModels.Title_B2S1 || IsOwnPortModel)
            {
                // Only the edited port is touched here, so a single reply is expected.
                m_donglePort.SetDmxSource(selectedMode, ChangeDmxSource_onResponse, ChangeDmxSource_onTimeout);
            }

            
        }

        /// <summary>
        /// On success the first Unassigned item is removed from the list, since the port now has a
        /// real mode; a failed reply leaves it. Success or failure, the reply counts toward the
        /// progress bar.
        /// </summary>
        private void ChangeDmxSource_onResponse(T_LantevioDonglePort donglePort, bool result, object information)
        {
            if (result)
            {// remove "UNASSIGN" in combobox item.

                ComboBoxItem item = null;
                foreach (ComboBoxItem i in ComboBoxDmxSources)
                {
                    if ((DmxModes)i.Tag == DmxModes.UNASSIGNED)
                    {
                        item = i;
                        break;
                    }
                }
                if(item!=null)
                    ComboBoxDmxSources.Remove(item); // remove "unassign" from the choices
            }
            IncrementProgressBar();
        }
        /// <summary>
        /// A timeout counts as a finished SET, so the pending count still reaches its end when the
        /// dongle doesn't answer.
        /// </summary>
        private void ChangeDmxSource_onTimeout(T_LantevioDonglePort donglePort, LantevioTimeoutTypes timeoutType, object reserved)
        {
            IncrementProgressBar();
        }

        /// <summary>
        /// Follows the port routing of ChangeDmxSource. On Title_B2R1 and A1, ArtNet -&gt; DMX
        /// universes go to port 1 and DMX -&gt; Artnet universes go to port 2. The other listed
        /// models set the edited port.
        /// </summary>
        private void ChangeArtnetUniverseNumber()
        {
            if (m_donglePort.Dongle.ModelName == DongleModels.Title_B2R1 || m_donglePort.Dongle.ModelName == DongleModels.A1)
            {
                if ((DmxModes)SelectedComboBoxDmxSource.Tag == DmxModes.ARTNET_TO_DMX)
                {
                    m_donglePort.Dongle.GetPort(1).SetArtnetUniverseNumber((ushort)EditableArtnetUniverseNumber, ChangeArtnetUniverseNumber_onResponse, ChangeArtnetUniverseNumber_onTimeout);
                }
                else if ((DmxModes)SelectedComboBoxDmxSource.Tag == DmxModes.DMX_TO_ARTNET)
                {
                    m_donglePort.Dongle.GetPort(2).SetArtnetUniverseNumber((ushort)EditableArtnetUniverseNumber, ChangeArtnetUniverseNumber_onResponse, ChangeArtnetUniverseNumber_onTimeout);
                }
            }
            else if (m_donglePort.Dongle.ModelName == DongleModels.B2_Single_Port || m_donglePort.Dongle.ModelName == DongleModels.Mock || m_donglePort.Dongle.ModelName == DongleModels.Title_B2S2 || m_donglePort.Dongle.ModelName == DongleModels.Title_B2S1 || IsOwnPortModel)
            {
                m_donglePort.SetArtnetUniverseNumber((ushort)EditableArtnetUniverseNumber, ChangeArtnetUniverseNumber_onResponse, ChangeArtnetUniverseNumber_onTimeout);
            }
        }
        private void ChangeArtnetUniverseNumber_onResponse(T_LantevioDonglePort donglePort, bool result, object information)
        {
            UpdateEditableArtnetUniverseNumberOnReply();
        }
        private void ChangeArtnetUniverseNumber_onTimeout(T_LantevioDonglePort donglePort, LantevioTimeoutTypes timeoutType, object reserved)
        {
            UpdateEditableArtnetUniverseNumberOnReply();
        }
        /// <summary>
        /// Runs on both reply and timeout. It reloads the box from m_donglePort's
        /// ArtnetToDmxUniverseNumber, so the box shows the port object's value rather than the
        /// typed one, and then counts the reply.
        /// </summary>
        private void UpdateEditableArtnetUniverseNumberOnReply()
        {
            EditableArtnetUniverseNumber = (int)m_donglePort.ArtnetToDmxUniverseNumber;
            IncrementProgressBar();
        }

        private void ChangeSacnUniverseNumber()
        {
            if (m_donglePort.Dongle.ModelName == DongleModels.A1)
            {
                // The A1 list holds only ArtNet -> DMX, so IsSacnOptionSelected can't become true
                // through it and ApplyChanges doesn't call this for A1.
                throw new ProgrammersFaultException("A1 should not be able to choose sACN option.");
            }
            else if (m_donglePort.Dongle.ModelName == DongleModels.Title_B2R1)
            {
                if ((DmxModes)SelectedComboBoxDmxSource.Tag == DmxModes.sACN_TO_DMX)
                {
                    // On Title_B2R1, sACN -> DMX goes to port 1 and DMX -> sACN goes to port 2,
                    // matching where ChangeDmxSource put the mode.
                    m_donglePort.Dongle.GetPort(1).SetSACNUniverse((ushort)EditableSacnUniverseNumber, ChangeSacnUniverseNumber_onResponse, ChangeSacnUniverseNumber_onTimeout);
                }
                else if ((DmxModes)SelectedComboBoxDmxSource.Tag == DmxModes.DMX_TO_sACN)
                {
                    m_donglePort.Dongle.GetPort(2).SetSACNUniverse((ushort)EditableSacnUniverseNumber, ChangeSacnUniverseNumber_onResponse, ChangeSacnUniverseNumber_onTimeout);
                }
            }
            else if (m_donglePort.Dongle.ModelName == DongleModels.B2_Single_Port || m_donglePort.Dongle.ModelName == DongleModels.Mock || m_donglePort.Dongle.ModelName == DongleModels.Title_B2S2 || m_donglePort.Dongle.ModelName == DongleModels.Title_B2S1 || IsOwnPortModel)
            {
                m_donglePort.SetSACNUniverse((ushort)EditableSacnUniverseNumber, ChangeSacnUniverseNumber_onResponse, ChangeSacnUniverseNumber_onTimeout);
            }
        }
        private void ChangeSacnUniverseNumber_onResponse(T_LantevioDonglePort donglePort, bool result, object information)
        {
            UpdateEditableSacnUniverseNumberOnReply();
        }
        private void ChangeSacnUniverseNumber_onTimeout(T_LantevioDonglePort donglePort, LantevioTimeoutTypes timeoutType, object reserved)
        {
            UpdateEditableSacnUniverseNumberOnReply();
        }
        /// <summary>
        /// Reloads the box from m_donglePort's SacnUniverseNumber on reply or timeout, then counts
        /// the reply toward the progress bar.
        /// </summary>
        private void UpdateEditableSacnUniverseNumberOnReply()
        {
            EditableSacnUniverseNumber = (int)m_donglePort.SacnUniverseNumber;
            IncrementProgressBar();
        }
        #endregion METHODS
    }
}
