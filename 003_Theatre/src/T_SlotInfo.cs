namespace Theatre
{
    using Program; 
    using CommonLibrary;

    /// <summary>
    /// This implements TE-1.0(01) Page 66, Section 7.3.1
    /// </summary>
    public class T_SlotInfo
    {
        /// <summary>
        /// the offset of the slot on the dmx channel
        /// </summary>
        public ushort SlotOffset;

        /// <summary>
        /// the type of the slot
        /// </summary>
        public SlotType SlotType;

        /// <summary>
        /// the slot label it is
        /// </summary>
        public SlotDefinitions SlotLabelId;

        /// <summary>
        /// The slot description
        /// </summary>
        public string SlotDescription;

        /// <summary>
        /// The default value of the slot
        /// </summary>
        public byte SlotDefaultValue;

        /// <summary>
        /// The device UID to use the parameter_data handler
        /// </summary>
        private ulong m_deviceUid;

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="slotOffset_">The slot's offset</param>
        /// <param name="type_">The type of the slot</param>
        /// <param name="labelId_">The label id of the slot</param>
        /// <param name="uid_">The uid of the device</param>
        public T_SlotInfo(ushort slotOffset_, byte type_, ushort labelId_, ulong uid_)
        {
            SlotOffset = slotOffset_;
            // Type and label are cast without checks, so unknown codes keep their numeric value.
            SlotType = (SlotType)type_;
            SlotLabelId = (SlotDefinitions)labelId_;
            m_deviceUid = uid_;
        }

        /// <summary>
        /// ToString function for a slot class
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The UID is printed as 12 hex digits.
            var manager = string.Format("{0:X12}", m_deviceUid);
            return ("UID: " + manager + "#" + SlotOffset + ": " + SlotDescription);
        }

        /// <summary>
        /// Print the slot information for the slots attrivutes
        /// </summary>
        /// <returns></returns>
        public string PrintClass()
        {
            return ("Offset: " + SlotOffset + 
                "\nType: " + SlotType + 
                "\nLabel ID: " + SlotLabelId + 
                "\nDescription: " + SlotDescription + 
                "\nDefault Value: " + SlotDefaultValue + 
                "\n");
        }
    }
}
