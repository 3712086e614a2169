namespace CommonLibrary
{
    public interface IPositionable
    {
        /// <summary>
        /// Null positions mean the item has not been placed yet.
        /// </summary>
        System.Nullable<double> XPosition { get; set; }
        System.Nullable<double> YPosition { get; set; }
        System.Nullable<double> IPositionableCenterX { get; set; }
        System.Nullable<double> IPositionableCenterY { get; set; }

        /// <summary>
        /// Is this changeable in the current context?
        /// </summary>
        bool Locked { get; }
    }
}
