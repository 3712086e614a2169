using System;


namespace CommonLibrary
{
    public static class BigEndianBitConverter
    {
        /// <summary>
        /// Reads two bytes starting at startIndex, most significant first, so bytes 0x01 0x02 give
        /// 258. Throws if fewer than two bytes remain after startIndex.
        /// </summary>
        public static ushort ToUInt16( byte[ ] value, int startIndex )
        {
            // We need an array of the given value to swap around.
            byte[ ] temp = new byte[ 2 ];
            // Copy the bytes to be converted.
            Array.Copy( value, startIndex, temp, 0, 2 );
            // If required, change the byte order from Big to Little Endian.
            if( BitConverter.IsLittleEndian )
                Array.Reverse( temp );
            // Send back the converted value.
            return BitConverter.ToUInt16( temp, 0 );
        }

        /// <summary>
        /// Reads four bytes starting at startIndex, most significant first, so 00 00 01 00 gives
        /// 256.
        /// </summary>
        public static uint ToUInt32( byte[ ] value, int startIndex )
        {
            // We need an array of the given value to swap around.
            byte[ ] temp = new byte[ 4 ];
            // Copy the bytes to be converted.
            Array.Copy( value, startIndex, temp, 0, 4 );
            // If required, change the byte order from Big to Little Endian.
            if( BitConverter.IsLittleEndian )
                Array.Reverse( temp );
            // Send back the converted value.
            return BitConverter.ToUInt32( temp, 0 );
        }

        /// <summary>
        /// Reads eight bytes starting at startIndex, most significant first; the array must hold
        /// startIndex + 8 bytes.
        /// </summary>
        public static ulong ToUInt64( byte[ ] value, int startIndex )
        {
            // We need an array of the given value to swap around.
            byte[ ] temp = new byte[ 8 ];
            // Copy the bytes to be converted.
            Array.Copy( value, startIndex, temp, 0, 8 );
            // If required, change the byte order from Big to Little Endian.
            if( BitConverter.IsLittleEndian )
                Array.Reverse( temp );
            // Send back the converted value.
            return BitConverter.ToUInt64( temp, 0 );
        }

        /// <summary>
        /// Always returns a new two-byte array with the high byte first, so 258 gives 0x01 0x02 on
        /// any host.
        /// </summary>
        public static byte[ ] GetBytes( ushort value )
        {
            // Get the byte values.
            byte[ ] temp = BitConverter.GetBytes( value );
            // Convert specified value into Big Endian
            if( BitConverter.IsLittleEndian )
                Array.Reverse( temp );
            return temp;
        }

        /// <summary>
        /// Always returns a new four-byte array with the most significant byte first.
        /// </summary>
        public static byte[ ] GetBytes( uint value )
        {
            // Get the byte values.
            byte[ ] temp = BitConverter.GetBytes( value );
            // Convert specified value into Big Endian
            if( BitConverter.IsLittleEndian )
                Array.Reverse( temp );
            return temp;
        }

        /// <summary>
        /// Always returns a new eight-byte array with the most significant byte first.
        /// </summary>
        public static byte[ ] GetBytes( ulong value )
        {
            // Get the byte values.
            byte[ ] temp = BitConverter.GetBytes( value );
            // Convert specified value into Big Endian
            if( BitConverter.IsLittleEndian )
                Array.Reverse( temp );
            return temp;
        }
    }
}
