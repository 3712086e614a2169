/*
 * Records a ping's timestamp together with its count, both set by the constructor and held in
 * mutable internal fields.
 */
namespace LANTEVIO
{
    using System;

    internal class LantevioPingPacketInformation
    {
        internal DateTime timeStamp;
        internal ushort count;

        internal LantevioPingPacketInformation(DateTime timeStamp, ushort count)
        {
            this.timeStamp = timeStamp;
            this.count = count;
        }
    }
}
