/*
 * Represents one cell of a device's bar in the patch grid. It holds the device it belongs to, its
 * position within the bar (LEFT, MIDDLE, RIGHT, ALLINONE, or NONE for an empty placeholder) and
 * its colours, and each of these raises a change notification. The colours can be set only from
 * within the assembly.
 */
using System.Windows.Media;
using CommonLibrary;
using Program;
using Theatre;

namespace ViewModels
{
    public class VM_PatchWindow_DevicePart : ViewModelBase, ILabelable
    {
        private string displayLabel;
        public string DisplayLabel
        {
            get {return displayLabel; }
            set { displayLabel = value; NotifyPropertyChanged("DisplayLabel"); }
        }
        private PartPositions partPosition;
        public PartPositions PartPosition
        {
            get { return partPosition; }
            set { partPosition = value; NotifyPropertyChanged("PartPosition"); }
        }
        private IDMXAddressable device;
        public IDMXAddressable Device
        {
            get { return device; }
            set { device = value; NotifyPropertyChanged("Device"); }
        }
        /// <summary>
        /// The callback supplied by the creator; the parameterless constructor leaves it null.
        /// </summary>
        private DelegateType_PickUpCallback pickUpHandler;
       
        public VM_PatchWindow_DevicePart()
        {
        }
        internal VM_PatchWindow_DevicePart(IDMXAddressable device_, DelegateType_PickUpCallback pickUp_)
        {
            Device = device_;
            pickUpHandler = pickUp_;
        }
       
        /// <summary>
        /// Forwards this part to the pick-up callback. It throws for a NONE placeholder, which has
        /// no device to move.
        /// </summary>
        public void NotifyPickUp()
        {
            if(partPosition == PartPositions.NONE)
            {
                throw new ProgrammersFaultException("Should not pick up a device part that is of type 'none'");
            }
            pickUpHandler(this);
        }

        private Brush m_backgroundColor;
        public Brush BackgroundColor 
        {
            get
            {
                return m_backgroundColor;
            }
            internal set
            {
                m_backgroundColor = value;
                NotifyPropertyChanged("BackgroundColor");
            }
        }

        private Brush m_borderColor;
        public Brush BorderColor
        {
            get
            {
                return m_borderColor;
            }
            internal set
            {
                m_borderColor = value;
                NotifyPropertyChanged("BorderColor");
            }
        }
    }
}
