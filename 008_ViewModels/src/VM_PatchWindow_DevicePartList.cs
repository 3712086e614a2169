/*
 * Declares the public callback delegate invoked with the DMX channel being hovered over.
 */
using System.Windows;
using Theatre;
using CommonLibrary;

namespace ViewModels
{
    public delegate void DelegateType_HoverOverCallback(VM_PatchWindow_DmxChannel Channel);

}
