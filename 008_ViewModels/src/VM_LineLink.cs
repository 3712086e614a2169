/*
 * A line on the canvas that joins a parent tree node to one of its child nodes. Setting either end
 * raises a change notification. Its position members always read 0 and ignore writes, and it
 * always reports Locked as true, so the line's geometry has to come from the two nodes it
 * connects.
 */
using CommonLibrary;
using Program;

namespace ViewModels
{
    public class VM_LineLink : INotifyPropertyChangedWrapper, IPositionable
    {
        private ITraversableTreeNode m_parentNode;
        private ITraversableTreeNode m_childNode;

        public ITraversableTreeNode ParentNode
        {
            get
            {
                return m_parentNode;
            }
            set
            {
                m_parentNode = value;
                NotifyPropertyChanged("ParentNode");
            }
        }

        public ITraversableTreeNode ChildNode
        {
            get
            {
                return m_childNode;
            }
            set
            {
                m_childNode = value;
                NotifyPropertyChanged("ChildNode");
            }
        }

        public double? XPosition
        {
            get
            {
                return 0;
            }
            set
            {

            }
        }

        public double? YPosition
        {
            get
            {
                return 0;
            }
            set
            {

            }
        }

        public double? IPositionableCenterX
        {
            get
            {
                return 0;
            }
            set
            {

            }
        }

        public double? IPositionableCenterY
        {
            get
            {
                return 0;
            }
            set
            {

            }
        }

        /// <summary>
        /// Always true, so the link cannot be marked as movable.
        /// </summary>
        public bool Locked
        {
            get { return true; }
        }
    }
}
