/*
 * Declares Notifier, a Grid subclass that adds nothing beyond an empty public parameterless
 * constructor.
 */
using System.Windows.Controls;
using System.Windows;

namespace UserInterface
{
    class Notifier : Grid
    {
        #region Constructors

        public Notifier()
        {
        }

        #endregion Constructors

        #region Events

        #endregion Events

        #region Variables
        #endregion Variables
    }
}
