/*
 * Declares the part positions and the callback delegate invoked with a picked-up device part.
 */
using System.Windows;

using Theatre;
using CommonLibrary;

namespace ViewModels
{
    public enum PartPositions { LEFT, MIDDLE, RIGHT, ALLINONE, NONE};
    
    internal delegate void DelegateType_PickUpCallback(VM_PatchWindow_DevicePart devicePart_);

}
