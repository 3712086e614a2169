/*
 * Multi-binding converter that subtracts the second bound value from the first and hands back the
 * difference; writing a value back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace UserInterface
{
   /// <summary>
   /// Converts the Position X of an IPositionable and width into
   /// </summary>
   [ValueConversion(typeof(CommonLibrary.IPositionable), typeof(double))]
   public class CanvasXFromIPositionableXConverter : IMultiValueConverter
   {
      /// <summary>
      /// Unboxes values[0] and values[1] as doubles, with a null entry counting as 0, and returns
      /// the first minus the second. For example, 100 and 40 give 60, and null and 40 give -40. A
      /// non-double entry throws on the unboxing cast.
      /// </summary>
      public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
            double? widthOfItem = 0;
            if(values[0] != null)
            {
               widthOfItem = (double)values[0];
            }
            
            double? widthOfContainer = 0;
            if (values[1] != null)
            {
               widthOfContainer = (double)values[1];
            }

            if (widthOfContainer != null)
         {
            return widthOfItem - widthOfContainer;
         }
         else
         {
            return widthOfItem;
         }
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
      {
         // Binding is one-way only, so any write-back throws.
         throw new NotSupportedException("Cannot ConvertBack");
      }
   }
}
