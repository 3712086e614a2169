/*
 * Presents one device parameter as a single editable control and tracks a value the user has
 * changed but not yet sent. The constructor picks the control kind (ItemType) from the parameter's
 * read-only flag, valid range and custom options, fills the matching fields through DisplayValue,
 * and subscribes to the parameter's get and set replies. Values set by code are flagged with
 * m_isInternalEditingValue first, so the setters store them in m_cachedData. Values set by the
 * user go through MarkPendingGetSetData, which marks the item pending with a red border when they
 * differ from that cache. GetSetPendingData sends the pending value, and the reply handlers reset
 * this state and raise the four notifications the window counts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.ComponentModel;
using Theatre;

namespace ViewModels
{
    public class VM_GetSetWindow_Item :  ViewModelBase, CommonLibrary.ILabelable, IDisposable
    {
        #region constants
        /// <summary>
        /// Shared by all items: gray for a value that matches the cache, red for an unsent change.
        /// </summary>
        private static SolidColorBrush m_brushForNoChanges  = new SolidColorBrush(Color.FromRgb(100, 100, 100)); //Dark Gray
        private static SolidColorBrush m_brushForHasChanged = new SolidColorBrush(Color.FromRgb(180, 0, 0));   //Red
        #endregion constants

        #region fields
        /// <summary>
        /// The wrapped parameter. All gets and sets go through it, and its four reply events drive
        /// this item.
        /// </summary>
        CommonLibrary.IGetSetItem m_getSetItem;

        /// <summary>
        /// Set just before a value property is assigned from device data. The setter then caches
        /// the value instead of marking it pending, and clears the flag again, so it covers exactly
        /// one assignment.
        /// </summary>
        bool m_isInternalEditingValue;
        /// <summary>
        /// The last value shown from the device, as text, which user edits are compared with.
        /// </summary>
        private string m_cachedData;
        /// <summary>
        /// The user value waiting to be sent. It is null until the first user edit, and
        /// GetSetPendingData sends nothing while it is null.
        /// </summary>
        private string m_dataPendingGetSet;
        /// <summary>
        /// Chosen once by SetItemType in the constructor. The typed getters throw when read for
        /// another kind.
        /// </summary>
        public readonly ItemTypes ItemType;
        private string m_displayLabel;
        private bool m_isGetSetPending;
        private bool m_isReadOnly;
        /// <summary>
        /// Copied from the parameter. The window leaves such items out of its bulk read.
        /// </summary>
        public bool IsGetRequiresParamData;

        /// <summary>
        /// Gray or red, from the two shared brushes. It stays null until a user edit or a reply
        /// handler sets it.
        /// </summary>
        private SolidColorBrush m_borderColor;

        //NumberBox
        private uint m_minValue;
        private uint m_maxValue;
        private Int64 m_numberBoxValue;

        //DropDownBox
        private ObservableCollection<ComboBoxItem> m_selectableItems;
        private ComboBoxItem m_selectedItem;

        //ToggleButton
        private Nullable<bool> m_ToggleValue;
        
        //Button
        private string m_buttonFaceText;

        //TextBox
        private string m_textBoxValue;

        //TextBox for ItemType.NumberBoxGetTextBoxResponse
        private string m_textBoxValueForGetWithParamDataResponse;

        /// <summary>
        /// Works like m_isInternalEditingValue but for ToggleValue, whose setter would otherwise
        /// send the new state to the device straight away.
        /// </summary>
        bool m_isToggleChangedInternally;
        #endregion fields


        #region notifications
        /// <summary>
        /// All four events are raised with this item as sender and null arguments. The window
        /// relies on the sender to find the item.
        /// </summary>
        public event EventHandler SetSucceededNotification;
        private void InvokeSetSucceededNotification()
        {
            if (SetSucceededNotification != null)
            {
                SetSucceededNotification(this, null);
            }
        }

        public event EventHandler SetFailedNotification;
        private void InvokeSetFailedNotification()
        {
            if (SetFailedNotification != null)
            {
                SetFailedNotification(this, null);
            }
        }

        public event EventHandler GetSucceededNotification;
        private void InvokeGetSucceededNotification()
        {
            if (GetSucceededNotification != null)
            {
                GetSucceededNotification(this, null);
            }
        }

        public event EventHandler GetFailedNotification;
        private void InvokeGetFailedNotification()
        {
            if (GetFailedNotification != null)
            {
                GetFailedNotification(this, null);
            }
        }
        #endregion notifications

        #region properties
        public string DisplayLabel
        {
            get { return m_displayLabel; }
            private set
            {
                m_displayLabel = value;
                NotifyPropertyChanged("DisplayLabel");
            }
        }

        public bool IsGetSetPending
        {
            get { return m_isGetSetPending; }
            set
            {
                m_isGetSetPending = value;
                NotifyPropertyChanged("IsGetSetPending");
            }
        }

        public bool IsReadOnly
        {
            get { return m_isReadOnly; }
            set
            {
                m_isReadOnly = value;
                NotifyPropertyChanged("IsReadOnly");
                // EditButtonVisibility is derived from this flag, so its change is announced too.
                NotifyPropertyChanged("EditButtonVisibility");
            }
        }

		/// <added>
		/// IMPORTANT!!!!  This property is here to hide the "Set" buttons on ReadOnly items.
		/// This seems like it may cause problems down the road but if you need to remove it
		/// search the solution for the string "EditButtonVisibility" and delete instances
		/// of it so that you don't get error messages in the Output
		/// </added>
        public Visibility EditButtonVisibility
        {
            get
            {
                // Hidden rather than Collapsed, so the button keeps its place in the layout.
                if (IsReadOnly == true)
                {
                    return Visibility.Hidden;
                }
                return Visibility.Visible;
            }
        }

        public SolidColorBrush BorderColor
        {
            get { return m_borderColor; }
            set
            {
                m_borderColor = value;
                NotifyPropertyChanged("BorderColor");
            }
        }

//-----NumberBox-----

        public uint MinValue
        {
            get { return m_minValue; }
            set
            {
                m_minValue = value;
                NotifyPropertyChanged("MinValue");
            }
        }

        public uint MaxValue
        {
            get { return m_maxValue; }
            set
            {
                m_maxValue = value;
                NotifyPropertyChanged("MaxValue");
            }
        }

        public Int64 NumberBoxValue
        {
            get 
            {
                if (ItemType != ItemTypes.NumberBox &&
                    ItemType != ItemTypes.NumberInputTextDisplay)
                {
                    throw new InvalidOperationException("The item type is not NumberBox.");
                }
                return m_numberBoxValue;
            }
            set
            {
                m_numberBoxValue = value;
                NotifyPropertyChanged("NumberBoxValue");
                if (m_isInternalEditingValue)
                {
                    m_cachedData = m_numberBoxValue.ToString();
                }
                else
                {
                    // Example: with "40" cached, a user entry of 42 marks "42" pending in red, and
                    // entering 40 again clears the pending state.
                    MarkPendingGetSetData(m_numberBoxValue.ToString());
                }
                m_isInternalEditingValue = false;
            }
        }

//-----DropDownBox-----

        public ObservableCollection<ComboBoxItem> SelectableItems
        {
            get { return m_selectableItems; }
            private set
            {
                m_selectableItems = value;
                NotifyPropertyChanged("SelectableItems");
            }
        }

        public ComboBoxItem SelectedItem
        {
            get { return m_selectedItem; }

            set
            {
                // A null selection is ignored, so the previous choice and cached value stay.
                if (value != null)
                {
                    m_selectedItem = value;
                    NotifyPropertyChanged("SelectedItem");
                    if (m_isInternalEditingValue)
                    {
                        // The tag is the option's number, or the placeholder's text, turned into a
                        // string.
                        m_cachedData = m_selectedItem.Tag.ToString();
                    }
                    else
                    {
                        MarkPendingGetSetData(m_selectedItem.Tag.ToString());
                    }
                    m_isInternalEditingValue = false;
                }
            }
        }


//-----ToggleButton-----

        public Nullable<bool> ToggleValue
        {
            get 
            {
                if (ItemType != ItemTypes.ToggleButton)
                {
                    throw new InvalidOperationException("The item type is not ToggleButton.");
                }
                return m_ToggleValue;
            }
            set
            {
                m_ToggleValue = value;
                NotifyPropertyChanged("ToggleValue");

                // A change from DisplayValue only shows the device state and clears the flag.
                if (m_isToggleChangedInternally)
                {
                    m_isToggleChangedInternally = false;
                    return;
                }

                //This will only be invoked when a user is changing the toggle switch, not when it
                //is changed from the firmware in response to DisplayValue()
                this.SwapToggleButtonText();
                // A user flip is sent at once with SetData rather than held for the window's
                // commit, and it marks the item pending until the reply comes.
                this.SetToggleButtonData();
            }
        }


//-----Button-----

        public string ButtonFaceText
        {
            get
            {
                if (ItemType != ItemTypes.Button &&
                    ItemType != ItemTypes.ToggleButton)
                {
                        throw new InvalidOperationException("The item type is not Button or ToggleButton.");
                }
                return m_buttonFaceText;
            }
            set
            {
                m_buttonFaceText = value;
                NotifyPropertyChanged("ButtonFaceText");
            }
        }

        public void ButtonPressed()
        {
            if (ItemType == ItemTypes.Button ||
                ItemType == ItemTypes.ToggleButton)
            {
                // Buttons send an empty value. A get-with-parameter item sends the number entered
                // in its box.
                m_getSetItem.GetOrSetData(string.Empty);
            }
            else if (ItemType == ItemTypes.NumberInputTextDisplay)
            {
                m_getSetItem.GetOrSetData(NumberBoxValue.ToString());
            }
        }


//-----TextBox-----

        public string TextBoxValue
        {
            get 
            {
                if (ItemType != ItemTypes.TextBox)
                {
                    throw new InvalidOperationException("The item type is not TextBox.");
                }
                return m_textBoxValue;
            }
            set
            {
                m_textBoxValue = value;
                NotifyPropertyChanged("TextBoxValue");
                if (m_isInternalEditingValue)
                {
                    m_cachedData = m_textBoxValue;
                }
                else
                {
                    MarkPendingGetSetData(m_textBoxValue);
                }
                m_isInternalEditingValue = false;
            }
        }

        public string TextBoxValueForGetWithParamDataResponse
        {
            get { return m_textBoxValueForGetWithParamDataResponse; }
            set
            {
                m_textBoxValueForGetWithParamDataResponse = value;
                NotifyPropertyChanged("TextBoxValueForGetWithParamDataResponse");
            }
        }
        #endregion properties

        #region constructors
        public VM_GetSetWindow_Item(CommonLibrary.IGetSetItem getSetItem_)
        {
            m_getSetItem = getSetItem_;
            DisplayLabel = m_getSetItem.ParameterDescription;
            IsReadOnly = m_getSetItem.IsGetOnly;
            IsGetRequiresParamData = m_getSetItem.IsGetRequiresParamData;

            // IsReadOnly must be set before this call, since SetItemType reads it.
            ItemType = SetItemType();

            if (!IsReadOnly)
            {
                // Set replies are wired up only for writable items. Dispose checks IsReadOnly the
                // same way when removing them.
                m_getSetItem.SetDataSucceeded += new EventHandler(this.SetDataSucceededHandler);
                m_getSetItem.SetDataFailed += new EventHandler(this.SetDataFailedHandler);
                // Toggle and drop-down kinds are chosen only when CustomSetOptions is non-null, so
                // their SelectableItems are filled here before DisplayValue uses them.
                if (m_getSetItem.CustomSetOptions != null)
                {
                    this.DisplayCustomSetOptions();
                }

                if (ItemType == ItemTypes.NumberBox)
                {
                    // Only number boxes take the valid range as their limits among writable kinds.
                    MinValue = m_getSetItem.ValidMinimum;
                    MaxValue = m_getSetItem.ValidMaximum;
                }
            }
            else if (IsReadOnly && ItemType == ItemTypes.NumberInputTextDisplay)
            {
                MinValue = m_getSetItem.ValidMinimum;
                MaxValue = m_getSetItem.ValidMaximum;
                // The 0 is stored as the cached value, so the item does not start out pending.
                m_isInternalEditingValue = true;
                NumberBoxValue = 0;
                TextBoxValueForGetWithParamDataResponse = "<Enter a value above and press the 'Get' button>";
            }

            //Sets the initial value using "GetValue.ValueToDisplay" that the Pids initialize via InitializeProperties()
            DisplayValue();

            // Get replies are wired for every item after the first display, so they only report
            // later reads.
            m_getSetItem.GetDataSucceeded += new EventHandler(this.GetDataSucceededHandler);
            m_getSetItem.GetDataFailed += new EventHandler(this.GetDataFailedHandler);
        }
        #endregion constructors

        #region methods
        private void MarkPendingGetSetData(string dataToGetSet_)
        {
            // Comparison is by text, so a change that is undone before sending counts as no
            // change.
            if (m_cachedData == dataToGetSet_)
            {
                m_dataPendingGetSet = string.Empty;
                IsGetSetPending = false;
                BorderColor = m_brushForNoChanges;
            }
            else
            {
                m_dataPendingGetSet = dataToGetSet_;
                IsGetSetPending = true;
                BorderColor = m_brushForHasChanged;
            }
        }

        public void GetData()
        {
            m_getSetItem.GetData(true);
        }

        public void GetSetPendingData()
        {
            // Sends only once a user edit has set a pending value.
            if (m_dataPendingGetSet != null)
            {
                m_getSetItem.GetOrSetData(m_dataPendingGetSet);
            }
        }

//-----ToggleButton-----

        private void SetToggleButtonData()
        {
            // The option whose label matches the face text, which the user has just swapped, gives
            // the value to send.
            foreach (ComboBoxItem item in SelectableItems)
            {
                if (ButtonFaceText == (string)(item.Content))
                {
                    // Only the low byte of the tag is sent. For example, a tag of 258 sends 2.
                    byte[] data = {(byte)((ushort)(item.Tag) & 0x00FF)};
                    m_getSetItem.SetData(data);
                    IsGetSetPending = true;
                    break;
                }
            }
        }

        private void SwapToggleButtonText()
        {
            if (ItemType != ItemTypes.ToggleButton)
            {
                throw new InvalidOperationException("Unable to change the text on the toggle button for ItemType: " + ItemType);
            }
            // Assumes two options, which SetItemType guarantees for this kind. The first label
            // becomes the second, and any other text becomes the first.
            if (ButtonFaceText == (string)(SelectableItems[0].Content))
            {
                ButtonFaceText = (string)(SelectableItems[1].Content);
            }
            else
            {
                ButtonFaceText = (string)(SelectableItems[0].Content);
            }
        }

        private void DisplayValue()
        {
            DisplayValue(null, null);
        }

        //when non-null event args, event from async creator
        private void DisplayValue(object sender_, EventArgs e_)
        {
            // A button has no value to show, so its face shows the parameter description.
            if (ItemType == ItemTypes.Button)
            {
                ButtonFaceText = m_getSetItem.ParameterDescription;
                return;
            }

            if (ItemType == ItemTypes.NumberBox)
            {
                // An empty display value falls back to DefaultValue. Text that does not parse as
                // an Int32 leaves the box as it was.
                if (m_getSetItem.ValueToDisplay != "")
                {
                    int numberBoxValue;
                    if (Int32.TryParse(m_getSetItem.ValueToDisplay, out numberBoxValue))
                    {
                        m_isInternalEditingValue = true;
                        NumberBoxValue = numberBoxValue;
                    }
                }
                else
                {
                    m_isInternalEditingValue = true;
                    NumberBoxValue = m_getSetItem.DefaultValue;
                }
            }
            else if (ItemType == ItemTypes.ToggleButton)
            {
                if (m_getSetItem.ValueToDisplay != "")
                {
                    byte matchingKeyByte;
                    // The display value is matched against option tags as a byte, so only 0 to 255
                    // can match. No match leaves the face text unchanged.
                    if (byte.TryParse(m_getSetItem.ValueToDisplay, out matchingKeyByte))
                    {
                        foreach (ComboBoxItem comboBoxItem in SelectableItems)
                        {
                            if (comboBoxItem.Tag != null && (ushort)comboBoxItem.Tag == matchingKeyByte)
                            {
                                ButtonFaceText = (string)(comboBoxItem.Content);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    foreach (ComboBoxItem comboBoxItem in SelectableItems)
                    {
                        if (comboBoxItem.Tag != null && (ushort)comboBoxItem.Tag == (ushort)m_getSetItem.DefaultValue)
                        {
                            ButtonFaceText = (string)(comboBoxItem.Content);
                            break;
                        }
                    }
                }

                // Only the labels "On" and "True" count as on. Every other label shows the switch
                // off.
                if (ButtonFaceText == "On" || ButtonFaceText == "True")
                {
                    // The flag makes the toggle setter show this state without sending it.
                    m_isToggleChangedInternally = true;
                    ToggleValue = true;
                }
                else
                {
                    m_isToggleChangedInternally = true;
                    ToggleValue = false;
                }
            }
            else if (ItemType == ItemTypes.DropDownBox)
            {
                bool itemFound = false;
                if (m_getSetItem.ValueToDisplay != "")
                {
                    byte matchingKeyByte;
                    if (byte.TryParse(m_getSetItem.ValueToDisplay, out matchingKeyByte))
                    {
                        foreach (ComboBoxItem comboBoxItem in SelectableItems)
                        {
                            if (comboBoxItem.Tag != null && (ushort)comboBoxItem.Tag == matchingKeyByte)
                            {
                                m_isInternalEditingValue = true;
                                SelectedItem = comboBoxItem;
                                itemFound = true;
                                break;
                            }
                        }
                    }
                }
                else if(m_getSetItem.ValueToDisplay == "" && SelectableItems.Count > 0)
                {
                    //This check ensures that unsupported items do get captured in the list
                    //since in this instance they are "" and never get converted to a byte
                    //to find a corresponding value

                    //Create a new combobox item
                    ComboBoxItem tempItem = new ComboBoxItem();
                    tempItem.Content = "<Select an option>";
                    //Give it a dummy tag value
                    tempItem.Tag = "dummy";
                    //Insert this item at the front of the list
                    SelectableItems.Insert(0, tempItem);

                    //Set this as the selected item in the dropdown
                    m_isInternalEditingValue = true;
                    SelectedItem = tempItem;
                    itemFound = true;
                }

                // Falls back to the option matching DefaultValue when the display value did not
                // parse as a byte or matched no tag.
                if (itemFound == false)
                {
                    foreach (ComboBoxItem comboBoxItem in SelectableItems)
                    {
                        if (comboBoxItem.Tag != null && (ushort)comboBoxItem.Tag == (ushort) m_getSetItem.DefaultValue)
                        {
                            m_isInternalEditingValue = true;
                            SelectedItem = comboBoxItem;
                            break;
                        }
                    }
                }
            }
            else if (ItemType == ItemTypes.TextBox)
            {
                if (m_getSetItem.ValueToDisplay != "")
                {
                    m_isInternalEditingValue = true;
                    TextBoxValue = m_getSetItem.ValueToDisplay;
                }
                else
                {
                    m_isInternalEditingValue = true;
                    TextBoxValue = m_getSetItem.DefaultValue.ToString();
                }
            }
            else if (ItemType == ItemTypes.NumberInputTextDisplay)
            {
                m_isInternalEditingValue = true;	
                // Assigning the current number to itself re-announces it and stores it as cached,
                // so the entered number stays and is not pending.
                NumberBoxValue = NumberBoxValue;
                // The get reply for that number is shown as text beside it.
                TextBoxValueForGetWithParamDataResponse = m_getSetItem.ValueToDisplay;
            }
        }

        private void RefreshDropDownBox(object sender_, EventArgs e_)
        {
            //This re-creates all possible options from the device.
            this.DisplayCustomSetOptions();
            // DisplayCustomSetOptions builds a new list, so a placeholder added by an earlier
            // DisplayValue is gone before the value is shown again.
            this.DisplayValue();
        }

        /// <summary>
        /// Tests run in order and the first match wins. A read-only item needing parameter data
        /// gets NumberInputTextDisplay. A writable item with range 0 to 0, no options and a
        /// non-string type gets Button, and a range of 0 to 255 without options gets NumberBox. Two
        /// options with no "Dummy" key give ToggleButton, and any other set of options gives
        /// DropDownBox. A string type with range 0 to 0, or a range with equal nonzero ends, falls
        /// through to TextBox.
        /// </summary>
        private ItemTypes SetItemType()
        {
            if (IsReadOnly &&
                m_getSetItem.IsGetRequiresParamData)
            {
                return ItemTypes.NumberInputTextDisplay;
            }

            if (IsReadOnly)
            {
                return ItemTypes.TextBox;
            }

            if (m_getSetItem.ValidMinimum == m_getSetItem.ValidMaximum &&
                m_getSetItem.ValidMinimum == 0 &&
                m_getSetItem.CustomSetOptions == null &&
                !m_getSetItem.IsDataTypeString)
            {
                return ItemTypes.Button;
            }

            if (m_getSetItem.ValidMinimum != m_getSetItem.ValidMaximum && m_getSetItem.CustomSetOptions == null)
            {
                return ItemTypes.NumberBox;
            }

            // Two options where one is the "Dummy" placeholder would leave a single real choice,
            // so that case becomes a drop-down instead.
            if (m_getSetItem.CustomSetOptions != null && m_getSetItem.CustomSetOptions.Count == 2 && !m_getSetItem.CustomSetOptions.ContainsKey("Dummy"))
            {
                return ItemTypes.ToggleButton;
            }

            //This will include Device Label also
            if (m_getSetItem.CustomSetOptions != null)
            {
                return ItemTypes.DropDownBox;
            }

            return ItemTypes.TextBox;
        }

        private void DisplayCustomSetOptions()
        {
            // A new collection each time, replacing any earlier one along with any placeholder in
            // it.
            SelectableItems = new ObservableCollection<ComboBoxItem>();
            foreach (KeyValuePair<string, Nullable<ushort>> keyValuePair in m_getSetItem.CustomSetOptions)
            {
                //This is a phony placeholder entry to act as the default in cases where Theatre doesn't
                //have a default response value available.
                if (keyValuePair.Key == "Dummy") continue;

                ComboBoxItem tempComboBoxItem = new ComboBoxItem();
                tempComboBoxItem.Content = keyValuePair.Key;
                // Tag holds the option's numeric value, or null when the dictionary has none.
                // DisplayValue skips null tags when matching.
                tempComboBoxItem.Tag = keyValuePair.Value;
                SelectableItems.Add(tempComboBoxItem);
            }
        }

        //SetData() responses
        private void SetDataSucceededHandler(object sender_, EventArgs e_)
        {
            // m_cachedData is not updated here. It catches up when a later get reply runs
            // DisplayValue, as the window's refresh after a commit does.
            IsGetSetPending = false;
            BorderColor = m_brushForNoChanges;
            InvokeSetSucceededNotification();
        }

        private void SetDataFailedHandler(object sender_, EventArgs e_)
        {
            // For other kinds the red border and the user's value stay on screen. The toggle,
            // already flipped, is reset from the last value the parameter holds.
            IsGetSetPending = false;
            if (ItemType == ItemTypes.ToggleButton)
            {
                this.DisplayValue();    
            }
            InvokeSetFailedNotification();
        }

        //GetData() responses
        private void GetDataSucceededHandler(object sender_, EventArgs e_)
        {
            // Drop-down options are rebuilt from the parameter before the value is shown, so a
            // changed option list appears.
            if (ItemType == ItemTypes.DropDownBox)
            {
                this.RefreshDropDownBox(sender_, e_);
                this.InvokeGetSucceededNotification();
                return;
            }
            else
            {
                DisplayValue(sender_, e_);  //Based on the type of control this will update the display
                if (ItemType == ItemTypes.NumberInputTextDisplay)
                {
                    // The number typed for this get turned the border red, so a successful get
                    // sets it back to gray.
                    BorderColor = m_brushForNoChanges;
                }

                this.InvokeGetSucceededNotification();
            }
        }

        private void GetDataFailedHandler(object sender_, EventArgs e_)
        {
            // A failed get also ends any pending state, the same as a set reply does.
            IsGetSetPending = false;
            if (ItemType == ItemTypes.NumberInputTextDisplay)
            {	
                m_isInternalEditingValue = true;
                // Reassigning the number with the internal flag caches it, so the message can
                // quote it without the item turning pending.
                NumberBoxValue = NumberBoxValue;	
                TextBoxValueForGetWithParamDataResponse = "Unable to retrieve information for the value (" +
                	NumberBoxValue + ") requested";
                BorderColor = m_brushForNoChanges;
            }
            this.InvokeGetFailedNotification();
        }

        public void Dispose()
        {
            // Removes the same handlers the constructor added, using the same IsReadOnly check.
            // Any exception is swallowed so disposing goes on.
            try
            {
                if (!IsReadOnly)
                {
                    m_getSetItem.SetDataSucceeded -= new EventHandler(this.SetDataSucceededHandler);
                    m_getSetItem.SetDataFailed -= new EventHandler(this.SetDataFailedHandler);
                }
                m_getSetItem.GetDataSucceeded -= new EventHandler(this.GetDataSucceededHandler);
                m_getSetItem.GetDataFailed -= new EventHandler(this.GetDataFailedHandler);
            }
            catch (Exception)
            {
            }
        }
        #endregion methods
    }
}
