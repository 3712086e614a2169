namespace CommonLibrary
{
    /// <summary>
    /// Enumeration of all the models of dongles.
    /// </summary>
    public enum DongleModels
    {
        /// <summary>
        /// The numbers are explicit, so keep them stable if they are stored or sent; UNKNOWN, at
        /// zero, is the default.
        /// </summary>
        UNKNOWN = 0,
        D1 = 1,
        D2 = 2,
        ETH_D4 = 3,
        A1 = 4,
        D1e = 5,
        A2 = 6,
        D1p = 7
    }
}
