/*
 * Picks a DataTemplate for each get/set item from the item view model's ItemType and fetches the
 * template with the matching key through the container's FindResource. The keyed templates must be
 * reachable from the container's resource scope, or FindResource throws.
 */
namespace UserInterface
{
    public class GetSetItemTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
      public override System.Windows.DataTemplate SelectTemplate(object itemDataContext, System.Windows.DependencyObject containerDependencyObject)
      {
         var element = containerDependencyObject as System.Windows.FrameworkElement;

         // When the container is not a FrameworkElement or the item is not a VM_GetSetWindow_Item,
         // null is returned and the control applies no selected template.
         if(element != null && itemDataContext != null && itemDataContext is ViewModels.VM_GetSetWindow_Item)
         {
            var stripItem = (itemDataContext as ViewModels.VM_GetSetWindow_Item);
            // Six item types map to resource keys named after the type plus DataTemplate, so
            // NumberBox selects NumberBoxDataTemplate. The as cast yields null if the found
            // resource is not a DataTemplate.
            if (stripItem.ItemType == ViewModels.ItemTypes.Button)
            {
               return element.FindResource("ButtonDataTemplate") as System.Windows.DataTemplate;
            }
            else if (stripItem.ItemType == ViewModels.ItemTypes.DropDownBox)
            {
               return element.FindResource("DropDownBoxDataTemplate") as System.Windows.DataTemplate;
            }
            else if (stripItem.ItemType == ViewModels.ItemTypes.NumberBox)
            {
               return element.FindResource("NumberBoxDataTemplate") as System.Windows.DataTemplate;
            }
            else if (stripItem.ItemType == ViewModels.ItemTypes.TextBox)
            {
               return element.FindResource("TextBoxDataTemplate") as System.Windows.DataTemplate;
            }
            else if (stripItem.ItemType == ViewModels.ItemTypes.ToggleButton)
            {
               return element.FindResource("ToggleButtonDataTemplate") as System.Windows.DataTemplate;
            }
            else if (stripItem.ItemType == ViewModels.ItemTypes.NumberInputTextDisplay)
            {
               return element.FindResource("NumberInputTextDisplayDataTemplate") as System.Windows.DataTemplate;
            }
            else
            {
               // Any other ItemType value gets no template.
               return null;
            }
         }
         return null;
      }

    }
}
