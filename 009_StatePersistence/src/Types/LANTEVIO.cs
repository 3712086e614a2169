using System;
using System.Collections.Generic;
using System.Net;

namespace StatePersistence.Types.LANTEVIO
{
    [Serializable]
    public class StatePersistenceTypeLantevioAgent
    {
        public List<StatePersistenceTypeLantevioDongle> ActiveDongles = new List<StatePersistenceTypeLantevioDongle>();
        public List<StatePersistenceTypeLantevioDongle> InactiveDongles = new List<StatePersistenceTypeLantevioDongle>();
    }

    [Serializable]
    public class StatePersistenceTypeLantevioDongle
    {
        public string DeviceBrand;
        public IPAddress IpAddress;
        public string SerialNumber;
        public string ModelName;
        public double FirmwareVersion;
        public string FriendlyName;
        public List<StatePersistenceTypeLantevioDonglePort> Ports = new List<StatePersistenceTypeLantevioDonglePort>();
    }

    [Serializable]
    public class StatePersistenceTypeLantevioDonglePort
    {
        public string DmxSource;
        public byte PortNumber;
    }
}
