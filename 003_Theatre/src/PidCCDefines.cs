namespace Theatre
{
    /// <summary>
    /// CC_GET_SET (0x03) equals CC_GET | CC_SET (0x01 | 0x02). For example, 0x03 &amp; 0x02 = 0x02,
    /// so a GET_SET entry also passes a SET test.
    /// </summary>
    public enum PidCCDefines
    {
        ///<summary>
        /// Define for : GET
        /// </summary>
        CC_GET = 0x01,
        ///<summary>
        /// Define for : SET
        /// </summary>
        CC_SET = 0x02,
        ///<summary>
        /// Define for : GET_SET
        /// </summary>
        CC_GET_SET = 0x03,
    }
}
