/*
 * Converts between T_RDMCodecData objects and byte arrays laid out as a 14-byte header followed by
 * parameter data. Both directions find the typed parameter value by reflection:
 * TryGetReflectedMethod maps the parameter ID and command class to a non-public property of
 * T_RDMCodecData. Encode reads that property and ConvertToByteArray turns its value into
 * big-endian bytes, while Decode parses the bytes and writes the value back into it. Messages with
 * PortID 1 or 2 carry a two-byte timer or reason code in place of typed data. Bytes 0 to 5 are
 * written from DestinationUID but decoded into SourceUID.
 */
#region Using Directives

using Program;
using System;
using System.Linq;
using System.Reflection;
using System.Text;

#endregion

namespace Theatre
{
    /// <summary>
    /// This is an encoder/decoder for the RDM standard, based on the E1.20 standard
    /// </summary>
    public class T_RDMCodec
    {
        #region Code

        #region Utilties

        /// <summary>
        /// Looks up the non-public parameter data property of the codec data that matches its parameter ID and command class
        /// </summary>
        /// <param name="rdmData"></param>
        /// <returns></returns>
        private PropertyInfo TryGetReflectedMethod(T_RDMCodecData rdmData)
        {
            // The name is m_ plus the ParameterIdDefines name plus a suffix for the command class,
            // so a GET_COMMAND whose ID maps to member X looks up "m_X_GET". An ID with no enum
            // member puts its digits into the name, and the lookup then finds nothing unless such
            // a property exists.
            string functionStr = "";
            if (rdmData.CommandClass == CC_Defines.GET_COMMAND)
                functionStr = @"m_" + ((ParameterIdDefines)rdmData.ParameterID).ToString() + @"_GET";
            else if (rdmData.CommandClass == CC_Defines.SET_COMMAND)
                functionStr = @"m_" + ((ParameterIdDefines)rdmData.ParameterID).ToString() + @"_SET";

            if (rdmData.CommandClass == CC_Defines.GET_COMMAND_RESPONSE)
                functionStr = @"m_" + ((ParameterIdDefines)rdmData.ParameterID).ToString() + @"_GET_RESPONSE";
            else if (rdmData.CommandClass == CC_Defines.SET_COMMAND_RESPONSE)
                functionStr = @"m_" + ((ParameterIdDefines)rdmData.ParameterID).ToString() + @"_SET_RESPONSE";


            // Only non-public instance properties match; a null result makes Encode send no typed
            // data and Decode treat the data as raw bytes.
            return (typeof(T_RDMCodecData)).GetProperty(functionStr, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        /// <summary>
        /// Converts different inputs into Big Ending byte arrays
        /// </summary>
        /// <param name="input_"></param>
        /// <returns></returns>
        private byte[] ConvertToByteArray(Object input_)
        {
            // Types are matched exactly, so signed integers, strings and any other type fall
            // through to an empty array, which Encode treats as having no parameter data.
            if (input_.GetType() == typeof(byte))
            {
                byte[] returnBytes = new byte[1];
                byte value = (byte)input_;
                returnBytes[0] = value;
                return returnBytes;
            }
            else if (input_.GetType() == typeof(UInt16))
            {
                UInt16 value = (UInt16)input_;
                // BitConverter emits bytes in host order, so on little-endian hosts they are
                // reversed into most-significant-first order: 0x1234 becomes {0x12, 0x34}.
                if (BitConverter.IsLittleEndian) return BitConverter.GetBytes(value).Reverse().ToArray();
                else return BitConverter.GetBytes(value);
            }
            else if (input_.GetType() == typeof(UInt32))
            {
                UInt32 value = (UInt32)input_;
                if (BitConverter.IsLittleEndian) return BitConverter.GetBytes(value).Reverse().ToArray();
                else return BitConverter.GetBytes(value);
            }
            else if (input_.GetType() == typeof(UInt64))
            {
                UInt64 value = (UInt64)input_;
                if (BitConverter.IsLittleEndian) return BitConverter.GetBytes(value).Reverse().ToArray();
                else return BitConverter.GetBytes(value);
            }
            else if (input_.GetType() == typeof(byte[]))
            {
                // The caller's array itself is returned.
                return (byte[])input_;
            }
            else
                return new byte[0];

        }

        #endregion

        /// <summary>
        /// This fully encodes the RDM (E1.20) protocol
        /// </summary>
        /// <param name="inData_">The data which contains all RDM information</param>
        /// <returns></returns>
        public byte[] Encode(T_RDMCodecData inData_)
        {
            if (inData_ == null)
                return null;

            T_RDMCodecData rdmData = inData_;

            byte[] returnByte = new byte[0];

            #region Generated Intelli-Encoder

            // On the typed path the property value becomes the parameter data: the result is 14
            // bytes plus its length, with byte 13 holding that length, so a UInt16 value gives 16
            // bytes.
            if (inData_.IsRawData == false)
            {
                System.Reflection.PropertyInfo indirect = TryGetReflectedMethod(rdmData);

                if (indirect != null)
                {
                    object dataVal = indirect.GetValue(rdmData, null);
                    if (dataVal != null)
                    {
                        byte[] tmpVal = ConvertToByteArray(dataVal);
                        int tmpLength = tmpVal.Length;
                        if (tmpLength > 0)
                        {
                            returnByte = new byte[14];
                            // The cast keeps only the low 8 bits, so 300 bytes of data would
                            // record a length of 44.
                            returnByte[13] = (byte)tmpLength;
                            // The header is copied in front of the data; bytes 0 to 12 are still
                            // zero here and are filled once both branches are done.
                            byte[] prevVal = returnByte;
                            returnByte = new byte[prevVal.Length + tmpVal.Length];
                            Buffer.BlockCopy(prevVal, 0, returnByte, 0, prevVal.Length);
                            Buffer.BlockCopy(tmpVal, 0, returnByte, prevVal.Length, tmpVal.Length);
                        }
                    }

                }
            }
            else if (inData_.IsRawData == true)
            {
                // The raw path ignores any reflected property and sends ParameterData as given; it
                // must be non-null because its Length is read.
                returnByte = new byte[14];
                returnByte[13] = (byte)inData_.ParameterData.Length;
                byte[] prevVal = returnByte;
                returnByte = new byte[prevVal.Length + inData_.ParameterData.Length];
                Buffer.BlockCopy(prevVal, 0, returnByte, 0, prevVal.Length);
                Buffer.BlockCopy(inData_.ParameterData, 0, returnByte, prevVal.Length, inData_.ParameterData.Length);
            }
            // Reached when the typed path found no property, a null value or an unsupported type.
            if (returnByte.Length == 0)
            { //No Parameter Data found, is this an ACK NACK or something useless?
                if (rdmData.PortID == 0x02)
                { //NACK or ACK, show somewhat proper error message.

                    // The reason code becomes two bytes of parameter data, high byte first, so
                    // 0x0005 gives 0x00 at byte 14 and 0x05 at byte 15.
                    returnByte = new byte[16];
                    returnByte[13] = 2;
                    returnByte[14] = (byte)((rdmData.NackReasonCode) >> 8);
                    returnByte[15] = (byte)((rdmData.NackReasonCode) & 0xFF);
                }
                else
                    returnByte = new byte[14]; //Engage stubbed mode
            }

            #endregion


            //Header is 14 bytes
            //Destination UID 48bit
            returnByte[0] = (byte)((rdmData.DestinationUID >> 40) & 0xFF);
            // Bytes 0 to 5 take the low 48 bits of DestinationUID, most significant first; any
            // bits above 47 are dropped.
            returnByte[1] = (byte)((rdmData.DestinationUID >> 32) & 0xFF);
            returnByte[2] = (byte)((rdmData.DestinationUID >> 24) & 0xFF);
            returnByte[3] = (byte)((rdmData.DestinationUID >> 16) & 0xFF);
            returnByte[4] = (byte)((rdmData.DestinationUID >> 8) & 0xFF);
            returnByte[5] = (byte)((rdmData.DestinationUID >> 0) & 0xFF);

            //Port ID
            returnByte[6] = (byte)rdmData.PortID;
            //Message Count
            returnByte[7] = 0x00; // not used

            //Sub Device ID
            returnByte[8] = (byte)((rdmData.SubDevice >> 8) & 0xFF);
            // The sub-device fills bytes 8 and 9, high byte first; byte 7 is always sent as zero,
            // whatever MessageCount holds.
            returnByte[9] = (byte)((rdmData.SubDevice) & 0xFF);
            //Command Class
            returnByte[10] = ((byte)rdmData.CommandClass);
            //Parameter ID
            returnByte[11] = (byte)((rdmData.ParameterID >> 8) & 0xFF);
            returnByte[12] = (byte)((rdmData.ParameterID >> 0) & 0xFF);



            return returnByte;
        }

        /// <summary>
        /// This fully decodes the RDM (E1.20) protocol
        /// </summary>
        /// <param name="inData_"></param>
        /// <returns></returns>
        public T_RDMCodecData Decode(byte[] inData_)
        {
            if (inData_ == null)
                return null;

            byte[] rdmPacket = inData_;   
            // Exactly 14 bytes is accepted as a message with no parameter data.
            if (rdmPacket.Length < 14)
                throw new Exception("RDM packet is shorter than the RDM header");

            T_RDMCodecData rdmData = new T_RDMCodecData();

            // Bytes 0 to 5 are read back as a big-endian 48-bit value: 00 00 00 00 01 02 gives
            // 0x0102.
            rdmData.SourceUID = ((ulong)rdmPacket[0] << 40) + (((ulong)rdmPacket[1]) << 32)
                + ((ulong)rdmPacket[2] << 24) + ((ulong)rdmPacket[3] << 16)
                + ((ulong)rdmPacket[4] << 8) + (ulong)rdmPacket[5];
            rdmData.PortID = rdmPacket[6];
            rdmData.MessageCount = rdmPacket[7];
            rdmData.SubDevice = (ushort)(((int)rdmPacket[8] << 8) + (int)rdmPacket[9]);
            rdmData.CommandClass = (CC_Defines)rdmPacket[10];
            rdmData.ParameterID = (ushort)(((int)rdmPacket[11] << 8) + (int)rdmPacket[12]);
            // The declared length is compared below against the bytes actually received, except on
            // the PortID 1 and 2 paths.
            rdmData.ParameterDataLength = rdmPacket[13];

            //There is no parameter data if PortID is 2 and we are just passing the nack reason code
            if (rdmData.PortID == 0x02)
            {
                // The reason code comes from bytes 14 and 15, which need at least 16 bytes;
                // ParameterData stays unset and the declared length is not checked.
                if (rdmPacket.Length < 16)
                    throw new Exception("ParameterDataLength does not equal the length of the actual ParameterData");
                rdmData.NackReasonCode = (ushort)((rdmPacket[14] << 8) | (rdmPacket[15]));
            }
            else if (rdmData.PortID == 1)
            {
                if (rdmPacket.Length < 16)
                    throw new Exception("ParameterDataLength does not equal the length of the actual ParameterData");
                // The estimated response time is read the same way, from bytes 14 and 15.
                rdmData.AckTimerEstimatedResponseTime = (ushort)(((int)rdmPacket[14] << 8) + (int)rdmPacket[15]);
            }
            else
            {
                //Now, 14 bytes is the offset of parameter data[0]

                //We need safe ways of accessing the PD
                System.Reflection.PropertyInfo indirect = TryGetReflectedMethod(rdmData);
                // This is true when at least the declared number of data bytes arrived; extra
                // trailing bytes do not stop the fixed-size branches.
                bool parameterDataPresent = rdmPacket.Length >= 14 + rdmData.ParameterDataLength;

                if (indirect != null)
                {
                    // The fixed-size branches need the property type, the declared length and the
                    // packet size to agree. For example, a UInt16 property with length byte 2 in a
                    // 16-byte packet reads bytes 14 and 15 into it.
                    if (indirect.PropertyType == typeof(byte) && rdmData.ParameterDataLength == 1 && parameterDataPresent)
                    {
                        indirect.SetValue(rdmData, rdmPacket[14], null);
                        rdmData.ParameterData = new byte[1] { rdmPacket[14] };
                    }
                    else if (indirect.PropertyType == typeof(UInt16) && rdmData.ParameterDataLength == 2 && parameterDataPresent)
                    {
                        UInt16 tmpVal = (UInt16)((rdmPacket[14] << 8) + (rdmPacket[15]));
                        indirect.SetValue(rdmData, tmpVal, null);
                        rdmData.ParameterData = new byte[2] { rdmPacket[14], rdmPacket[15] };
                    }
                    else if (indirect.PropertyType == typeof(UInt32) && rdmData.ParameterDataLength == 4 && parameterDataPresent)
                    {
                        UInt32 tmpVal = (UInt32)(((UInt32)rdmPacket[14] << 24) + ((UInt32)rdmPacket[15] << 16)
                            + (UInt32)(rdmPacket[16] << 8) + (UInt32)(rdmPacket[17]));
                        indirect.SetValue(rdmData, tmpVal, null);
                        rdmData.ParameterData = new byte[4] { rdmPacket[14], rdmPacket[15], rdmPacket[16], rdmPacket[17] };
                    }
                    else if (indirect.PropertyType == typeof(UInt64) && rdmData.ParameterDataLength == 8 && parameterDataPresent)
                    {
                        UInt64 tmpVal = ((UInt64)rdmPacket[14] << 56) + ((UInt64)rdmPacket[15] << 48) + ((UInt64)rdmPacket[16] << 40) + ((UInt64)rdmPacket[17] << 32)
                            + ((UInt64)rdmPacket[18] << 24) + ((UInt64)rdmPacket[19] << 16) + ((UInt64)rdmPacket[20] << 8) + (UInt64)rdmPacket[21];
                        indirect.SetValue(rdmData, tmpVal, null);
                        rdmData.ParameterData = new byte[8] { rdmPacket[14], rdmPacket[15], rdmPacket[16], rdmPacket[17], rdmPacket[18], rdmPacket[19],
                            rdmPacket[20], rdmPacket[21] };
                    }
                    else if (indirect.PropertyType == typeof(byte[]))
                    {
                        //Copy the remainder of the data out into a byte array
                        byte[] tmpData = new byte[rdmPacket.Length - 14];

                        // Everything after the header is copied, so trailing bytes beyond the
                        // declared length make the check below throw.
                        for (int i = 0; i < tmpData.Length; i++)
                        {
                            tmpData[i] = rdmPacket[i + 14];
                        }

                        indirect.SetValue(rdmData, tmpData, null);

                        rdmData.ParameterData = tmpData;
                        if (rdmData.ParameterData.Length != rdmData.ParameterDataLength)
                        {

                            throw new Exception("ParameterDataLength does not equal the length of the actual ParameterData");
                        }
                    }
                    else
                    {
                        // Any mismatch between the property type and the declared length ends
                        // here, for example a UInt32 property with a length of 2.
                        throw new Exception("ParameterDataLength does not equal the length of the actual ParameterData");
                    }
                }
                else
                {
                    //Copy the remainder of the data out into a byte array
                    byte[] tmpData = new byte[rdmPacket.Length - 14];

                    // Without a matching property the whole remainder becomes raw ParameterData,
                    // which must again equal the declared length exactly.
                    for (int i = 0; i < tmpData.Length; i++)
                    {
                        tmpData[i] = rdmPacket[i + 14];
                    }

                    rdmData.ParameterData = tmpData;
                    if (rdmData.ParameterData.Length != rdmData.ParameterDataLength)
                    {

                        throw new Exception("ParameterDataLength does not equal the length of the actual ParameterData");
                    }
                }


            }

            return rdmData;
        }

        #endregion
    }

}
