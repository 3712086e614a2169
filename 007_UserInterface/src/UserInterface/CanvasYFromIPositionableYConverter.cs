using System;
using System.Windows;
using System.Windows.Data;

namespace UserInterface
{
   /// <summary>
   /// Converts the Position Y of an IPositionable into a double.
   /// </summary>
   [ValueConversion(typeof(CommonLibrary.IPositionable), typeof(double))]
   public class CanvasYFromIPositionableYConverter : IMultiValueConverter
   {
      /// <summary>
      /// Converts the YValue from the object that has Yvalue and HeightDouble (i.e. from an IPositionable
      /// </summary>
      /// <param name="values">The height of the item and the height of the container</param>
      /// <param name="targetType">Well double I Think</param>
      /// <param name="parameter">Not used</param>
      /// <param name="culture">Not used</param>
      /// <returns>A double of the value to bind to a left or x, or top or y value for a shape on a canvas</returns>
      public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
            // The result is values[0] minus values[1], where a null entry counts as 0. For
            // example, item 120 and container 40 give 80. An entry that is not null but not a
            // boxed double, such as an unset binding value, makes the cast throw.
            double? heightOfItem = 0;
            if (values[0] != null)
         {
            // Y Position is always the beginning of your rect so do not need to factor in our height
            heightOfItem = (double)values[0];
         }

            double? heightOfContainer = 0;
            if (values[1] != null)
         {
            heightOfContainer= (double)values[1];
         }

         if(heightOfContainer != null)
         {
            return heightOfItem - heightOfContainer;
         }
         else
         {
            return heightOfItem;
         }
      }

      /// <summary>
      /// This converter is one-way only.
      /// </summary>
      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
      {
         throw new NotSupportedException("Cannot ConvertBack");
      }
   }
}
