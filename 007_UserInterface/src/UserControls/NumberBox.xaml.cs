using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace UserControls
{
    /// <summary>
    /// Interaction logic for NumberBox.xaml
    /// </summary>
    public partial class NumberBox : UserControl
    {
        /// <summary>
        /// The descriptor gives a change callback for IsReadOnly without adding one to the
        /// property's metadata.
        /// </summary>
        DependencyPropertyDescriptor IsReadOnlyPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(NumberBox.IsReadOnlyProperty, typeof(NumberBox));


        public NumberBox()
        {
            InitializeComponent();

            //Add callback to IsReadOnly property change while loaded
            this.Loaded += NumberBox_Loaded;
            this.Unloaded += NumberBox_Unloaded;

            //Set bindings of read only textboxes
            Binding BIND_MinNumberTextblock = new Binding("MinNumber");
            // Source is set to this, so the min and max text blocks follow MinNumber and MaxNumber
            // whatever the DataContext is.
            BIND_MinNumberTextblock.Source = this;
            this.TextBlock_MinNumber.SetBinding(TextBlock.TextProperty, BIND_MinNumberTextblock);

            Binding BIND_MaxNumberTextblock = new Binding("MaxNumber");
            BIND_MaxNumberTextblock.Source = this;
            this.TextBlock_MaxNumber.SetBinding(TextBlock.TextProperty, BIND_MaxNumberTextblock);
        }


        private void NumberBox_Loaded(object sender, RoutedEventArgs e)
        {
            IsReadOnlyPropertyDescriptor.RemoveValueChanged(this, OnIsReadOnlyPropertyChanged);
            IsReadOnlyPropertyDescriptor.AddValueChanged(this, OnIsReadOnlyPropertyChanged);
            OnIsReadOnlyPropertyChanged(this, EventArgs.Empty);
        }

        private void NumberBox_Unloaded(object sender, RoutedEventArgs e)
        {
            IsReadOnlyPropertyDescriptor.RemoveValueChanged(this, OnIsReadOnlyPropertyChanged);
        }

        /// <summary>
        /// Keeps the plus and minus buttons hidden while read only. It runs on change and when the
        /// control is loaded, so the value set while unloaded is applied.
        /// </summary>
        private void OnIsReadOnlyPropertyChanged(object sender, EventArgs e)
        {
            if ((bool)this.GetValue(IsReadOnlyProperty) == true)
            {
                this.IsReadOnlyVisibility = Visibility.Collapsed;
                
            }
            else
            {
                this.IsReadOnlyVisibility = Visibility.Visible;
            }
        }



        #region IsReadOnly

        public static readonly DependencyProperty IsReadOnlyProperty =
    DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(NumberBox), new PropertyMetadata());


        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        #endregion





        #region IsReadOnlyVisibility

        /// <summary>
        /// The default Visible matches the IsReadOnly default of false, so the buttons show until
        /// IsReadOnly is set.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyVisibilityProperty =
    DependencyProperty.Register("IsReadOnlyVisibility", typeof(Visibility), typeof(NumberBox), new PropertyMetadata(Visibility.Visible));


        public Visibility IsReadOnlyVisibility
        {
            get { return (Visibility)GetValue(IsReadOnlyVisibilityProperty); }
            set { SetValue(IsReadOnlyVisibilityProperty, value); }
        }

        #endregion



        #region Number

        /// <summary>
        /// The TextBox binding uses an Explicit trigger, so Number changes only through the
        /// UpdateSource calls that follow validation. Text that fails validation never reaches it.
        /// </summary>
        public static readonly DependencyProperty NumberProperty =
    DependencyProperty.Register("Number", typeof(long), typeof(NumberBox), new PropertyMetadata());


        public long Number
        {
            get { return (long)GetValue(NumberProperty); }
            set { SetValue(NumberProperty, value); }
        }

        #endregion


        #region MinNumber

        /// <summary>
        /// The defaults span the whole long range, so without bounds any text that parses as a long
        /// is accepted.
        /// </summary>
        public static readonly DependencyProperty MinNumberProperty =
    DependencyProperty.Register("MinNumber", typeof(long), typeof(NumberBox), new PropertyMetadata(long.MinValue));


        public long MinNumber
        {
            get { return (long)GetValue(MinNumberProperty); }
            set { SetValue(MinNumberProperty, value); }
        }

        #endregion


        #region MaxNumber

        public static readonly DependencyProperty MaxNumberProperty =
    DependencyProperty.Register("MaxNumber", typeof(long), typeof(NumberBox), new PropertyMetadata(long.MaxValue));


        public long MaxNumber
        {
            get { return (long)GetValue(MaxNumberProperty); }
            set { SetValue(MaxNumberProperty, value); }
        }

        #endregion


        /// <summary>
        /// Expects the text to already hold an integer, because Convert.ToInt64 throws on text such
        /// as "" or "12a".
        /// </summary>
        private void Button_Plus_Click(object sender, RoutedEventArgs e)
        {
            //Update TextBox Text
            this.TextBox_Number.Text = (Convert.ToInt64(this.TextBox_Number.Text) + 1).ToString();

            //Check validity
            if (TextBox_Number_CheckValidity())
            {
                TextBox_Number.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
            else
            {
                // Out of range: the text goes back to the last accepted Number. With MaxNumber 10
                // and Number 10, pressing + shows 11 and then 10 again.
                this.TextBox_Number.Text = Number.ToString();
            }

        }

        private void Button_Minus_Click(object sender, RoutedEventArgs e)
        {
                        //Update TextBox Text
            this.TextBox_Number.Text = (Convert.ToInt64(this.TextBox_Number.Text) - 1).ToString();

            //Check validity
            if (TextBox_Number_CheckValidity())
            {
                TextBox_Number.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
            else
            {
                this.TextBox_Number.Text = Number.ToString();
            }
        }

        private void TextBox_Number_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Text typed by hand reaches Number only here, when focus leaves the box.
        /// </summary>
        private void TextBox_Number_LostFocus(object sender, RoutedEventArgs e)
        {
            //Only check if its valid. if it isntnt, reset the content.
            if (TextBox_Number_CheckValidity())
            {
                TextBox_Number.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
            else
            {
                // Both bounds are inclusive, e.g. "(0 - 255)" accepts 0 and 255.
                MessageBox.Show("Not a valid number or number is out of range (" +  this.MinNumber.ToString() + " - " + this.MaxNumber.ToString() + ")");
                this.TextBox_Number.Text = Number.ToString();
            }
        }


        /// <summary>
        /// Checks if the entered number value in the textbox_number is within (including) the minnumber and maxnumber set
        /// </summary>
        /// <returns>Is true if value is valig</returns>
        private bool TextBox_Number_CheckValidity()
        {
            //Output
            long val;

            //Check if succeeded to convert string to long
            bool success = long.TryParse(TextBox_Number.Text, out val);

            //If it succeeded to convert it to a number
            if (success) 
            {
                //Return true if it's within the range of the min and max range given, and should be updated to the model
                return ((val >= MinNumber) && (val <= MaxNumber));
            }
            else
            {
                //Return false otherwise
                return false;
            }
        }
    }
}
