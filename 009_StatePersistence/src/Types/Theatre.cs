using System;
using System.Collections.Generic;

namespace StatePersistence.Types.Theatre
{
    [Serializable]
    public class StatePersistenceTypeTUniverse
    {
        public List<StatePersistenceTypeTRdmPort> PortList = new List<StatePersistenceTypeTRdmPort>();
    }

    [Serializable]
    public class StatePersistenceTypeTRdmPort
    {
        public string UniqueIdentifierString;
        public List<StatePersistenceTypeTRdmDevice> DeviceList = new List<StatePersistenceTypeTRdmDevice>();
    }

    [Serializable]
    public class StatePersistenceTypeTRdmDevice
    {
        public ulong Uid;
        public string UniqueIdentifierString;
    }
}
