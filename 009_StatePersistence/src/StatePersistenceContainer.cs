using System;
using StatePersistence.Types.LANTEVIO;

namespace StatePersistence
{
    /// <summary>
    /// The whole of a show file: what T_LantevioAgent.Save writes into it.
    /// </summary>
    [Serializable]
    public class StatePersistenceContainer
    {
        public StatePersistenceTypeLantevioAgent StatePersistentLantevioAgent = new StatePersistenceTypeLantevioAgent();
    }
}
