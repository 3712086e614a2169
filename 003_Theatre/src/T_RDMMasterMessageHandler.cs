/*
 * Funnels RDM requests from per-device handlers into one dongle port, and a lock on the instance
 * serializes the queuing. When no port is set, nothing is sent: the timeout callback runs at once
 * with PORT_NO_SERIAL_PORT, a null port and the request bytes. That way the caller still hears
 * back through its timeout path.
 */
using System.Threading;
using log4net;

using LANTEVIO;
using System.Timers;
using Timer = System.Timers.Timer;


namespace Theatre
{
    public class T_RDMMasterMessageHandler
    {
        public T_LantevioDonglePort ourPort;

        public T_RDMMasterMessageHandler(T_LantevioDonglePort LANTEVIODonglePort_)
        {
            ourPort = LANTEVIODonglePort_;
        }
        public void QueueMessageToPort(byte[] data, DelegateType_LantevioCommandNormalCallback normal, DelegateType_LantevioDonglePortTimeoutCallback timeout, bool highPriorityFlag)
        {
            lock (this)
            {
                if (ourPort == null)
                {
                    timeout(ourPort, LantevioTimeoutTypes.PORT_NO_SERIAL_PORT, data);
                    return;
                }
                ourPort.QueueRdmRawBytesCommand(data, normal, timeout, highPriorityFlag);
            }
        }
        public void QueueMessageToPort(byte[] data, DelegateType_LantevioCommandNormalCallback normal, DelegateType_LantevioDonglePortTimeoutCallback timeout)
        {
            QueueMessageToPort(data, normal, timeout, false);
        }

    }
}
