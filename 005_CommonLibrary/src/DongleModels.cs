/*
 * Identifies each dongle model by a fixed integer code, with zero meaning an unknown model.
 */
namespace CommonLibrary
{
    /// <summary>
    /// Enumeration of all the models of dongles.
    /// </summary>
    public enum DongleModels
    {
        /// <summary>
        /// Each value is set explicitly, so moving a member keeps its code; the codes run without
        /// gaps from 0 through 22.
        /// </summary>
        UNKNOWN = 0,
        D1 = 1,
        D2 = 2,
        ETH_D4 = 3,
        A1 = 4,
        D1e = 5,
        A2 = 6,
        D1p = 7,
        C1 = 8,
        E1 = 9,
        D1_ALLDMX_MODE_1 = 10,
        D2M = 11,
        D1E_1_21 = 12,
        D1E_1_31 = 13,
        D1E_1_32 = 14,
        Mock = 15,
        B2_Single_Port = 16,
        Title_B2R1 = 17,
        Title_B2S1 = 18,
        Title_B2S2 = 19,
        JANUS_DINRAIL = 20,
        JANUS_OPTO_SPLITTER = 21,
        WIRELESS_SOLUTIONS = 22
    }
}
