/*
 * Models a 512-channel DMX universe as a grid in which each channel holds a stack of rows. Each
 * patched device is drawn as a run of parts that share one row across its footprint, while devices
 * at address 0 sit in a separate unpatched list. Dragging works through pick-up, hover and
 * put-down callbacks: a pick-up records the device and the channel that was grabbed, and each
 * hover over a channel redraws the device, records it as pending and compacts the rows.
 * CommitPatch, called directly or through AutoPatch, writes the pending addresses to the devices,
 * and their success or failure events recolour the grid and advance the progress bar.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using CommonLibrary;
using Program;
using Theatre;

namespace ViewModels
{
    /// <summary>
    /// This contains logic that is associated with the device patching window, which
    /// allows users to patch DMX enabled lighting devices.
    /// </summary>
    public class VM_PatchWindow : ViewModelBase, IDisposable
    {
        /// <summary>
        /// The colours are hardcoded - not part of the general theming.
        /// </summary>
        static readonly Brush m_alertBorder =            new SolidColorBrush(Color.FromRgb(107, 52, 52));
        static readonly Brush m_alertBackground =        new SolidColorBrush(Color.FromRgb(182, 89, 89));
        static readonly Brush m_alertBackgroundDark =    new SolidColorBrush(Color.FromRgb(167, 81, 81));
        static readonly Brush m_warningBorder =          new SolidColorBrush(Color.FromRgb(123, 107, 75));
        static readonly Brush m_warningBackground =      new SolidColorBrush(Color.FromRgb(223, 222, 126));
        static readonly Brush m_okBorder =               new SolidColorBrush(Color.FromRgb(71, 97, 61));
        static readonly Brush m_okBackground =           new SolidColorBrush(Color.FromRgb(115, 185, 88));
        static readonly Brush m_okBackgroundDark =       new SolidColorBrush(Color.FromRgb(88, 142, 68));
        static readonly Brush m_devicePartDarkBackground = new SolidColorBrush(Color.FromRgb(65, 65, 65));
        static readonly Brush m_devicePartLightBackground = new SolidColorBrush(Color.FromRgb(76, 76, 76));
        private int                                            m_progressBarValue;
        private bool m_overlappingDevices = false;
        public bool IsApplyPatchEnabled
        {
            get { return m_isApplyPatchEnabled; }
            set
            {
                m_isApplyPatchEnabled = value;
                NotifyPropertyChanged("IsApplyPatchEnabled");
            }
        }
        public bool IsAutoPatchButtonEnabled
        {
            get { return m_isAutoPatchButtonEnabled; }
            set
            {
                m_isAutoPatchButtonEnabled = value;
                NotifyPropertyChanged("IsAutoPatchButtonEnabled");
            }
        }

        private bool m_isApplyPatchEnabled = true;
        private bool m_isAutoPatchButtonEnabled = true;
        private string m_ProgressBarText = String.Empty;
        public int ProgressBarValue
        {
            get
            {
                return m_progressBarValue;
            }
            private set
            {
                m_progressBarValue = value;
                base.NotifyPropertyChanged("ProgressBarValue");
            }
        }
        public bool OverlappingDevices
        {
            get { return m_overlappingDevices; }
            private set
            {
                m_overlappingDevices = value;
                NotifyPropertyChanged("OverlappingDevices");
            }
        }
        public bool IllegalPatch { get; private set; }
        private ObservableCollection<IDMXAddressable> m_unpatchedDevices;
        public ObservableCollection<IDMXAddressable> UnpatchedDevices
        {
            get { return m_unpatchedDevices; }
            private set
            {
                m_unpatchedDevices = value;
            }
        }
        /// <summary>
        /// Maps each device moved or auto-assigned since the last commit to its proposed 1-based
        /// start address, where 0 means it was dropped back in the unpatched list. Adding a device
        /// again overwrites its entry, and CommitPatch empties the map.
        /// </summary>
        private Dictionary<IDMXAddressable, ushort> m_devicesPendingPatch;
        public ObservableCollection<IDMXAddressable> m_patchedDevices;
        public ObservableCollection<IDMXAddressable> PatchedDevices
        {
            get { return m_patchedDevices; }
            private set
            {
                m_patchedDevices = value;
            }
        }
        /// <summary>
        /// Keyed 0 to 511, while each channel's own ChannelNumber runs from 1 to 512, so channel N
        /// is found at key N - 1.
        /// </summary>
        private Dictionary<ushort, VM_PatchWindow_DmxChannel> m_dmxChannels;
        public Dictionary<ushort, VM_PatchWindow_DmxChannel> DmxChannels
        {
            get { return m_dmxChannels; }
            private set
            {
                m_dmxChannels = value;
            }
        }

        private IDMXPatchable m_port;
        /// <summary>
        /// The device currently being dragged, or null. Pick-ups are ignored while it is set, and
        /// NotifyPutDown clears it.
        /// </summary>
        private IDMXAddressable m_deviceToMove;
        /// <summary>
        /// The 1-based position within the dragged device's footprint that was grabbed. Hovering
        /// over channel C places the device starting at C - m_deviceSelectChannel + 1.
        /// </summary>
        private int m_deviceSelectChannel;
        /// <summary>
        /// The last channel hovered over, used to skip repeated hover events on the same channel.
        /// </summary>
        private VM_PatchWindow_DmxChannel m_lastChannel;
        /// <summary>
        /// Set by AutoPatch so that the final IncrementProgressBar call also restores the view
        /// through HandleAutoPatchCompleted.
        /// </summary>
        private bool m_isAutoPatching;
        /// <summary>
        /// The number of device outcomes IncrementProgressBar still expects for the current commit.
        /// </summary>
        private int m_pendingPatchCount;

        public VM_PatchWindow(IDMXPatchable port_)
        {
            m_port = port_;
            DmxChannels = new Dictionary<ushort, VM_PatchWindow_DmxChannel>(512);
            // Builds all 512 channels up front. Key i gets channel number i + 1, the put-down and
            // hover callbacks, and an alternating device-part shade (lighter for odd keys, darker
            // for even keys).
            for (ushort i = 0; i < 512; i++)
            {
                VM_PatchWindow_DmxChannel channel = new VM_PatchWindow_DmxChannel((ushort)(i + 1), NotifyPutDown, NotifyPickedUpItemHoverOver);
                DmxChannels.Add(i, channel);
                if(i%2 == 1)
                {
                    DmxChannels[i].DevicePartBackgroundColor = m_devicePartLightBackground;
                }
                else
                {
                    DmxChannels[i].DevicePartBackgroundColor = m_devicePartDarkBackground;
                }
                
            }
            if(DmxChannels.Count != 512)
            {
                throw new Program.ProgrammersFaultException("You should have 512 channels in a DMX universe");
            }
            // The collections must exist before RefreshAllDevicesInView, which fills them from the
            // port.
            UnpatchedDevices = new ObservableCollection<IDMXAddressable>();
            PatchedDevices = new ObservableCollection<IDMXAddressable>();
            m_devicesPendingPatch = new Dictionary<IDMXAddressable, ushort>();
            RefreshAllDevicesInView();
        }

        private void RefreshAllDevicesInView()
        {
            #region Remove all references to existing devices from the view
            // Every device of the port is taken off the grid first, so the redraw below cannot
            // leave a second copy of it.
            UnpatchedDevices.Clear();
            foreach(IDMXAddressable device in m_port.AllDevices)
            {
                RemovePatchedDeviceFromView(device);
            }
            #endregion

            #region Draw all devices for the first time
            foreach(IDMXAddressable device in m_port.AllDevices)
            {
                // Devices with no start address or a zero footprint are shown nowhere. Start 0
                // means unpatched and goes to the list. Any other start is drawn in OK colours
                // because it is the device's current address; for example, start 20 with footprint
                // 6 fills channels 20 to 25.
                if(device.DMX512StartAddress != null && device.DMX512Footprint > 0)
                {
                    int start = device.DMX512StartAddress.GetValueOrDefault();
                    int end = start + device.DMX512Footprint - 1;
                    if(start == 0)
                    {
                        UnpatchedDevices.Add(device);
                    }
                    else
                    {
                        DrawDeviceAtLocation(start, end, device, false);
                    }
                }
            }
            #endregion

            CheckForOverlappingDevices();
        }
        /// <summary>
        /// Pick-up from the unpatched list. It is ignored while another device is being dragged or
        /// if the device is not in that list. The grab point is the device's first channel, so
        /// hovering over channel C places it at C.
        /// </summary>
        public void NotifyPickUp(IDMXAddressable device_)
        {
            if(m_deviceToMove != null)
            {
                return;
            }
            if(!UnpatchedDevices.Contains(device_))
            {
                return;
            }
            System.Console.WriteLine("Notify pick up");
            m_deviceToMove = device_;
            m_deviceSelectChannel = 1;
        }
        /// <summary>
        /// Pick-up from a part in the grid. NONE placeholders cannot be picked up. A device that
        /// can identify itself is told to do so until NotifyPutDown.
        /// </summary>
        private void NotifyPickUp(VM_PatchWindow_DevicePart devicePart_)
        {
            if(devicePart_ == null)
            {
                return;
            }
            if(m_deviceToMove != null)
            {
                return;
            }
            if(devicePart_.PartPosition == PartPositions.NONE)
            {
                return;
            }
            m_deviceToMove = devicePart_.Device;
            if(m_deviceToMove is IIdentifiable)
            {
                (m_deviceToMove as IIdentifiable).Identify = true;
            }
            m_deviceSelectChannel = 1;
            // For a part other than the device's first, this scans channels upwards from key 0,
            // counting the device's parts that come before the clicked one. Example: a device at
            // channels 10 to 13 grabbed at channel 12 counts parts at keys 9 and 10, which gives
            // m_deviceSelectChannel 3. If key 512 is reached without finding the part, it throws.
            if(devicePart_.PartPosition != PartPositions.LEFT && devicePart_.PartPosition != PartPositions.ALLINONE)
            {
                bool found = false;
                ushort index = 0;
                while(!found)
                {
                    for(ushort i = 0; i < DmxChannels[index].NextNewIndex; i++)
                    {
                        if(DmxChannels[index].DeviceParts[i].Device == m_deviceToMove)
                        {
                            if(devicePart_ == DmxChannels[index].DeviceParts[i])
                            {
                                found = true;
                                break;
                            }
                            else
                            {
                                m_deviceSelectChannel++;
                            }
                        }
                    }
                    index++;
                    if(!found && index >= 512)
                    {
                        throw new ProgrammersFaultException("Alex, you made some stupid programming mistake");
                    }
                }
            }
        } 
        /// <summary>
        /// Hover over the window outside the grid while dragging. A device still on the grid is
        /// taken off it, recorded as pending address 0 and shown in the unpatched list. A device
        /// already in the list is left alone.
        /// </summary>
        public void NotifyPickedUpItemHoverOver()
        {
            System.Console.WriteLine("hover over patch window");
            if(m_deviceToMove != null)
            {
                if(!UnpatchedDevices.Contains(m_deviceToMove))
                {
                    RemovePatchedDeviceFromView(m_deviceToMove);
                    AddDeviceToPendingPatchList(0);
                    UnpatchedDevices.Add(m_deviceToMove);
                }
            }

        }
        /// <summary>
        /// Hover over a channel while dragging. Repeated events for the same channel return early.
        /// </summary>
        private void NotifyPickedUpItemHoverOver(VM_PatchWindow_DmxChannel channel_)
        {
            System.Console.WriteLine("Hover over channel");
            if (m_lastChannel != null && m_lastChannel == channel_)
            {
                return;
            }
            // The device leaves the unpatched list as soon as it enters the grid.
            if (UnpatchedDevices.Contains(m_deviceToMove))
            {
                UnpatchedDevices.Remove(m_deviceToMove);
            }
            
            m_lastChannel = channel_;
            if(m_deviceToMove == null)
            {
                return;
            }
            // The old drawing is removed first so the device is never shown twice and its own
            // parts do not count as occupied rows when its new row is chosen.
            RemovePatchedDeviceFromView(m_deviceToMove);
            if(channel_.ChannelNumber < 0 || channel_.ChannelNumber > 512)
            {
                throw new Exception();
            }
            else if(channel_.ChannelNumber == 0)
            {
                UnpatchedDevices.Add(m_deviceToMove);
            }
            else
            {
                // Start and end follow from the grab point. Example: grabbed at position 3 with
                // footprint 4, hovering over channel 20 gives 18 to 21. Near the left edge, start
                // is pinned to 1, so channel 1 at position 3 gives 1 to 4. Past the right edge,
                // the range is shifted left: channel 511, position 1, footprint 4 gives end 514
                // and offset 2, so 509 to 512.
                int start = channel_.ChannelNumber - m_deviceSelectChannel + 1;
                int end = channel_.ChannelNumber + m_deviceToMove.DMX512Footprint - m_deviceSelectChannel;
                if(start < 1)
                {
                    start = 1;
                    end = start + m_deviceToMove.DMX512Footprint - 1;
                }
                if(end > 512)
                {
                    int offset = end - 512;
                    end = 512;
                    start = start - offset;
                }
                // Drawn in warning colours because the address is not yet committed, then recorded
                // as pending.
                DrawDeviceAtLocation(start, end, m_deviceToMove, true);
                AddDeviceToPendingPatchList(start);
            }
            // Compacting and the overlap check run after every move so that gaps and clashes match
            // the new layout.
            SquashDevices();
            CheckForOverlappingDevices();

        }
        /// <summary>
        /// Records the dragged device's proposed start and replaces any earlier proposal. Callers
        /// pass 0 for unpatched or the start worked out while hovering; the value is cast to
        /// ushort.
        /// </summary>
        private void AddDeviceToPendingPatchList(int startChannel_)
        {
            if (m_devicesPendingPatch.ContainsKey(m_deviceToMove))
            {
                m_devicesPendingPatch[m_deviceToMove] = (ushort)startChannel_;
            }
            else
            {
                m_devicesPendingPatch.Add(m_deviceToMove, (ushort)startChannel_);
            }
        }
        /// <summary>
        /// Compacts the grid. Wherever row j of a channel holds a NONE placeholder, a device that
        /// starts in a higher row of that channel is moved down to row j if CheckRowIsEmpty reports
        /// that row free for the range passed. The device keeps its current colours. Example: after
        /// a device in row 0 is removed, a device in row 1 that starts at the same channel can drop
        /// to row 0.
        /// </summary>
        private void SquashDevices()
        {
            for(int i = 0; i < DmxChannels.Count; i++)
            {
                for(int j = 0; j < DmxChannels[(ushort)i].NextNewIndex; j++)
                {
                    if(DmxChannels[(ushort)i].DeviceParts[j].PartPosition == PartPositions.NONE)
                    {
                        for(int k = j + 1; k < DmxChannels[(ushort)i].NextNewIndex; k++)
                        {
                            if(DmxChannels[(ushort)i].DeviceParts[k].PartPosition == PartPositions.ALLINONE || DmxChannels[(ushort)i].DeviceParts[k].PartPosition == PartPositions.LEFT)
                            {
                                IDMXAddressable device = DmxChannels[(ushort)i].DeviceParts[k].Device;
                                if(CheckRowIsEmpty(i, i + device.DMX512Footprint, j))
                                {
                                    Brush bgColour = DmxChannels[(ushort)i].DeviceParts[k].BackgroundColor;
                                    Brush borderColour = DmxChannels[(ushort)i].DeviceParts[k].BorderColor;
                                    RemovePatchedDeviceFromView(device);
                                    // AddDeviceToPatch takes 1-based channels, so key i becomes
                                    // start i + 1 and the run ends at i + footprint.
                                    AddDeviceToPatch(i + 1, i + device.DMX512Footprint, device, j, bgColour, borderColour);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Ends a drag by stopping identification and clearing the dragged device. The device stays
        /// wherever the last hover put it, and its pending address is unchanged.
        /// </summary>
        public void NotifyPutDown()
        {
            if(m_deviceToMove is IIdentifiable)
            {
                (m_deviceToMove as IIdentifiable).Identify = false;
            }
            m_deviceToMove = null;
            m_deviceSelectChannel = 1;
        }
        public string ProgressBarText 
        {
            get
            {
                return m_ProgressBarText;
            }
            set
            {
                m_ProgressBarText = value;
                NotifyPropertyChanged("ProgressBarText");
            }
        }
        /// <summary>
        /// Gives every device with a footprint consecutive addresses from 1, in the port's order,
        /// and commits them. If they do not fit in 512 channels, it raises an alert and discards
        /// all pending entries, including those made by dragging. It then restores the controls
        /// without changing any device.
        /// </summary>
        public void AutoPatch()
        {
            if(m_port.AllDevices.Count == 0)
            {
                return;
            }
            m_isAutoPatching = true;
            SetupViewForAutoPatching();
            if(!TryCalculateNewDmxAddressses())
            {
                T_RDMAlert.RaiseAlert(AlertSource.System, "Autopatching error: The total DMX footprint of all devices is greater than 512", this);
                m_devicesPendingPatch.Clear();
                m_pendingPatchCount = 0;
                HandleAutoPatchCompleted();
                return;
            }
            CommitPatch();
        }

        private void SetupViewForAutoPatching()
        {
            ProgressBarText = "Auto-patching in progress...";
            ProgressBarValue = 5;
            IsApplyPatchEnabled = false;
            IsAutoPatchButtonEnabled = false;
        }

        /// <summary>
        /// Example: footprints 4, 0 and 10 give starts 1 and 5, the zero-footprint device is
        /// skipped, and nextAddress ends at 14. The method fails as soon as a device would pass
        /// channel 512, for example nextAddress 510 with footprint 3. Entries added before the
        /// failure stay in the map for the caller to clear.
        /// </summary>
        private bool TryCalculateNewDmxAddressses()
        {
            ushort nextAddress = 0;
            foreach(IDMXAddressable device in m_port.AllDevices)
            {
                if(device.DMX512Footprint != 0)
                {
                    if (nextAddress + device.DMX512Footprint > 512)
                    {
                        return false;
                    }
                    if (m_devicesPendingPatch.ContainsKey(device))
                    {
                        m_devicesPendingPatch.Remove(device);
                    }
                    m_devicesPendingPatch.Add(device, (ushort)(nextAddress + 1));
                    nextAddress += device.DMX512Footprint;
                }
            }
            return true;
        }

        /// <summary>
        /// Clears the auto-patch state and redraws all devices from their current addresses, which
        /// replaces the pending warning colours. It then re-enables both buttons.
        /// </summary>
        private void HandleAutoPatchCompleted()
        {
            m_isAutoPatching = false;
            ProgressBarText = string.Empty;
            ProgressBarValue = 100;
            RefreshAllDevicesInView();
            IsApplyPatchEnabled = true;
            IsAutoPatchButtonEnabled = true;
        }

        /// <summary>
        /// Applies every pending address by sorting devices into three groups. Devices already at
        /// the proposed address are only recoloured. Devices proposed for 0 are refused, because
        /// unpatching is not allowed, and put back where they were. The rest have their address set
        /// and finish through the succeeded or failed handlers. Each device produces one
        /// IncrementProgressBar call, which is why m_pendingPatchCount starts at the size of the
        /// map.
        /// </summary>
        public void CommitPatch()
        {
            m_pendingPatchCount = m_devicesPendingPatch.Count;
            if(m_pendingPatchCount == 0)
            {
                return;
            }
            IsApplyPatchEnabled = false;
            ProgressBarValue = 5;
            List<IDMXAddressable> alreadyPatched = new List<IDMXAddressable>();
            List<IDMXAddressable> invalidDMXAddressSet = new List<IDMXAddressable>();
            List<IDMXAddressable> validDMXAddressSet = new List<IDMXAddressable>();
            foreach(KeyValuePair<IDMXAddressable, ushort> pair in m_devicesPendingPatch)
            {
                IDMXAddressable device = pair.Key;
                int newStartAddress = pair.Value;
                // DMX512StartAddress is nullable, so a device without an address never matches
                // here. A device at 0 that is proposed for 0 counts as already patched, and
                // ColourPatchedDevice then colours nothing because its first index is -1.
                if (device.DMX512StartAddress == newStartAddress)
                {
                    alreadyPatched.Add(device);
                }
                else if(newStartAddress == 0)
                {
                    invalidDMXAddressSet.Add(device);
                }
                else
                {
                    validDMXAddressSet.Add(device);
                }
            }
            foreach(IDMXAddressable d in alreadyPatched)
            {
                ColourPatchedDevice(d);
                IncrementProgressBar();
            }
            foreach(IDMXAddressable d in invalidDMXAddressSet)
            {
                T_RDMAlert.RaiseAlert(AlertSource.User, "Invalid operation: Cannot unpatch a device once it has been patched", d);
                HandleInvalidPatchOperation(d);
            }

            foreach(IDMXAddressable d in validDMXAddressSet)
            {
                ushort newDMXStartAddress;
                if (m_devicesPendingPatch.TryGetValue(d, out newDMXStartAddress))
                {
                    HandleValidPatchOperation(d, newDMXStartAddress);
                }
                else
                {
                    T_RDMAlert.RaiseAlert(AlertSource.User, "Unexpected error: Unable to determine the new DMX512StartAddress to assign to the device", d);
                    HandleInvalidPatchOperation(d);
                }
            }
            // The map is cleared at once. Outstanding results are tracked only by
            // m_pendingPatchCount and the attached handlers.
            m_devicesPendingPatch.Clear();
        }
        /// <summary>
        /// Raised by a device once its new address is set. Colouring its parts OK also detaches
        /// both handlers, and then one outcome is counted.
        /// </summary>
        private void SetDmxAddressSucceededHandler(object sender, EventArgs e)
        {
            IDMXAddressable device = sender as IDMXAddressable;
            if(device != null)
            {
                ColourPatchedDevice(device);
                IncrementProgressBar();
            }
        }
        /// <summary>
        /// Raises an alert, redraws the device from the address it now reports and counts one
        /// outcome.
        /// </summary>
        private void SetDmxAddressFailedHandler(object sender, EventArgs e)
        {
            IDMXAddressable device = sender as IDMXAddressable;
            if(device != null)
            {
                T_RDMAlert.RaiseAlert(AlertSource.User, device.ToString() + ": Failed to set DMX start address", device);
                ReplaceDeviceAtOriginalLocation(device);
                IncrementProgressBar();
            }
        }
        /// <summary>
        /// The handlers are attached before the assignment so that an outcome raised from within
        /// the setter is still caught. ColourPatchedDevice detaches them again.
        /// </summary>
        private void HandleValidPatchOperation(IDMXAddressable device, int deviceNewStartAddress)
        {
            device.SetDMXAddressSucceeded += SetDmxAddressSucceededHandler;
            device.SetDMXAddressFailed += SetDmxAddressFailedHandler;
            device.DMX512StartAddress = (ushort)deviceNewStartAddress;
        }
        /// <summary>
        /// For a refused change, the device is taken out of the unpatched list, redrawn at its
        /// current address and counted as one outcome.
        /// </summary>
        private void HandleInvalidPatchOperation(IDMXAddressable device)
        {
            if (UnpatchedDevices.Contains(device))
            {
                UnpatchedDevices.Remove(device);
            }
            ReplaceDeviceAtOriginalLocation(device);
            IncrementProgressBar();
        }
        /// <summary>
        /// Colours the device's parts OK in every channel of its current address range; for
        /// example, start 5 with footprint 3 covers keys 4 to 6. With start 0 the index is -1, and
        /// the i &gt;= 0 test ends the loop at once. Channels where the device is not found are
        /// skipped. Afterwards the patch result handlers are detached.
        /// </summary>
        private void ColourPatchedDevice(IDMXAddressable device_)
        {
            int index = device_.DMX512StartAddress.Value - 1;
            int end = index + device_.DMX512Footprint;
            int height = -1;
            for (int i = index; i >= 0 && i < end; i++)
            {
                height = FindDeviceHeightInChannel(device_, (ushort)i);
                if (height > -1)
                {
                    DmxChannels[(ushort)i].DeviceParts[height].BackgroundColor = m_okBackground;
                    DmxChannels[(ushort)i].DeviceParts[height].BorderColor = m_okBorder;
                }
            }
                        device_.SetDMXAddressSucceeded -= SetDmxAddressSucceededHandler;
                        device_.SetDMXAddressFailed -= SetDmxAddressFailedHandler;
        }
        /// <summary>
        /// Returns the lowest row of the channel at the given key that holds the device, or -1 if
        /// no row does.
        /// </summary>
        private int FindDeviceHeightInChannel(IDMXAddressable device_, ushort channelIndex_)
        {
            for (int i = 0; i < DmxChannels[channelIndex_].DeviceParts.Count; i++)
            {
                if (DmxChannels[channelIndex_].DeviceParts[i].Device == device_)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// A row above 0 means at least one row lies beneath it, so the channel holds more than one
        /// row.
        /// </summary>
        private bool IsMultipleDevicesPerChannel(int devicePartsHeight_)
        {
            if (devicePartsHeight_ <= 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Redraws the device from the address it reports. Start 0 puts it in the unpatched list
        /// without adding it twice, and any other start draws it there. Either way it is then
        /// coloured OK and its handlers are detached.
        /// </summary>
        private void ReplaceDeviceAtOriginalLocation(IDMXAddressable device_)
        {
            RemovePatchedDeviceFromView(device_);
            if (device_.DMX512StartAddress.Value == 0)
            {
                if (!UnpatchedDevices.Contains(device_))
                {
                    UnpatchedDevices.Add(device_);
                }
            }
            else
            {
                DrawDeviceAtLocation(device_.DMX512StartAddress.Value, device_.DMX512StartAddress.Value + device_.DMX512Footprint - 1, device_, true);
            }
            ColourPatchedDevice(device_);
        }
        public bool IsSettingAddress {get; private set;}
        /// <summary>
        /// Moves the bar by a share of the remaining distance for each outcome, using integer
        /// division. Example with four outcomes starting at 5: 5 + 95/4 = 28, 28 + 72/3 = 52, 52 +
        /// 48/2 = 76, and the last outcome sets 100. The last outcome also re-enables Apply, clears
        /// the pending map and ends an auto-patch. At 1 the count is not reduced, and at 0 nothing
        /// happens.
        /// </summary>
        private void IncrementProgressBar()
        {
            if(m_pendingPatchCount > 1)
            {
                ProgressBarValue += (100 - ProgressBarValue)/m_pendingPatchCount;
                m_pendingPatchCount--;
            }
            else if(m_pendingPatchCount == 1)
            {
                ProgressBarValue = 100;
                IsApplyPatchEnabled = true;
                m_devicesPendingPatch.Clear();
                if(m_isAutoPatching)
                {
                    HandleAutoPatchCompleted();
                }
            }
        }
        #region Methods for managing grid contents
        /// <summary>
        /// Removes a device's parts from every channel. Where the device is the top row, that row
        /// is removed, followed by any NONE placeholders left on top, so a stack never ends in a
        /// gap. Where it sits lower, its part becomes a NONE placeholder instead, which keeps the
        /// rows above at their heights. Adding and removing rows runs through
        /// UIDispatcher.DispatcherThread.Invoke, while existing parts are edited in place.
        /// </summary>
        private void RemovePatchedDeviceFromView(IDMXAddressable device_)
        {
            ushort index = 0;
            while (index < 512)
            {
                if (DmxChannels[index].DeviceParts.Count > 0)
                {
                    if (DmxChannels[index].DeviceParts.Last().Device == device_)
                    {
                        int maxSize = DmxChannels[index].NextNewIndex - 1;
                        Action action = () => { DmxChannels[index].DeviceParts.RemoveAt(maxSize); };
                        UIDispatcher.DispatcherThread.Invoke(action);
                        while(DmxChannels[index].DeviceParts.Count > 0 && DmxChannels[index].DeviceParts.Last().PartPosition == PartPositions.NONE)
                        {
                            action = () => { DmxChannels[index].DeviceParts.Remove(DmxChannels[index].DeviceParts.Last()); };
                            UIDispatcher.DispatcherThread.Invoke(action);
                        }
                    }
                    else
                    {
                        for (int j = DmxChannels[index].NextNewIndex - 1; j >= 0; j--)
                        {
                            if (DmxChannels[index].DeviceParts[j].Device == device_)
                            {
                                DmxChannels[index].DeviceParts[j].PartPosition = PartPositions.NONE;
                                DmxChannels[index].DeviceParts[j].Device = null;
                                break;
                            }
                        }
                    }
                }
                ++index;
            }
        }
        /// <summary>
        /// Draws a device over channels start_ to end_ (1-based, inclusive) in the lowest row free
        /// across that range. An end past 512 is cut to 512 and the device is drawn in alert
        /// colours. A start of 0 or less restarts the device at channel 1 for its full footprint.
        /// Otherwise newLocation chooses warning colours for an uncommitted place and OK colours
        /// for the current address. Example: channels 10 to 13 with row 0 taken at channel 12 gives
        /// row 1.
        /// </summary>
        private void DrawDeviceAtLocation(int start_, int end_, IDMXAddressable device_, bool newLocation )
        {
            bool outOfBounds = false;
            if (end_ > 512)
            {
                end_ = 512;
                outOfBounds = true;
            }
            if (start_ <= 0)
            {
                start_ = 1;
                end_ = device_.DMX512Footprint;
            }
            Brush background;
            Brush border;
            if (newLocation)
            {
                background = m_warningBackground;
                border = m_warningBorder;
            }
            else
            {
                background = m_okBackground;
                border = m_okBorder;
            }
            int height = FindLowestFreeIndexForDevice(start_, end_);
            if (outOfBounds)
            {
                AddDeviceToPatch(start_, end_, device_, height, m_alertBackground, m_alertBorder);
            }
            else if (height == 0)
            {
                AddDeviceToPatch(start_, end_, device_, height, background, border);
            }
            else 
            {
                AddDeviceToPatch(start_, end_, device_, height, background, border);
            }


        }
        /// <summary>
        /// Creates one part per channel, all in the same row. A single channel gets ALLINONE;
        /// otherwise the first channel gets LEFT, the last RIGHT and any between MIDDLE. Example:
        /// start 3 and end 5 put LEFT at key 2, MIDDLE at key 3 and RIGHT at key 4. Each part
        /// reports pick-ups to NotifyPickUp.
        /// </summary>
        private void AddDeviceToPatch(int start_, int end_, IDMXAddressable device_, int height_, Brush backgroundColor_, Brush borderColor_)
        {
            if(start_ == end_)
            {
                VM_PatchWindow_DevicePart part = new VM_PatchWindow_DevicePart(device_, NotifyPickUp);
                part.PartPosition = PartPositions.ALLINONE;
                part.BackgroundColor = backgroundColor_;
                part.BorderColor = borderColor_;
                AddToChannelAtSpecificHeight(part, height_, start_ - 1);
            }
            else
            {
                for(int i = start_ - 1; i <= end_ - 1; i++)
                {
                    if(i == start_ - 1)
                    {
                        VM_PatchWindow_DevicePart part = new VM_PatchWindow_DevicePart(device_, NotifyPickUp);
                        part.PartPosition = PartPositions.LEFT;
                        part.BackgroundColor = backgroundColor_;
                        part.BorderColor = borderColor_;
                        AddToChannelAtSpecificHeight(part, height_, i);
                    }
                    else if(i == end_ - 1)
                    {
                        VM_PatchWindow_DevicePart part = new VM_PatchWindow_DevicePart(device_, NotifyPickUp);
                        part.PartPosition = PartPositions.RIGHT;
                        part.BackgroundColor = backgroundColor_;
                        part.BorderColor = borderColor_;
                        AddToChannelAtSpecificHeight(part, height_, i);
                    }
                    else
                    {
                        VM_PatchWindow_DevicePart part = new VM_PatchWindow_DevicePart(device_, NotifyPickUp);
                        part.PartPosition = PartPositions.MIDDLE;
                        part.BackgroundColor = backgroundColor_;
                        part.BorderColor = borderColor_;
                        AddToChannelAtSpecificHeight(part, height_, i);
                    }

                }
            }
        }
        /// <summary>
        /// Places a part in a given row of the channel with the given key. If the channel has too
        /// few rows, NONE placeholders fill the gap first: with NextNewIndex 1 and height 3,
        /// placeholders go to rows 1 and 2 and the part to row 3. Otherwise the existing row, which
        /// the free-row search found empty, is replaced.
        /// </summary>
        private void AddToChannelAtSpecificHeight(VM_PatchWindow_DevicePart devicePart_, int height_, int location_)
        {
            if(height_ < 0)
            {
                throw new ProgrammersFaultException("height should never be less than 0");
            }
            if(m_dmxChannels[(ushort)location_].NextNewIndex <= height_)
            {
                Action action = null;
                for (int i = m_dmxChannels[(ushort)location_].NextNewIndex; i < height_; i++)
                {
                    VM_PatchWindow_DevicePart part = new VM_PatchWindow_DevicePart(null, NotifyPickUp);
                    part.PartPosition = PartPositions.NONE;
                    action = () => { m_dmxChannels[(ushort)location_].DeviceParts.Add(part); };
                    UIDispatcher.DispatcherThread.Invoke(action);
                }
                action = () => { m_dmxChannels[(ushort)location_].DeviceParts.Add(devicePart_); };
                UIDispatcher.DispatcherThread.Invoke(action);
            }
            else
            {
                m_dmxChannels[(ushort)location_].DeviceParts[height_] = devicePart_;
            }
            
        }
        /// <summary>
        /// Returns the lowest row that is free across the range. The loop always ends, because any
        /// row at or above every channel's NextNewIndex counts as free.
        /// </summary>
        private int FindLowestFreeIndexForDevice(int start_, int end_)
        {
            int index = 0;
            while (true)
            {
                if (CheckRowIsEmpty(start_, end_, index))
                {
                    break;
                }
                index++;
            }
            return index;
        }
        /// <summary>
        /// A row is free when each channel in the range, clamped to 1 to 512, either has no part at
        /// that row or holds a NONE placeholder there.
        /// </summary>
        private bool CheckRowIsEmpty(int start_, int end_, int heightIndex_)
        {
            if (start_ < 1)
            {
                start_ = 1;
            }
            if(end_ > 512)
            {
                end_ = 512;
            }
            for (int i = start_ - 1; i < end_; i++)
            {
                if (m_dmxChannels[(ushort)i].NextNewIndex > heightIndex_ && m_dmxChannels[(ushort)i].DeviceParts[heightIndex_].PartPosition != PartPositions.NONE)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the largest NextNewIndex among the 1-based channels start_ to end_.
        /// </summary>
        private int FindTopmostIndex(int start_, int end_)
        {
            int maxIndex = 0;
            for (int i = start_; i <= end_; i++)
            {
                maxIndex = Math.Max(maxIndex, m_dmxChannels[(ushort)(i - 1)].NextNewIndex);
            }
            return maxIndex;
        }
        #endregion
        /// <summary>
        /// Recolours each channel and sets OverlappingDevices. A channel with more than one row
        /// gets the alert shade when at least two of its rows hold real parts, and the OK shade
        /// otherwise. Odd keys take the lighter variant of each shade and even keys the darker one.
        /// The flag is set by any channel with more than one row, whether or not the extra rows
        /// hold a device.
        /// </summary>
        private bool CheckForOverlappingDevices()
        {
            bool overlapping = false;
            for (ushort i = 0; i < 512; i++)
            {
                if (DmxChannels[i].NextNewIndex > 1)
                {
                    int num = 0;
                    if (i % 2 == 1)
                    {
                        DmxChannels[i].BackgroundColor = m_okBackground;
                    }
                    else
                    {
                        DmxChannels[i].BackgroundColor = m_okBackgroundDark;
                    }
                    for (int j = 0; j < DmxChannels[i].NextNewIndex; j++)
                    {
                        if (DmxChannels[i].DeviceParts[j].PartPosition != PartPositions.NONE)
                        {
                            num++;
                        }
                        if (num > 1)
                        {
                            if (i % 2 == 1)
                            {
                                DmxChannels[i].BackgroundColor = m_alertBackground;
                            }
                            else
                            {
                                DmxChannels[i].BackgroundColor = m_alertBackgroundDark;
                            }
                            break;
                        }
                    }
                    overlapping = true;
                    continue;
                }
                if (i % 2 == 1)
                {
                    DmxChannels[i].BackgroundColor = m_okBackground;
                }
                else
                {
                    DmxChannels[i].BackgroundColor = m_okBackgroundDark;
                }
            }
            OverlappingDevices = overlapping;
            return overlapping;
        }



        public void Dispose()
        {
        }
    }
}
