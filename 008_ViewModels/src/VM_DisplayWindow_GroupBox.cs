/*
 * Declares two enums: node availability states and the logical or physical kinds of port node.
 */
using System.Windows;
using Theatre;
using CommonLibrary;

namespace ViewModels
{
    public enum r_NodeStates { UNAVAILABLE, AVAILABLE};
    public enum r_PortNodeTypes { LOGICAL_PHYSICAL_NODE, LOGICAL_ONLY_NODE, PHYSICAL_ONLY_NODE };
}
