/*
 * The shared base for canvas nodes. It holds an optional position, center coordinates, a lock flag
 * and a display label, and wraps a model object through the base constructor. Each setter stores
 * the value and raises a change notification under the property's name, except Locked, which
 * raises none. Derived nodes can override RefreshNode and DisplayLabel.
 */
using CommonLibrary;
using Program;
using System.ComponentModel;

namespace ViewModels
{
    public abstract class VM_Node : NewViewModelBase, IPositionable, ILabelable
    {
        public VM_Node(INotifyPropertyChanged modelObject_)
            : base(modelObject_)
        {
        }

        /// <summary>
        /// Null means no position has been assigned yet.
        /// </summary>
        private double? m_xPosition;

        public double? XPosition
        {
            get
            {
                return m_xPosition;
            }
            set
            {
                m_xPosition = value;
                NotifyPropertyChanged("XPosition");
            }
        }

        private double? m_yPosition;

        public double? YPosition
        {
            get
            {
                return m_yPosition;
            }
            set
            {
                m_yPosition = value;
                NotifyPropertyChanged("YPosition");
            }
        }

        private double? m_IPositionableCenterX;

        public double? IPositionableCenterX
        {
            get
            {
                return m_IPositionableCenterX;
            }
            set
            {
                m_IPositionableCenterX = value;
                NotifyPropertyChanged("IPositionableCenterX");
            }
        }

        private double? m_IPositionableCenterY;

        public double? IPositionableCenterY
        {
            get
            {
                return m_IPositionableCenterY;
            }
            set
            {
                m_IPositionableCenterY = value;
                NotifyPropertyChanged("IPositionableCenterY");
            }
        }

        /// <summary>
        /// An auto-property, so changes to it raise no PropertyChanged notification, unlike the
        /// position members.
        /// </summary>
        public bool Locked
        {
            get;
            set;
        }

        /// <summary>
        /// Does nothing in the base class. Derived nodes override it to refresh their own state.
        /// </summary>
        public virtual void RefreshNode()
        { }

        private string m_displayLabel;

        public virtual string DisplayLabel
        {
            get
            {
                return m_displayLabel;
            }
            // Only derived classes can set the label. Each set raises a "DisplayLabel" change
            // notification.
            protected set
            {
                m_displayLabel = value;
                NotifyPropertyChanged("DisplayLabel");
            }
        }
    }
}
