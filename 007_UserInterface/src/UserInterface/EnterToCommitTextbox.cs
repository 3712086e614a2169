using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Data;
using System.ComponentModel;

namespace UserInterface
{
    /// <summary>
    /// Used for all of the TextBoxes in the metadata tool so that we can
    /// not have any change to the value in the text box until someone presses enter.
    /// 
    /// Also can show a "Changed State" to allow the user to know that something is happening
    /// as we soon as they press enter,sort of like we always were doing.
    /// </summary>
    public class EnterToCommitTextbox : TextBox
    {
        #region DependencyProperties
        
        /// <summary>
        /// Stores whent he user clicked on the textbox. Usefull for restoring things to the 
        /// original text that we showed them
        /// </summary>
        public string OriginalText
        {
            get { return (string)GetValue(OriginalTextProperty); }
            set { SetValue(OriginalTextProperty, value); }
        }

        // Using a DependencyProperty as the backing store for OriginalText.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty OriginalTextProperty =
            DependencyProperty.Register("OriginalText", typeof(string), typeof(EnterToCommitTextbox), new FrameworkPropertyMetadata(""));

        /// <summary>
        /// Used to show the ellipses that represent the state of the textbox.
        /// whether pending or completed.
        /// </summary>
        public ChangeStates ChangeState
        {
            get { return (ChangeStates)GetValue(ChangeStateProperty); }
            set { SetValue(ChangeStateProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ChangeState.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ChangeStateProperty =
            DependencyProperty.Register("ChangeState", typeof(ChangeStates), typeof(EnterToCommitTextbox), new FrameworkPropertyMetadata(ChangeStates.NoChange));
        #endregion DependencyProperties
        
        #region Constructor
        
        /// <summary>
        /// Points the default style key at this type, so the template holding the three PART_
        /// ellipses comes from the style keyed to EnterToCommitTextbox rather than the plain
        /// TextBox style.
        /// </summary>
        static EnterToCommitTextbox()
        {
            // Set the default style that the control should use.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EnterToCommitTextbox), new FrameworkPropertyMetadata(typeof(EnterToCommitTextbox)));
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Occurs When the user wants to commit the value in the metadata window
        /// </summary>
        public event EventHandler<EventArgs> onCommit;

        private void RaiseOnCommit()
        {
            // With no subscribers the commit does nothing beyond the focus move that follows it.
            if (onCommit != null)
            {
                onCommit(this, new EventArgs());
            }
        }

        /// <summary>
        /// My version of the Constructor. Subscribes to all necessary events
        /// </summary>
        public EnterToCommitTextbox()
        {
            this.Loaded += new RoutedEventHandler(EnterToCommitTextbox_Loaded);
            this.KeyDown += new KeyEventHandler(EnterToCommitTextbox_KeyDown);
        }

        /// <summary>
        /// The template has been applied by the time Loaded fires, so the PART_ lookups happen here
        /// and not in the constructor. A part missing from the template leaves its field null.
        /// </summary>
        private void EnterToCommitTextbox_Loaded(object sender, RoutedEventArgs e)
        {
            //Set up variables for the Ellipses      
            if (Template != null)
            {
                PART_PendingChangesEllipse = Template.FindName("PART_PendingChangesEllipse", this) as Ellipse;
                PART_CompletedChangesEllipse = Template.FindName("PART_CompletedChangesEllipse", this) as Ellipse;
                PART_FailedChangesEllipse = Template.FindName("PART_FailedChangesEllipse", this) as Ellipse;
            }

            //So that we can show state of the changes we are trying to make.
            DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(EnterToCommitTextbox.ChangeStateProperty, typeof(EnterToCommitTextbox));
            // Registered only after the ellipse lookup above, so the first ChangeState change
            // finds the fields already set. ChangeStatePropertyChanged reads all three ellipses
            // without a null check, so the template must supply every one of them.
            descriptor.AddValueChanged(this, ChangeStatePropertyChanged);

            if (PART_CompletedChangesEllipse != null)
            {
                PART_CompletedChangesEllipse.IsVisibleChanged += new DependencyPropertyChangedEventHandler(PART_CompletedChangesEllipse_IsVisibleChanged);
            }
        }

        private void PART_CompletedChangesEllipse_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on every KeyDown, but only Enter updates the source. The update comes first, so the
        /// bound value is current before onCommit is raised. Text must carry a binding for the
        /// update call to find an expression.
        /// </summary>
        void EnterToCommitTextbox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                //force an update in the source. But if there is an error it will be stil shown
                BindingOperations.GetBindingExpressionBase(this, TextBox.TextProperty).UpdateSource();
                // Commit is raised before focus leaves, so handlers run while this control still
                // has focus.
                RaiseOnCommit();
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }

            //When the user presses escape we want the textbox to lose focus, but to mimic what the
            //browser does not commit whatever is in the textbox, as it is still in the "temporary view" stage
            //until the user presses enter.
            if (e.Key == Key.Escape)
            {
                BindingOperations.GetBindingExpressionBase(this, TextBox.TextProperty).UpdateTarget();
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// Used to update the Ellipses, as the styling for the elipses is too flakey in XAML.
        /// </summary>
        private void ChangeStatePropertyChanged(object sender, EventArgs e)
        {
            // Exactly one ellipse is visible for Pending, Successful and Failed. NoChange, the
            // default, and any other value hide all three. Hidden keeps each ellipse's layout
            // space, so the textbox does not shift as the state changes.
            if (ChangeState == ChangeStates.PendingChange)
            {
                PART_CompletedChangesEllipse.Visibility = Visibility.Hidden;
                PART_PendingChangesEllipse.Visibility = Visibility.Visible;
                PART_FailedChangesEllipse.Visibility = Visibility.Hidden;
            }
            else if (ChangeState == ChangeStates.SuccessfulChange)
            {
                PART_CompletedChangesEllipse.Visibility = Visibility.Visible;
                PART_PendingChangesEllipse.Visibility = Visibility.Hidden;
                PART_FailedChangesEllipse.Visibility = Visibility.Hidden;
            }
            else if (ChangeState == ChangeStates.FailedChange)
            {
                PART_CompletedChangesEllipse.Visibility = Visibility.Hidden;
                PART_PendingChangesEllipse.Visibility = Visibility.Hidden;
                PART_FailedChangesEllipse.Visibility = Visibility.Visible;
            }
            else
            {
                PART_CompletedChangesEllipse.Visibility = Visibility.Hidden;
                PART_PendingChangesEllipse.Visibility = Visibility.Hidden;
                PART_FailedChangesEllipse.Visibility = Visibility.Hidden;
            }
        }

        #endregion Events

        #region Variables

        private Ellipse PART_PendingChangesEllipse;
        private Ellipse PART_CompletedChangesEllipse;
        private Ellipse PART_FailedChangesEllipse;

        #endregion Variables
    }
}
