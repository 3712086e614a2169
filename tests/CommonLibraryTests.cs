/*
 * Checks that BigEndianBitConverter reads integers most significant byte first, starting at a
 * given offset.
 */
using CommonLibrary;
using Xunit;

namespace Tests
{
    public class CommonLibraryTests
    {
        [Fact]
        public void BigEndianBitConverter_reads_most_significant_byte_first()
        {
            byte[] data = { 0xFF, 0x01, 0x02, 0x00, 0x00, 0x01, 0x00 };

            // Bytes 1 and 2 are 0x01 and 0x02, so big-endian gives 0x0102 = 258, and bytes 3 to 6
            // give 0x00000100 = 256.
            Assert.Equal( (ushort)258, BigEndianBitConverter.ToUInt16( data, 1 ) );
            Assert.Equal( 256u, BigEndianBitConverter.ToUInt32( data, 3 ) );
        }
    }
}
