using System;
using System.Windows.Data;

namespace UserInterface
{
   /// <summary>
   /// Whjat a goofy name considering the idea of both taking DMX foot print and creating Right aligned TextBlock inside of a patch window portion
   /// Also we subtract 12 for WPF nuances and extra space that the width/height of a width/height TexBlock actually is later on!
   /// </summary>
   [ValueConversion(typeof(UInt16), typeof(Double))]
   public class DmxFootPrintToTextBlockWidthConverter : System.Windows.Data.IValueConverter
   {
      const double DmxChannelWidth = 30; // 32 -2 for spacing between cells in the grid!
      const double TextBlockLeftAndRightMargin = 6;
      /// <summary>
      /// The width is the footprint times 30, minus both 6-pixel margins. A footprint of 4 gives
      /// 4*30-12 = 108, and a footprint of 0 gives -12. The value must be a boxed UInt16, or the
      /// unboxing throws.
      /// </summary>
      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         // This creates the width relative to the width of any given 
         return ((UInt16)value * DmxChannelWidth) - (TextBlockLeftAndRightMargin * 2); // Implicit conversion to double here I think?
      }

      /// <summary>
      /// This converter is one-way only.
      /// </summary>
      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         throw new InvalidOperationException();
      }
   }
}
