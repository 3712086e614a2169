using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
namespace ViewModels
{
    /// <summary>
    /// In an effort to ditch the view model base class, I'm going to put this in its place, which implements INotifyPropertyChanged once for all view models
    /// without the complex theater viewmodel classes. Most of them are rather light on commands and binding, so we could really do with something lighter weight.
    /// </summary>
    public class ViewModelBase : Program.INotifyPropertyChangedWrapper
    {
        protected void ViewModel_SyncronizeTwoObsCollections()
        {
        }

        protected void ViewModel_PropagateINotifyPropertyChanged(INotifyPropertyChanged modelObject_, Object viewModelProperty_, Object modelProperty_)
        {
        }
    }

    public abstract class NewViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Shared across all instances and keyed by runtime type, so each subclass is reflected
        /// over only once.
        /// </summary>
        private static Dictionary<Type, System.Collections.ObjectModel.Collection<string>> PropertyDictionary = new Dictionary<Type, System.Collections.ObjectModel.Collection<string>>();
        private Type m_type;
        private INotifyPropertyChanged m_modelObject;

        /// <summary>
        /// Changing the model moves the PropertyChanged subscription from the old object to the new
        /// one; null detaches without attaching.
        /// </summary>
        protected INotifyPropertyChanged ModelObject
        {
            get { return m_modelObject; }
            set
            {
                // Assigning the same object again is a no-op, so the handler is never added twice.
                if (m_modelObject != value)
                {
                    // Unhook last ModelObject's PropertyChanged 
                    if (m_modelObject != null)
                        m_modelObject.PropertyChanged -= new PropertyChangedEventHandler(NotificationObject_PropertyChanged);
                    m_modelObject = value;
                    // Hook ModelObject's PropertyChanged 
                    if (m_modelObject != null)
                        m_modelObject.PropertyChanged += new PropertyChangedEventHandler(NotificationObject_PropertyChanged);
                }
            }
        }
        #region PropertyActionNotificator
        public List<KeyValuePair<string, string>> NotificationPropertyPair = new List<KeyValuePair<string, string>>();
        public List<KeyValuePair<string, System.Action>> NotificationPropertyActionPair = new List<KeyValuePair<string, System.Action>>();
        #endregion PropertyActionNotificator

        public NewViewModelBase(INotifyPropertyChanged modelObject_)
        {
            // The model is hooked before InitializeNew fills the name list; an event raised in
            // between would find no dictionary entry for this type.
            ModelObject = modelObject_;
            InitializeNew();
        }

        /// <summary>
        /// First default constructor for XAML binding
        /// </summary>
        public NewViewModelBase()
        {
            InitializeNew();
        }

        /// <summary>
        /// When we create a new viewmodel, find out what type it is (i.e. subclass of NewViewModelBase), and then for all its properties (i.e. Devices, Ports)
        /// (Later we can expand to include other properties, such as view properties that don't need to communicate with the model)
        /// </summary>
        private void InitializeNew()
        {
            m_type = this.GetType();
            if (!PropertyDictionary.ContainsKey(m_type))
            {
                // The empty list is added before filling it, so a type with no public properties
                // is still only scanned once.
                PropertyDictionary.Add(m_type, new System.Collections.ObjectModel.Collection<string>());
                // Find all the properties in the subclass and add this to our dictionary
                System.Reflection.PropertyInfo[] propertyInfoCollection;
                propertyInfoCollection = m_type.GetProperties();
                foreach (System.Reflection.PropertyInfo propertyInfo in propertyInfoCollection)
                {
                    // Only properties whose type is public are registered; a property of
                    // non-public type never forwards model changes.
                    if (propertyInfo.PropertyType.IsPublic)
                        PropertyDictionary[m_type].Add(propertyInfo.Name);
                }
            }
        }

        /// <summary>
        /// We use this function to propagate a propertyChanged event raised by the model to the viewmodel and to the view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotificationObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only an option if we just have the 1:1 presentation of properties in Model and View! If we have anything more complex we will have to change the base class somehow

            // This will first check whether this propertyName is in the list of properties for this viewmodel, i.e. the model has the same properties as the viewmodel. This is usually always true
            // (e.g., IsConnected, Label, and the base Device class has IsConnected and PhysicalDZ, and every T_Device will have _at least_ that)
            // and if this viewmodel has that property, we raise the corresponding notify property change event. e.g. when the model tells us IsConnected changed, we tell the viewmodel IsConnected changed.
            // if the viewmodel has more properties than the model (e.g., Label), it will just never raise a notifypropertychanged event for it.
            if (PropertyDictionary[m_type].Contains(e.PropertyName) && OnRaisingNotifyPropertyChanged(e.PropertyName, e.PropertyName))
            {
                NotifyPropertyChanged(e.PropertyName);
                OnRaisedPropertyChanged(e.PropertyName, e.PropertyName);
            }

            // See if we've added any custom INotifyPropertyChanged commands, where we want to have a higher level view property respond to a lower-level model property, not necessarily of the same name
            // For example, we want to show Channels instead of StartingAddress when we have mode > 8bit and the starting address changes
            foreach (KeyValuePair<string, string> notificationPropertyPair in NotificationPropertyPair)
            {
                if (notificationPropertyPair.Key == e.PropertyName)
                {
                    // Unlike same-name forwarding, the after-hook runs for mapped names even when
                    // the before-hook vetoes the raise.
                    if (OnRaisingNotifyPropertyChanged(e.PropertyName, notificationPropertyPair.Value))
                        NotifyPropertyChanged(notificationPropertyPair.Value);
                    OnRaisedPropertyChanged(e.PropertyName, notificationPropertyPair.Value);
                }
            }
            foreach (KeyValuePair<string, Action> notificationPropertyPair in NotificationPropertyActionPair)
            {
                if (notificationPropertyPair.Key == e.PropertyName)
                {
                    // Action mappings run for every matching model property and report an empty
                    // view model name to the after-hook.
                    notificationPropertyPair.Value();
                    OnRaisedPropertyChanged(e.PropertyName, "");
                }
            }
        }
        #region PropertyNotificator
        /// <summary>
        /// Called just after a aggregated property was raised 
        /// </summary>
        /// <param name="modelPropertyName_">Property name from model that triggered the event</param>
        /// <param name="viewModelPropertyName_">Property name from view model, the mapping (impedance mismatch) from modelPropertyName_</param>
        protected virtual void OnRaisedPropertyChanged(string modelPropertyName_, string viewModelPropertyName_)
        { }

        /// <summary>
        /// Called just before a aggregated property is raised 
        /// </summary>
        /// <param name="modelPropertyName_">Property name from model that triggered the event</param>
        /// <param name="viewModelPropertyName_">Property name from view model, the mapping (impedance mismatch) from modelPropertyName_</param>
        protected virtual bool OnRaisingNotifyPropertyChanged(string modelPropertyName_, string viewModelPropertyName_)
        { return true; }
        #endregion PropertyNotificator

        /// <summary>
        /// Handler for view's INotifyPropertyChanged properties (anonymous interface)
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Function for raising the PropertyChanged event, and assigning the property name of where the change happened
        /// </summary>
        /// <param name="propertyName">The propertyName which is changing</param>
        protected virtual void NotifyPropertyChanged(String propertyName)
        {
            // Only raised when something has subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
