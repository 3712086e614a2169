using System;
using System.Diagnostics;
using System.ComponentModel;


namespace Program
{
    /// <summary>
    /// Each class that derives from this
    /// class should call 'NotifyPropertyChanged'
    /// when a property on the class changes.
    /// This raises the PropertyChanged event,
    /// which will notify WPF of the change, which
    /// will cause WPF to update the GUI display.
    /// </summary>
    public class INotifyPropertyChangedWrapper
        : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when something has subscribed; the name is passed through
        /// unchecked, so it must match the property name exactly for bindings to refresh.
        /// </summary>
        public void NotifyPropertyChanged( string propertyName )
        {
            // Do any subscribers exist
            if( PropertyChanged != null) {
                // Generate the event
                PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
            }
        }

        /// <summary>
        /// Throws if the given name is not a property of this object (debug builds only).
        /// </summary>
        /// <param name="propertyName">The name of the property to check.</param>
        [Conditional( "DEBUG" )]
        [DebuggerStepThrough]
        public void VerifyPropertyName( string propertyName )
        {
            // Verify that the property name matches a real, public, instance property on this class.
            if( propertyName != null && propertyName != string.Empty ) {
                // TypeDescriptor looks up public properties by exact, case-sensitive name on the
                // runtime type, so properties declared in derived classes are found too.
                if( TypeDescriptor.GetProperties( this )[propertyName] == null ) {
                    throw new ArgumentException( "Invalid or non-existant property name: " + propertyName );
                }
            }
        }
    }
}
