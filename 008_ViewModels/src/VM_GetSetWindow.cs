/*
 * Builds the view model for a window that lists a device's supported parameters as editable items
 * sorted into tabs, and writes the user's changes back to the device. The constructor wraps each
 * supported PID in a VM_GetSetWindow_Item, files it under one or more tab collections, and then
 * asks every item for its current value. Apply and OK run CommitAllSet, which gathers the items
 * marked pending, subscribes to their four reply events and sends their data. Each reply detaches
 * those handlers and goes through UpdateProgressBar, which raises CommitAllSetPercentageDone until
 * the last reply refreshes all values and fires the success event. OK closes the window through
 * that event by disposing the items and setting DialogResult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Theatre;

namespace ViewModels
{
    public class VM_GetSetWindow : ViewModelBase, IDisposable
    {
#region fields
        /// <summary>
        /// Taken by CommitAllSet and UpdateProgressBar around their changes to the pending list and
        /// to the progress value it drives.
        /// </summary>
        private object m_lock = new object();
        /// <summary>
        /// Items whose reply the running commit still waits for, or null when no commit is running.
        /// UpdateProgressBar removes one item per reply and sets the list to null after the last
        /// one.
        /// </summary>
        private List<VM_GetSetWindow_Item> m_pendingGetSet;

        /// <summary>
        /// One collection per tab. The same item object can sit in more than one of them, as
        /// AddPidToAppropriateTab shows.
        /// </summary>
        private ObservableCollection<VM_GetSetWindow_Item> m_infoItems = new ObservableCollection<VM_GetSetWindow_Item>();
        private ObservableCollection<VM_GetSetWindow_Item> m_networkItems = new ObservableCollection<VM_GetSetWindow_Item>();
        private ObservableCollection<VM_GetSetWindow_Item> m_configItems = new ObservableCollection<VM_GetSetWindow_Item>();
        private ObservableCollection<VM_GetSetWindow_Item> m_lampItems = new ObservableCollection<VM_GetSetWindow_Item>();
        private ObservableCollection<VM_GetSetWindow_Item> m_powerItems = new ObservableCollection<VM_GetSetWindow_Item>();
        private ObservableCollection<VM_GetSetWindow_Item> m_advancedItems = new ObservableCollection<VM_GetSetWindow_Item>();

        /// <summary>
        /// Null until CloseWindow sets it to true. The setter raises a change notification for it.
        /// </summary>
        private bool? m_dialogResult;

        /// <summary>
        /// Progress of the running commit: 5 when it starts and 100 once the last reply has come
        /// in.
        /// </summary>
        private int m_commitAllSetPercentageDone;

        /// <summary>
        /// Kept for the alerts raised on failed replies, where it is passed as a T_RDMDevice; the
        /// as-cast gives null if the device is another kind.
        /// </summary>
        private CommonLibrary.IDeviceWithGetSetItem m_device;
#endregion fields

#region properties
        public ObservableCollection<VM_GetSetWindow_Item> InfoItems
        {
            get { return m_infoItems; }
        }

        public ObservableCollection<VM_GetSetWindow_Item> NetworkItems
        {
            get { return m_networkItems; }
        }

        public ObservableCollection<VM_GetSetWindow_Item> ConfigItems
        {
            get { return m_configItems; }
        }

        public ObservableCollection<VM_GetSetWindow_Item> LampItems
        {
            get { return m_lampItems; }
        }

        public ObservableCollection<VM_GetSetWindow_Item> PowerItems
        {
            get { return m_powerItems; }
        }

        public ObservableCollection<VM_GetSetWindow_Item> AdvancedItems
        {
            get { return m_advancedItems; }
        }

        /// <summary>
        /// Every item of all six tabs in tab order, built afresh on each read. An item filed under
        /// two tabs appears twice.
        /// </summary>
        public IEnumerable<VM_GetSetWindow_Item> Items
        {
            get
            {
                return this.AggregateItems();
            }
        }

        /// <summary>
        /// Raised once per finished commit, after the final refresh. OkButtonPressed hooks
        /// CloseWindow to it.
        /// </summary>
        private event Action m_commitAllSetSucceeded;
        private void InvokeCommitAllSetSucceeded()
        {
            if (m_commitAllSetSucceeded != null)
            {
                m_commitAllSetSucceeded();
            }
        }

        internal bool? DialogResult
        {
            get { return m_dialogResult; }
            private set
            {
                m_dialogResult = value;
                NotifyPropertyChanged("DialogResult");
            }
        }

        public int CommitAllSetPercentageDone
        {
            get { return m_commitAllSetPercentageDone; }
            set
            {
                m_commitAllSetPercentageDone = value;
                NotifyPropertyChanged("CommitAllSetPercentageDone");
            }
        }
#endregion properties

#region constructors
        /// <summary>
        /// Assumes a non-null device. A null SupportedPidsList leaves every tab empty.
        /// </summary>
        public VM_GetSetWindow(CommonLibrary.IDeviceWithGetSetItem device_)
        {
            m_device = device_;
            if (device_.SupportedPidsList != null)
            {
                foreach (CommonLibrary.IGetSetItem pid in device_.SupportedPidsList)
                {
                    // PID 0x8040 is left out only for a T_RDMDevice whose
                    // IsWirelessSolutionsDevice is true. Every PID of any other device is shown.
                    if ((device_ as T_RDMDevice) == null || (device_ as T_RDMDevice).IsWirelessSolutionsDevice == false || pid.PidNumber != 0x8040)
                    {
                        this.AddPidToAppropriateTab(pid);
                    }
                }
            }
            // Starts a get for every item at once so the controls fill with device values. Until
            // the replies arrive, each item shows what its own constructor displayed.
            this.RefreshAllData();
        }
#endregion constructors

#region methods
        /// <summary>
        /// This collects every item marked pending and sends its data. Progress starts at 5 and is
        /// driven by UpdateProgressBar from each item's success or failure notification. If nothing
        /// is pending, progress and the success event are never touched and the pending list is
        /// left null, which OkButtonPressed takes as the sign to close the window at once.
        /// </summary>
        internal void CommitAllSet()
        {
            lock (m_lock)
            {
                m_pendingGetSet = new List<VM_GetSetWindow_Item>();
                foreach (VM_GetSetWindow_Item item in this.Items)
                {
                    if (item.IsGetSetPending)
                    {
                        m_pendingGetSet.Add(item);
                    }
                }

                if (m_pendingGetSet.Count > 0)
                {
                    this.CommitAllSetPercentageDone = 5;
                }
                else
                {
                    m_pendingGetSet = null;
                    return;
                }
            }

            // The pending list is copied because each reply handled by UpdateProgressBar removes
            // an item from m_pendingGetSet. A reply arriving during the loop would otherwise
            // change the list being enumerated, and List enumeration throws when that happens.
            List<VM_GetSetWindow_Item> pendingGetSet = new List<VM_GetSetWindow_Item>();
            foreach (VM_GetSetWindow_Item item in m_pendingGetSet)
            {
                pendingGetSet.Add(item);
            }

            foreach (VM_GetSetWindow_Item item in pendingGetSet)
            {
                // Handlers are attached only for this commit and are detached by whichever
                // notification arrives first, so each item reports progress at most once per
                // commit. Handlers left from an earlier commit still in progress are taken off
                // first, so none is attached twice.
                item.GetSucceededNotification    -= new EventHandler(this.GetSucceeded);
                item.GetFailedNotification       -= new EventHandler(this.GetFailed);
                item.SetSucceededNotification    -= new EventHandler(this.SetSucceeded);
                item.SetFailedNotification       -= new EventHandler(this.SetFailed);
                item.GetSucceededNotification    += new EventHandler(this.GetSucceeded);
                item.GetFailedNotification       += new EventHandler(this.GetFailed);
                item.SetSucceededNotification    += new EventHandler(this.SetSucceeded);
                item.SetFailedNotification       += new EventHandler(this.SetFailed);
                // Sends the item's pending value. Its reply comes back through one of the four
                // handlers just attached.
                item.GetSetPendingData();
            }
        }

        private void UpdateProgressBar(VM_GetSetWindow_Item item_)
        {
            lock (m_lock)
            {
                // A reply left from an earlier commit, for an item this commit doesn't wait for,
                // or after the commit has finished, moves nothing.
                if (m_pendingGetSet == null || !m_pendingGetSet.Contains(item_))
                {
                    return;
                }
                int count = m_pendingGetSet.Count;
                if (count > 1)
                {
                    // Each reply closes an equal share of the remaining gap, using integer
                    // division. With 3 pending, 5 becomes 5 + 95/3 = 36, then 36 + 64/2 = 68, and
                    // the last reply jumps to 100.
                    this.CommitAllSetPercentageDone = this.CommitAllSetPercentageDone + ((100 - this.CommitAllSetPercentageDone) / count);
                    m_pendingGetSet.Remove(item_);
                }
                else if (count == 1)
                {
                    // For the last outstanding reply the item is not removed. Instead every item
                    // is read again so the controls show what the device now holds, and only then
                    // does progress reach 100 and listeners such as CloseWindow run.
                    this.RefreshAllData();
                    this.CommitAllSetPercentageDone = 100;
                    this.InvokeCommitAllSetSucceeded();
                    // Clearing the list marks the commit as finished.
                    m_pendingGetSet = null;
                }
            }
        }

        private void RefreshAllData()
        {
            // Items filed under two tabs appear twice in Items. The Contains check gives each of
            // them a single GetData call.
            List<VM_GetSetWindow_Item> itemList = new List<VM_GetSetWindow_Item>();
            foreach (VM_GetSetWindow_Item item in this.Items)
            {
                // Items whose get needs parameter data are left out of this bulk read.
                if (item.IsGetRequiresParamData)
                {
                    continue;
                }

                if (!itemList.Contains(item))
                {
                    itemList.Add(item);
                }
            }

            foreach (VM_GetSetWindow_Item item in itemList)
            {
                item.GetData();
            }
        }

        private IEnumerable<VM_GetSetWindow_Item> AggregateItems()
        {
            // A fresh collection on every call, so callers iterate a snapshot and changes to it
            // don't reach the tabs.
            ObservableCollection<VM_GetSetWindow_Item> items = new ObservableCollection<VM_GetSetWindow_Item>();
            foreach (VM_GetSetWindow_Item item in InfoItems)
            {
                items.Add(item);
            }

            foreach (VM_GetSetWindow_Item item in NetworkItems)
            {
                items.Add(item);
            }

            foreach (VM_GetSetWindow_Item item in ConfigItems)
            {
                items.Add(item);
            }

            foreach (VM_GetSetWindow_Item item in LampItems)
            {
                items.Add(item);
            }

            foreach (VM_GetSetWindow_Item item in PowerItems)
            {
                items.Add(item);
            }

            foreach (VM_GetSetWindow_Item item in AdvancedItems)
            {
                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// Picks tabs by description text or by PID number, and the blocks are not exclusive.
        /// 0x0400 matches both Info and Config, and 0x0405 matches both Config and Power, so the
        /// item is added to each tab it matches.
        /// </summary>
        private void AddPidToAppropriateTab(CommonLibrary.IGetSetItem pid_)
        {
            bool pidIsGroupedElsewhere = false;
            // One item per PID, shared by every tab it lands in, so a value changed in one tab
            // also shows in the other.
            VM_GetSetWindow_Item item = new VM_GetSetWindow_Item(pid_);

            if (pid_.ParameterDescription == "Device UID" ||
                pid_.ParameterDescription == "Sub-device Address" ||
                pid_.ParameterDescription == "Product Category" ||
                pid_.ParameterDescription == "DMX Footprint" ||
                pid_.ParameterDescription == "Number of Sub-Devices" ||
                pid_.ParameterDescription == "Number of Sensors" ||
                pid_.PidNumber == 0x70 ||
                pid_.PidNumber == 0x80 ||
                pid_.PidNumber == 0x81 ||
                pid_.PidNumber == 0x82 ||
                pid_.PidNumber == 0xC0 ||
                pid_.PidNumber == 0xC1 ||
                pid_.PidNumber == 0xC2 ||
                pid_.ParameterDescription == "DMX Start Address" ||
                pid_.PidNumber == 0x0400 ||
                pid_.PidNumber == 0x11 ||
                pid_.ParameterDescription == "Proxied Devices" ||
                pid_.PidNumber == 0x15 ||
                pid_.PidNumber == 0x120)
            {
                InfoItems.Add(item);
                pidIsGroupedElsewhere = true;
            }

            if (pid_.PidNumber == 0x90 ||
                pid_.PidNumber == 0xB0 ||
                pid_.PidNumber == 0xE0 ||
                pid_.PidNumber == 0xF0 ||
                pid_.PidNumber == 0x0405 ||
                pid_.PidNumber == 0x0400 ||
                pid_.PidNumber == 0x0500 ||
                pid_.PidNumber == 0x0501 ||
                pid_.PidNumber == 0x0600 ||
                pid_.PidNumber == 0x0601 ||
                pid_.PidNumber == 0x0602 ||
                pid_.PidNumber == 0x0603)
            {
                ConfigItems.Add(item);
                pidIsGroupedElsewhere = true;
            }
            
            if (pid_.PidNumber == 0x0401 ||
                pid_.PidNumber == 0x0402 ||
                pid_.PidNumber == 0x0403 ||
                pid_.PidNumber == 0x0404)
            {
                LampItems.Add(item);
                pidIsGroupedElsewhere = true;
            }

            if (pid_.PidNumber == 0x1001 ||
                pid_.PidNumber == 0x1010 ||
                pid_.PidNumber == 0x0405 ||
                pid_.PidNumber == 0x1020 ||
                pid_.PidNumber == 0x1021)
            {
                PowerItems.Add(item);
                pidIsGroupedElsewhere = true;
            }

            // Advanced collects every PID that no block above matched.
            if (!pidIsGroupedElsewhere)
            {
                AdvancedItems.Add(item);
            }
        }
#endregion methods

#region Window Buttons
        /// <summary>
        /// A commit with nothing to send, or one that finished synchronously, leaves no pending
        /// list, so the window closes at once; otherwise it closes when the last reply comes in.
        /// CloseWindow is subscribed at most once, however often OK is pressed.
        /// </summary>
        public void OkButtonPressed()
        {
            CommitAllSet();
            if (m_pendingGetSet == null) { CloseWindow(); return; }
            m_commitAllSetSucceeded -= new Action(this.CloseWindow);
            m_commitAllSetSucceeded += new Action(this.CloseWindow);
        }

        public void CancelButtonPressed()
        {
        }

        public void ApplyButtonPressed()
        {
            // Sends pending changes but keeps the window open. Progress and the final refresh
            // still follow through UpdateProgressBar.
            CommitAllSet();
        }

        public void RefreshButtonPressed()
        {
            // Reads every item again without sending any pending edits.
            RefreshAllData();
        }
#endregion Window Buttons
//--------
#region Notification handlers
        private void GetSucceeded(object sender_, EventArgs e_)
        {
            // The sender must be the item itself, which is how VM_GetSetWindow_Item raises these
            // events. Any other sender is ignored.
            VM_GetSetWindow_Item item = sender_ as VM_GetSetWindow_Item;
            if (item != null)
            {
                // All four handlers are removed, not just this one, so the other three can't count
                // the same item again in this commit.
                item.GetSucceededNotification    -= new EventHandler(this.GetSucceeded);
                item.GetFailedNotification       -= new EventHandler(this.GetFailed);
                item.SetSucceededNotification    -= new EventHandler(this.SetSucceeded);
                item.SetFailedNotification       -= new EventHandler(this.SetFailed);
                UpdateProgressBar(item);
            }
        }

        private void GetFailed(object sender_, EventArgs e_)
        {
            VM_GetSetWindow_Item item = sender_ as VM_GetSetWindow_Item;
            if (item != null)
            {
                item.GetSucceededNotification    -= new EventHandler(this.GetSucceeded);
                item.GetFailedNotification       -= new EventHandler(this.GetFailed);
                item.SetSucceededNotification    -= new EventHandler(this.SetSucceeded);
                item.SetFailedNotification       -= new EventHandler(this.SetFailed);

                // The failure is reported, but the item still counts toward progress so the commit
                // can finish.
                T_RDMAlert.RaiseAlert(AlertSource.WindowAtProgram,
                                       "Get command failed for " + item.DisplayLabel,
                                       m_device as T_RDMDevice);
                UpdateProgressBar(item);
            } 
        }

        private void SetSucceeded(object sender_, EventArgs e_)
        {
            VM_GetSetWindow_Item item = sender_ as VM_GetSetWindow_Item;
            if (item != null)
            {
                item.GetSucceededNotification    -= new EventHandler(this.GetSucceeded);
                item.GetFailedNotification       -= new EventHandler(this.GetFailed);
                item.SetSucceededNotification    -= new EventHandler(this.SetSucceeded);
                item.SetFailedNotification       -= new EventHandler(this.SetFailed);
                UpdateProgressBar(item);
            }
        }

        private void SetFailed(object sender_, EventArgs e_)
        {
            VM_GetSetWindow_Item item = sender_ as VM_GetSetWindow_Item;
            if (item != null)
            {
                item.GetSucceededNotification    -= new EventHandler(this.GetSucceeded);
                item.GetFailedNotification       -= new EventHandler(this.GetFailed);
                item.SetSucceededNotification    -= new EventHandler(this.SetSucceeded);
                item.SetFailedNotification       -= new EventHandler(this.SetFailed);
                // The handlers are already off, so this re-read puts the device's value back on
                // screen without counting as a second reply.
                item.GetData();
                T_RDMAlert.RaiseAlert(AlertSource.WindowAtProgram,
                                       "Set command failed for " + item.DisplayLabel,
                                       m_device as T_RDMDevice);
                UpdateProgressBar(item);
            }
        }
#endregion Notification handlers
//--------
        private void CloseWindow()
        {
            // Items are disposed first, which detaches them from their parameters' reply events,
            // before DialogResult is set.
            this.Dispose();
            DialogResult = true;
        }

        public void Dispose()
        {
            // Each item gets its own try so one failing Dispose doesn't stop the rest. The error
            // is only written to the console.
            foreach (VM_GetSetWindow_Item item in this.Items)
            {
                try
                {
                    item.Dispose();
                }
                catch (Exception e)
                {
                    Console.WriteLine("VM_GetSetWindow: Error in Dispose(): {0}", e.Message);
                }
            }
        }
    }
}
