/*
 * A stack panel that can place its children in reverse order. Arrangement walks the children
 * backwards or forwards, puts each at its desired size, and moves one running offset along the
 * panel's orientation. Measuring comes from the base StackPanel, so only the placement changes.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CustomControls
{
    public class ReversibleStackPanel : StackPanel
    {
        /// <summary>
        /// The default is true, so children are reversed unless this is set to false.
        /// </summary>
        public static readonly DependencyProperty ReverseOrderProperty = DependencyProperty.Register("ReverseOrder",
                                                                                                     typeof(bool),
                                                                                                     typeof(ReversibleStackPanel),
                                                                                                     new PropertyMetadata(true));

        public bool ReverseOrder
        {
            get { return (bool)GetValue(ReverseOrderProperty); }
            set { SetValue(ReverseOrderProperty, value); }
        }

        protected override System.Windows.Size ArrangeOverride(System.Windows.Size arrangeSize)
        {
            double x = 0;
            double y = 0;

            // With vertical children A (20 high) and B (30 high) and reversal on, B goes at y 0
            // and A at y 30.
            foreach (UIElement child in ReverseOrder ? InternalChildren.Cast<UIElement>().Reverse() : InternalChildren.Cast<UIElement>())
            {
                Size childDesiredSize = child.DesiredSize;

                child.Arrange(new Rect(new Point(x, y), childDesiredSize));

                if (this.Orientation == System.Windows.Controls.Orientation.Horizontal)
                    x +=  childDesiredSize.Width;
                else
                    y += childDesiredSize.Height;
            }

            // The size along the stacking axis is the sum of the children's extents, and the size
            // across it is the size offered. Horizontal children 40 and 60 wide give a width of
            // 100.
            if (this.Orientation == System.Windows.Controls.Orientation.Horizontal)
                return new Size(x, arrangeSize.Height);

            return new Size(arrangeSize.Width, y);
        }
    }
}
