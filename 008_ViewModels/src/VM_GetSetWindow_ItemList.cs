/*
 * Declares the item callback delegate and the control kinds that a get/set window item can take.
 */
using System.Windows;
using Theatre;
using CommonLibrary;

namespace ViewModels
{
    internal delegate void DelegateType_GetSetWindowItemCallback(VM_GetSetWindow_Item item);     
    
    public enum ItemTypes { ToggleButton, Button, DropDownBox, NumberBox, TextBox, NumberInputTextDisplay};
}
