/*
 * Lines up an adorner's content with a placeholder element inside it. HintControlAdorner hosts a
 * single Control as its visual child. A HintAdornedPlaceholder within that control finds its
 * adorner by walking up the visual tree, registers itself during measure, and takes the adorned
 * element's size. After arranging the child, the adorner shifts its RenderTransform by the
 * transform to the placeholder, so the placeholder lands over the adorned element.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace UserInterface
{
    public class HintAdornedPlaceholder : FrameworkElement
    {
        public Adorner Adorner
        {
            get
            {
                Visual parent = this;

                // The climb stops at the first Adorner or at the root. If none is found, the
                // result is null.
                while(parent != null && !(parent is Adorner))
                    parent = (Visual)VisualTreeHelper.GetParent(parent);

                return(Adorner)parent;
            }
        }

        public FrameworkElement AdornedElement
        {
            get
            {
                return (Adorner != null) ? Adorner.AdornedElement as FrameworkElement : null;
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            HintControlAdorner hintControlAdorner = Adorner as HintControlAdorner;

            if (hintControlAdorner != null)
                hintControlAdorner.Placeholder = this;

            FrameworkElement adorned = AdornedElement;

            // The placeholder must sit inside an adorner whose adorned element is a
            // FrameworkElement. Otherwise adorned is null here and this line throws.
            Size size = new Size(adorned.ActualWidth, adorned.ActualHeight);

            return size;
        }
    }

    public class HintControlAdorner : Adorner
    {
        Control _child;

        public HintAdornedPlaceholder Placeholder { get; set; }

        public HintControlAdorner(UIElement adornedElement) : base(adornedElement) { }

        /// <summary>
        /// Exactly one child is always reported, so Child must be set before layout runs.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index != 0)
                throw new ArgumentOutOfRangeException();

            return _child;
        }

        public Control Child
        {
            get { return _child; }

            // Removing and adding the visual child keeps the visual tree in step with the field.
            set
            {
                if (_child != null)
                    RemoveVisualChild(_child);

                _child = value;

                if (_child != null)
                    AddVisualChild(_child);
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _child.Measure(constraint);
            return _child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _child.Arrange(new Rect(new Point(0, 0), finalSize));

            // Placeholder is registered during the child's measure, which runs before arrange, so
            // it is available here.
            UpdateLocation();

            return new Size(_child.ActualWidth, _child.ActualHeight);
        }

        void UpdateLocation()
        {
            if (Placeholder == null)
                return;

            Transform transformToPlaceholder = (Transform)TransformToDescendant(Placeholder);

            // An identity transform means the placeholder is already aligned, so nothing changes.
            if (transformToPlaceholder.Value.IsIdentity)
                return;

            Transform existing = RenderTransform;

            if (existing == null || existing == Transform.Identity)
            {
                RenderTransform = transformToPlaceholder;
            }
            else
            {
                // The existing transform and the new offset are combined into one matrix. An
                // existing translate of (10,0) plus an offset of (5,3) gives (15,3).
                TransformGroup transformGroup = new TransformGroup();
                transformGroup.Children.Add(existing);
                transformGroup.Children.Add(transformToPlaceholder);

                RenderTransform = new MatrixTransform(transformGroup.Value);
            }
        }
    }
}
