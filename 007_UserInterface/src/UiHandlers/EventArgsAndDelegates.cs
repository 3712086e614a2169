/*
 * Defines three EventArgs types that carry event payloads: two nodes, one node, or a new double
 * value. Each copies its constructor arguments into private fields and exposes them through
 * getter-only properties, so a handler can read the payload but not reassign it.
 */
using System;

namespace UiHandlers
{
    public class TwoNodesEventArgs : EventArgs
    {
        private ViewModels.VM_Node m_node1;
        private ViewModels.VM_Node m_node2;

        /// <summary>
        /// Neither node is checked for null, so Node1 or Node2 can return null if a caller passes
        /// it.
        /// </summary>
        public TwoNodesEventArgs(ViewModels.VM_Node node1_, ViewModels.VM_Node node2_)
        {
            m_node1 = node1_;
            m_node2 = node2_;
        }
        public ViewModels.VM_Node Node1 { get { return m_node1; } }
        public ViewModels.VM_Node Node2 { get { return m_node2; } }
    }
    public class OneNodeEventArgs : EventArgs
    {
        private ViewModels.VM_Node m_node;

        public OneNodeEventArgs(ViewModels.VM_Node node_)
        {
            m_node = node_;
        }
        public ViewModels.VM_Node Node { get { return m_node; } }
    }
    public class NewDoubleValueEventArgs : EventArgs
    {
        private double m_newValue;

        public NewDoubleValueEventArgs(double newValue)
        {
            m_newValue = newValue;
        }
        public double NewValue { get { return m_newValue; } }
    }
}
