using System;
using System.ComponentModel;

namespace Theatre
{
    /// <summary>
    /// A simple class that contains information used by objects that alert about events
    /// </summary>
    public class T_RDMAlertData
    {
        /// <summary>
        /// The time stamp of the alert
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// The description of the alert
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The object that raised the alert
        /// </summary>
        public object SourceObject { get; set; }

        /// <summary>
        /// The source of the alert
        /// </summary>
        public AlertSource Source { get; set; }
    }
}
