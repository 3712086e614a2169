/*
 * Builds decoded RDM message objects of two kinds. The first kind is a bare GET or SET request
 * addressed to a device UID and sub-device. The second is a NACK response made locally to stand in
 * for a real reply. The request builders set only command class, parameter ID, destination and
 * sub-device, so all other fields keep the defaults of T_RDMCodecData. The NACK builders copy
 * identifying fields from a decoded message or from raw request bytes, so a response handler sees
 * the same PID and command class it asked about.
 */
using System;
using log4net;

namespace Theatre
{
    public static class T_RDMMessageBuilder
    {
        #region Public
        public static T_RDMCodecData CreateGetRequest(ParameterIdDefines parameterIdDefines, ulong deviceUid_, ushort subDeviceAddress_)
        {
            // The enum value is cast straight to the 16-bit PID, so the enum's numbers must be the
            // wire PIDs.
            return CreateGetRequest((UInt16)parameterIdDefines, deviceUid_, subDeviceAddress_); 
        }

        public static T_RDMCodecData CreateGetRequest(UInt16 parameterId_, UInt64 deviceUid_, UInt16 subDeviceAddress_)
        {
            var rdmCodecData = new T_RDMCodecData();
            rdmCodecData.CommandClass = CC_Defines.GET_COMMAND;
            rdmCodecData.ParameterID = parameterId_;
            rdmCodecData.DestinationUID = deviceUid_;
            rdmCodecData.SubDevice = subDeviceAddress_;
            return rdmCodecData;
        }

        public static T_RDMCodecData CreateSetRequest(ParameterIdDefines parameterIdDefines_, ulong deviceUid_, ushort subDeviceAddress_)
        {
            return CreateSetRequest((UInt16)parameterIdDefines_, deviceUid_, subDeviceAddress_);
        }

        public static T_RDMCodecData CreateSetRequest(UInt16 parameterId_, UInt64 deviceUid_, UInt16 subDeviceAddress_)
        {
            var rdmCodecData = new T_RDMCodecData();
            rdmCodecData.CommandClass = CC_Defines.SET_COMMAND;
            rdmCodecData.ParameterID = parameterId_;
            rdmCodecData.DestinationUID = deviceUid_;
            rdmCodecData.SubDevice = subDeviceAddress_;
            return rdmCodecData;
        }

        public static T_RDMCodecData CreateInternalNackBufferFullAlert(T_RDMCodecData receivedMessage_)
        {
            var alert = new T_RDMCodecData();

            // PortID carries the response type in replies, so setting it to NACK_REASON makes this
            // object read as a NACK to code that checks PortID.
            alert.PortID = (ushort)ResponseTypeDefines.RESPONSE_TYPE_NACK_REASON;
            alert.MessageCount = receivedMessage_.MessageCount;
            alert.SubDevice = receivedMessage_.SubDevice;
            alert.CommandClass = receivedMessage_.CommandClass;
            alert.ParameterID = receivedMessage_.ParameterID;
            alert.NackReasonCode = (ushort)ResponseNackReasonCodeDefines.NR_BUFFER_FULL;

            return alert;
        }

        public static T_RDMCodecData CreateInternalNackAlert(T_RDMCodecData receivedMessage_)
        {
            var alert = new T_RDMCodecData();

            alert.PortID = (ushort)ResponseTypeDefines.RESPONSE_TYPE_NACK_REASON;
            alert.MessageCount = receivedMessage_.MessageCount;
            alert.SubDevice = receivedMessage_.SubDevice;
            alert.CommandClass = receivedMessage_.CommandClass;
            alert.ParameterID = receivedMessage_.ParameterID;
            alert.NackReasonCode = (ushort)ResponseNackReasonCodeDefines.NR_FORMAT_ERROR;

            return alert;
        }

        /// <summary>
        /// Used when no decoded message exists. Byte 7 is the message count, bytes 8-9 and 11-12
        /// are the big-endian sub-device and PID, and byte 10 is the command class. The array needs
        /// at least 13 bytes or indexing throws.
        /// </summary>
        public static T_RDMCodecData CreateInternalNackAlert(byte[] originalMessage_)
        {
            var alert = new T_RDMCodecData();

            alert.PortID = (ushort)ResponseTypeDefines.RESPONSE_TYPE_NACK_REASON;
            alert.MessageCount = originalMessage_[7];
            // Big-endian: bytes 0x01, 0x02 give 0x0102, which is 258.
            alert.SubDevice = (ushort)((originalMessage_[8] << 8) + originalMessage_[9]);
            alert.CommandClass = (CC_Defines)originalMessage_[10];
            alert.ParameterID = (ushort)((originalMessage_[11] << 8) + originalMessage_[12]);
            alert.NackReasonCode = (ushort)ResponseNackReasonCodeDefines.NR_FORMAT_ERROR;

            return alert;
        }

        #endregion

    }

}
