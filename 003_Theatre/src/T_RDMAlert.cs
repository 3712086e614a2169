/*
 * Records alerts from any part of the program in one static collection that observers can watch.
 * Each alert gets the current local time. The add is handed to the UI dispatcher with BeginInvoke,
 * so the collection changes on that dispatcher's thread rather than on the caller's thread.
 */
using System;
using System.Collections.ObjectModel;
using CommonLibrary;

namespace Theatre
{
    public static class T_RDMAlert
    {
        public static void RaiseAlert(AlertSource source, string description)
        {
        	RaiseAlert(source, description, null);
        }
        
        public static void RaiseAlert(AlertSource source, string description, object sourceObject)
        {
        	var newAlertData = new T_RDMAlertData();
       		newAlertData.Source = source;
       		newAlertData.Description = description;
       		newAlertData.Timestamp = DateTime.Now;
       		newAlertData.SourceObject = sourceObject;

       		Action alertAction = delegate
       		{
       			Alerts.Add(newAlertData);
       		};
       		
       		CommonLibrary.UIDispatcher.DispatcherThread.BeginInvoke(alertAction, new object[] {});
        }

        #region Fields
        
        public static ObservableCollection<T_RDMAlertData> Alerts = new ObservableCollection<T_RDMAlertData>();
        
        #endregion
    }
}
