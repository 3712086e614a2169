using System.Collections.Generic;

namespace DongleStandIn
{
    public partial class StandInDongle
    {
        /// <summary>
        /// The RDM answers of the devices on a port to a discovery: none while no device is
        /// attached.
        /// </summary>
        IEnumerable<byte[]> DiscoverRdm(byte port_, bool incremental_)
        {
            return new byte[0][];
        }

        /// <summary>
        /// The answer of the addressed device to an RDM request, or null when none answers.
        /// </summary>
        byte[] AnswerRdm(byte port_, byte[] request_)
        {
            return null;
        }
    }
}
