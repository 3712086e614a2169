/*
 * Holds the state of one numbered dongle port: it exposes the port's sACN and Art-Net universe
 * numbers and DMX source with change notifications, and queues work for the dongle. Each Set...
 * method queues a closure on the dongle's setting queue that, when run, stores its callbacks and
 * value in per-port fields and sends over TCP once the handshake is complete, otherwise over UDP;
 * its response handler decodes the reply, updates cached properties on success and calls
 * NotifySettingFinished. RDM commands enter a normal or high-priority queue and are sent one at a
 * time by NotifyNewRdm tasks gated by RdmSendSignal, while DMX frames are copied into
 * DmxSendActionQueue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using CommonLibrary;
using Program;
using StatePersistence.Types.LANTEVIO;

namespace LANTEVIO
{

    /// <summary>
    /// Reports the outcome of a port setting request; the handlers in this class pass the port and
    /// whether the dongle's reply decoded as success, and never pass comment_.
    /// </summary>
    public delegate void DelegateType_LantevioSetDonglePortSettingsCallback(T_LantevioDonglePort port_, bool ok_, string comment_ = null);

    /// <summary>
    /// Reports that a queued request for the port could not be completed; QueueRdmRawBytesCommand
    /// supplies the RDM bytes it was asked to send as rawBytes_.
    /// </summary>
    public delegate void DelegateType_LantevioDonglePortTimeoutCallback(T_LantevioDonglePort sender_, LantevioTimeoutTypes timeoutType_, byte[] rawBytes_ = null);

    /// <summary>
    /// Represents one port on a dongle.  Setting changes are sent to the dongle through the Set... methods, and DMX and RDM
    /// traffic for this port is queued through the Queue... methods.
    /// </summary>
    public class T_LantevioDonglePort : INotifyPropertyChangedWrapper, IStatePersistent, IArtnetNodePort, ISacnNodePort
    {
        /// <summary>
        /// Owning dongle; its Ports map, setting queue, TCP and UDP connections and Art-Net
        /// switches are all reached through this reference.
        /// </summary>
        T_LantevioDongle dongle;

        /// <summary>
        /// Backing field for DmxSource; SetDmxSource_ResponseHandler writes it only after the
        /// dongle accepts the change.
        /// </summary>
        DmxModes m_dmxSource;

        internal bool IsRdmDiscovering;

        /// <summary>
        /// Per-port stream that QueueDmxNewValuesCommand uses to send frames when the dongle's
        /// firmware version is at least 20120515.
        /// </summary>
        T_LantevioDmxStream m_lantevioDmxStream;

        /// <summary>
        /// Holds one send action per DMX frame queued by QueueDmxNewValuesCommand;
        /// SendOneQueuedDmxPacket_l takes one at a time and ClearSendActionQueues_l empties it.
        /// </summary>
        internal ConcurrentQueue<Action> DmxSendActionQueue = new ConcurrentQueue<Action>();
        /// <summary>
        /// Timeout actions of RDM commands that are queued but not yet sent; each is added when its
        /// command is queued and removed, under the write lock, right after its send call.
        /// </summary>
        internal List<Action> RdmTimeoutActions = new List<Action>();

        /// <summary>
        /// Registers itself in the dongle's Ports map under portNumber_; if that number already has
        /// an entry, the existing port stays and this instance is not added, though its DMX stream
        /// is still created with that number.
        /// </summary>
        internal T_LantevioDonglePort(T_LantevioDongle dongle_, byte portNumber_)
        {
            this.dongle = dongle_;
            this.m_lantevioDmxStream = new T_LantevioDmxStream(dongle, portNumber_);

            if (!dongle.Ports.ContainsKey(portNumber_))
                dongle.Ports.TryAdd(portNumber_, this);
        }

        #region ISacnNodePort Implementation

        /// <summary>
        /// Hi byte of sACN universe number
        /// </summary>
        public byte UniverseHiByte
        {
            get { return m_universeHiByte; }
            // Each write raises notifications for the byte and for SacnUniverseNumber, since the
            // combined value depends on it.
            internal set
            {
                m_universeHiByte = value;
                NotifyPropertyChanged("UniverseHiByte");
                NotifyPropertyChanged("SacnUniverseNumber");
            }
        }

        /// <summary>
        /// Lo byte of sACN universe number
        /// </summary>
        public byte UniverseLoByte
        {
            get { return m_universeLoByte; }
            internal set
            {
                m_universeLoByte = value;
                NotifyPropertyChanged("UniverseLoByte");
                NotifyPropertyChanged("SacnUniverseNumber");
            }
        }

        private byte m_universeHiByte;
        private byte m_universeLoByte;

        /// <summary>
        /// Symmetrical ushort representation of the concatenation of UniverseHiByte and UniverseLoByte properties.
        /// </summary>
        public ushort SacnUniverseNumber
        {
            // The hi byte fills bits 8 to 15 and the lo byte bits 0 to 7; for example hi 0x12 and
            // lo 0x34 give 0x1234 (4660).
            get { return (ushort)((UniverseHiByte << 8) + UniverseLoByte); }
            // Setting splits the value back into the two bytes, so one write raises the
            // SacnUniverseNumber notification twice, once per byte.
            set
            {
                UniverseHiByte = (byte)(value >> 8);
                UniverseLoByte = (byte)(value);
            }
        }

        #endregion ISacnNodePort Implementation

        #region IArtnetNodePort Implementation

        /// <summary>
        /// Low nybble of DMX > Artnet universe number. LANTEVIO value = switch position - 1 (i.e. even though the limit switch positions are labelled 1 - 16, they are transmitted/received as 0 - 15).
        /// </summary>
        public byte SwIn
        {
            get { return m_swIn; }
            // SwIn only feeds the DMX to Art-Net number, so only that derived property is notified
            // besides SwIn itself.
            internal set
            {
                m_swIn = value;
                NotifyPropertyChanged("SwIn");
                NotifyPropertyChanged("DmxToArtnetUniverseNumber");
            }
        }

        /// <summary>
        /// Low nybble of Artnet > DMX universe number. LANTEVIO value = switch position - 1 (i.e. even though the limit switch positions are labelled 1 - 16, they are transmitted/received as 0 - 15).
        /// </summary>
        public byte SwOut
        {
            get { return m_swOut; }
            // SwOut only feeds the Art-Net to DMX number, so only that derived property is
            // notified besides SwOut itself.
            internal set
            {
                m_swOut = value;
                NotifyPropertyChanged("SwOut");
                NotifyPropertyChanged("ArtnetToDmxUniverseNumber");
            }
        }

        private byte m_swIn;
        private byte m_swOut;

        /// <summary>
        /// 15-bit universe number giving the full value of this parameter.
        /// </summary>
        public ushort ArtnetToDmxUniverseNumber
        {
            // Net switch fills bits 8 and up, sub switch bits 4 to 7 and SwOut bits 0 to 3: net 1,
            // sub 2, SwOut 3 give 256 + 32 + 3 = 291 (0x123). Net and sub are read from the
            // dongle, so they are shared by all its ports.
            get { return (ushort)((ArtnetNode.NetSwitch << 8) + (ArtnetNode.SubSwitch << 4) + SwOut); }
        }

        /// <summary>
        /// 15-bit universe number giving the full value of this parameter.
        /// </summary>
        public ushort DmxToArtnetUniverseNumber
        {
            // Same layout as ArtnetToDmxUniverseNumber, with SwIn as the low nybble instead of
            // SwOut.
            get { return (ushort)((ArtnetNode.NetSwitch << 8) + (ArtnetNode.SubSwitch << 4) + SwIn); }
        }

        public IArtnetNode ArtnetNode
        {
            // The dongle itself serves as the Art-Net node, which is where NetSwitch and SubSwitch
            // are read from.
            get { return dongle; }
        }

        #endregion IArtnetNodePort Implementation

        #region IStatePersistent Members

        /// <summary>
        /// Writes only when the object passed in is a StatePersistenceTypeLantevioDonglePort. Any
        /// other object, or null, is left untouched.
        /// </summary>
        public void Save(ref object persistentObject_)
        {
            // Stores the DmxSource enum's name as a string together with the port number; no
            // universe numbers are written.
            StatePersistenceTypeLantevioDonglePort p = persistentObject_ as StatePersistenceTypeLantevioDonglePort;

            if (p != null)
            {
                p.DmxSource = this.DmxSource.ToString();
                p.PortNumber = this.PortNumber;
            }
        }

        #endregion

        /// <summary>
        /// Convenience property for this objects owning dongle object
        /// </summary>
        public T_LantevioDongle Dongle
        {
            get { return this.dongle; }
        }

        /// <summary>
        /// Determines what the source of the output from this port is currently set to.  This can be changed by calling the
        /// method SetDmxSource.  The response from the dongle will be relayed through the parameters of that function's inbuilt callback mechanism
        /// </summary>
        public DmxModes DmxSource
        {
            get { return this.m_dmxSource; }
            internal set
            {
                // Notifies only on an actual change, so confirming the current source raises no
                // event.
                if (m_dmxSource != value)
                {
                    this.m_dmxSource = value;
                    NotifyPropertyChanged("DmxSource");
                }
            }
        }

        /// <summary>
        /// Setting value for the DMX source request in flight; filled inside the queued closure and
        /// read back by SetDmxSource_ResponseHandler to learn which source was accepted.
        /// </summary>
        private DonglePortSettingValue_DmxSource m_newDmxSourceSettingValue;

        /// <summary>
        /// Sends a command to the hardware asking it to change the source of the output for this port to the new source supplied.
        /// </summary>
        /// <param name="newMode_"></param>
        /// <param name="onInformationReceived_"></param>
        /// <param name="onTimeout_"></param>
        public void SetDmxSource(DmxModes newMode_, DelegateType_LantevioSetDonglePortSettingsCallback onInformationReceived_, DelegateType_LantevioDonglePortTimeoutCallback onTimeout_)
        {
            Console.WriteLine("T_LantevioDonglePort --> SetDmxSource Queued");
            // Only a closure is queued here; callbacks, value and transport are decided when the
            // dongle runs it, so the connection state at that moment, not at this call, chooses
            // TCP or UDP.
            this.Dongle.SettingSendActionQueue.Enqueue
            (
               () =>
               {
                   // These shared fields are overwritten by whichever setting closure runs next,
                   // so they describe only the request currently in flight.
                   this.DonglePortSetting_onResponse = onInformationReceived_;
                   this.DonglePortSetting_onTimeout = onTimeout_;
                   m_newDmxSourceSettingValue.DmxSource = newMode_;
                   m_newDmxSourceSettingValue.PortNumber = this.PortNumber;

                   byte[] encodedMessage;
                   try
                   {
                       // The upgradeable read lock holds off writers of the shared lock while the
                       // state is checked and the message sent; the finally releases it even when
                       // encoding or sending throws.
                       this.Dongle.TcpConnection.rwLockLantevioState.EnterUpgradeableReadLock();
                       if (this.Dongle.TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
                       {
                           // Over TCP the encoder follows the protocol version agreed with the
                           // dongle: version 1 uses the version 1 codec, any other value the
                           // version 2 codec.
                           if (this.Dongle.TcpProtocolVersion == 1)
                               encodedMessage = T_Lantevio1Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.DMX_SOURCE, m_newDmxSourceSettingValue);
                           else
                               encodedMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.DMX_SOURCE, m_newDmxSourceSettingValue);

                           Console.WriteLine("T_LantevioDonglePort --> SetDmxSource sent over LANTEVIO/TCP");
                           this.Dongle.TcpConnection.SendLantevioSetDongleSettingFunction_l(SetDmxSource_ResponseHandler, DonglePortSetting_TimeoutHandler, encodedMessage);
                       }
                       else
                       {
                           // Without a completed TCP handshake the request goes over UDP, always
                           // encoded with the version 2 codec whatever TcpProtocolVersion holds.
                           encodedMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.DMX_SOURCE, m_newDmxSourceSettingValue);
                           Console.WriteLine("T_LantevioDonglePort --> SetDmxSource sent over LANTEVIO/UDP");
                           this.Dongle.UdpConnection.Send(LantevioOverUdpFunctions.LANTEVIO_UDP_SET_DONGLE_SETTING, SetDmxSource_ResponseHandler, DonglePortSetting_TimeoutHandler, encodedMessage);
                       }
                   }
                   finally
                   {
                       this.Dongle.TcpConnection.rwLockLantevioState.ExitUpgradeableReadLock();
                   }
               }
            );
            // Tells the dongle a new setting action is waiting; the actual send happens when the
            // dongle runs the queued closure.
            Dongle.NotifyNewSetting();
        }

        /// <summary>
        /// Passed to the send call as the response handler. The callback and requested value are
        /// copied into locals before NotifySettingFinished, so a following setting closure that
        /// overwrites the shared fields cannot change what this reply reports;
        /// lantevioProtocolVersion_ picks the decoder.
        /// </summary>
        private void SetDmxSource_ResponseHandler(byte[] informationReceived_, ushort lantevioProtocolVersion_)
        {
            var onResponse = this.DonglePortSetting_onResponse;
            var newValue = this.m_newDmxSourceSettingValue;
            this.Dongle.NotifySettingFinished();
            Console.WriteLine("T_LantevioDonglePort --> SetDmxSource result returned");
            var result = false;
            if (lantevioProtocolVersion_ == 1)
                result = T_Lantevio1Codec.Decode_AllSetSetting_Response(informationReceived_);
            else
                result = T_Lantevio2Codec.Decode_AllSetSetting_Response(informationReceived_);

            if (result)
            {
                // The cached source changes only when the dongle accepts; a rejected request
                // leaves DmxSource as it was and raises no notification.
                this.DmxSource = newValue.DmxSource;
            }

            // The callback is invoked without a null check, so SetDmxSource must be given a
            // non-null onInformationReceived_.
            onResponse(this, result);
        }


        /// <summary>
        /// Requested Art-Net universe for the request in flight; its UniveseNumber carries the full
        /// number, which is split into net, sub and port switches on success.
        /// </summary>
        private DonglePortSettingValue_ArtnetUniverseNumber m_newArtnetUniverseSettingValue;
        /// <summary>
        /// Sets the Art-Net universe number of the port.
        /// </summary>
        /// <param name="artnetUniverseNumber_"></param>
        /// <param name="onResponse_"></param>
        /// <param name="onTimeout_"></param>
        public void SetArtnetUniverseNumber(ushort artnetUniverseNumber_, DelegateType_LantevioSetDonglePortSettingsCallback onResponse_, DelegateType_LantevioDonglePortTimeoutCallback onTimeout_)
        {
            Console.WriteLine("T_LantevioDonglePort --> SetArtnetUniverseNumber Queued");
            this.Dongle.SettingSendActionQueue.Enqueue
            (
               () =>
               {
                   this.DonglePortSetting_onResponse = onResponse_;
                   this.DonglePortSetting_onTimeout = onTimeout_;
                   m_newArtnetUniverseSettingValue.UniveseNumber = artnetUniverseNumber_;
                   m_newArtnetUniverseSettingValue.PortNumber = this.PortNumber;

                   byte[] encodedMessage;
                   try
                   {
                       this.Dongle.TcpConnection.rwLockLantevioState.EnterUpgradeableReadLock();
                       // Transport and codec are chosen exactly as in SetDmxSource: TCP with the
                       // negotiated codec after the handshake, otherwise UDP with the version 2
                       // codec.
                       if (this.Dongle.TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
                       {
                           if (this.Dongle.TcpProtocolVersion == 1)
                               encodedMessage = T_Lantevio1Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.ARTNET_UNIVERSE_NUMBER, m_newArtnetUniverseSettingValue);
                           else
                               encodedMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.ARTNET_UNIVERSE_NUMBER, m_newArtnetUniverseSettingValue);

                           Console.WriteLine("T_LantevioDonglePort --> SetArtnetUniverseNumber sent over LANTEVIO/TCP");
                           this.Dongle.TcpConnection.SendLantevioSetDongleSettingFunction_l(SetArtnetUniverseNumber_ResponseHandler, DonglePortSetting_TimeoutHandler, encodedMessage);
                       }
                       else
                       {
                           encodedMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.ARTNET_UNIVERSE_NUMBER, m_newArtnetUniverseSettingValue);
                           Console.WriteLine("T_LantevioDonglePort --> SetArtnetUniverseNumber sent over LANTEVIO/UDP");
                           this.Dongle.UdpConnection.Send(LantevioOverUdpFunctions.LANTEVIO_UDP_SET_DONGLE_SETTING, SetArtnetUniverseNumber_ResponseHandler, DonglePortSetting_TimeoutHandler, encodedMessage);
                       }
                   }
                   finally
                   {
                       this.Dongle.TcpConnection.rwLockLantevioState.ExitUpgradeableReadLock();
                   }
               }
            );
            Dongle.NotifyNewSetting();
        }

        /// <summary>
        /// Decodes the reply like SetDmxSource_ResponseHandler and, on success, spreads the
        /// accepted number over the dongle's switches and this port's SwIn and SwOut.
        /// </summary>
        private void SetArtnetUniverseNumber_ResponseHandler(byte[] informationReceived_, ushort lantevioProtocolVersion_)
        {
            var onResponse = this.DonglePortSetting_onResponse;
            var newValue = this.m_newArtnetUniverseSettingValue;
            this.Dongle.NotifySettingFinished();
            Console.WriteLine("T_LantevioDonglePort --> SetArtnetUniverseNumber result returned");
            var result = false;
            if (lantevioProtocolVersion_ == 1)
                result = T_Lantevio1Codec.Decode_AllSetSetting_Response(informationReceived_);
            else
                result = T_Lantevio2Codec.Decode_AllSetSetting_Response(informationReceived_);

            if (result)
            {
                // Example: 0x0123 (291) gives SubSwitch 0x20 / 0x10 = 2, NetSwitch 0x100 / 0x100 =
                // 1, and SwIn = SwOut = 3. Net and sub are written on the dongle, so every port of
                // that dongle sees them in its derived universe numbers.
                this.Dongle.SubSwitch = (byte)((newValue.UniveseNumber & 0x00f0) / 0x10);
                this.Dongle.NetSwitch = (byte)((newValue.UniveseNumber & 0xff00) / 0x100);
                // Input and output get the same low nybble, so both derived universe numbers are
                // rebuilt from the same three parts.
                this.SwIn = (byte)(newValue.UniveseNumber & 0x000f);
                this.SwOut = (byte)(newValue.UniveseNumber & 0x000f);
            }

            onResponse(this, result);
        }

        /// <summary>
        /// Requested priority for the request in flight, read only by the queued closure.
        /// </summary>
        private DonglePortSettingValue_DmxPriority m_newDmxPrioritySettingValue;

        /// <summary>
        /// Not presently used.
        /// </summary>
        /// <param name="newPriorityValue_"></param>
        /// <param name="onResponse_"></param>
        /// <param name="onTimeout_"></param>
        public void SetDmxPriority(byte newPriorityValue_, DelegateType_LantevioSetDonglePortSettingsCallback onResponse_, DelegateType_LantevioDonglePortTimeoutCallback onTimeout_)
        {
            // Zero is rejected before anything is queued; any byte from 1 to 255 is accepted.
            if (newPriorityValue_ == 0)
                throw new ArgumentException("Priority value must be between 1 - 255 inclusive");

            this.Dongle.SettingSendActionQueue.Enqueue
            (
               () =>
               {
                   this.DonglePortSetting_onResponse = onResponse_;
                   this.DonglePortSetting_onTimeout = onTimeout_;
                   // The priority byte travels in the setting value's DmxPacketsPerRdmPacket
                   // field.
                   m_newDmxPrioritySettingValue.DmxPacketsPerRdmPacket = newPriorityValue_;
                   m_newDmxPrioritySettingValue.PortNumber = this.PortNumber;

                   byte[] encodedMessage;
                   try
                   {
                       this.Dongle.TcpConnection.rwLockLantevioState.EnterUpgradeableReadLock();
                       if (this.Dongle.TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
                       {
                           // Over TCP with protocol version 1, the priority setting is not sent.
                           // The timeout handler frees the setting queue and reports the caller's
                           // timeout at once; no response handler is registered.
                           if (this.Dongle.TcpProtocolVersion == 1)
                               DonglePortSetting_TimeoutHandler(LantevioTimeoutTypes.Ethernet_Timeout);
                           else
                           {
                               encodedMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.DMX_PRIORITY, m_newDmxPrioritySettingValue);
                               this.Dongle.TcpConnection.SendLantevioSetDongleSettingFunction_l(SetDmxPriority_ResponseHandler, DonglePortSetting_TimeoutHandler, encodedMessage);
                           }
                       }
                       else
                       {
                           // The UDP path has no version 1 branch and always sends the priority
                           // with the version 2 encoding.
                           encodedMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.DMX_PRIORITY, m_newDmxPrioritySettingValue);
                           this.Dongle.UdpConnection.Send(LantevioOverUdpFunctions.LANTEVIO_UDP_SET_DONGLE_SETTING, SetDmxPriority_ResponseHandler, DonglePortSetting_TimeoutHandler, encodedMessage);
                       }
                   }
                   finally
                   {
                       this.Dongle.TcpConnection.rwLockLantevioState.ExitUpgradeableReadLock();
                   }
               }
            );
            Dongle.NotifyNewSetting();
        }

        /// <summary>
        /// Only reports the decoded result; no cached property of the port records the priority.
        /// </summary>
        private void SetDmxPriority_ResponseHandler(byte[] informationReceived_, ushort lantevioProtocolVersion_)
        {
            var onResponse = this.DonglePortSetting_onResponse;
            this.Dongle.NotifySettingFinished();
            var result = false;
            if (lantevioProtocolVersion_ == 1)
                result = T_Lantevio1Codec.Decode_AllSetSetting_Response(informationReceived_);
            else
                result = T_Lantevio2Codec.Decode_AllSetSetting_Response(informationReceived_);

            onResponse(this, result);
        }

        /// <summary>
        /// Requested DMX rate for the request in flight, read only by the queued closure.
        /// </summary>
        private DonglePortSettingValue_DmxRate m_newDmxRateSettingValue;
        /// <summary>
        /// Not presently used.
        /// </summary>
        /// <param name="rate"></param>
        /// <param name="onResponse_"></param>
        /// <param name="onTimeout_"></param>
        public void SetDmxRate(ushort rate, DelegateType_LantevioSetDonglePortSettingsCallback onResponse_, DelegateType_LantevioDonglePortTimeoutCallback onTimeout_)
        {
            // The rate is queued as given, with no range check; unlike priority and sACN universe,
            // it is also sent to version 1 TCP dongles using the version 1 encoder.
            this.Dongle.SettingSendActionQueue.Enqueue
            (
               () =>
               {
                   this.DonglePortSetting_onResponse = onResponse_;
                   this.DonglePortSetting_onTimeout = onTimeout_;
                   m_newDmxRateSettingValue.rate = rate;
                   m_newDmxRateSettingValue.PortNumber = this.PortNumber;

                   byte[] encodedMessage;
                   try
                   {
                       // Transport and codec are chosen as in SetDmxSource.
                       this.Dongle.TcpConnection.rwLockLantevioState.EnterUpgradeableReadLock();
                       if (this.Dongle.TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
                       {
                           if (this.Dongle.TcpProtocolVersion == 1)
                               encodedMessage = T_Lantevio1Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.DMX_RATE, m_newDmxRateSettingValue);
                           else
                               encodedMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.DMX_RATE, m_newDmxRateSettingValue);

                           this.Dongle.TcpConnection.SendLantevioSetDongleSettingFunction_l(SetDmxRate_ResponseHandler, DonglePortSetting_TimeoutHandler, encodedMessage);
                       }
                       else
                       {
                           encodedMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.DMX_RATE, m_newDmxRateSettingValue);
                           this.Dongle.UdpConnection.Send(LantevioOverUdpFunctions.LANTEVIO_UDP_SET_DONGLE_SETTING, SetDmxRate_ResponseHandler, DonglePortSetting_TimeoutHandler, encodedMessage);
                       }
                   }
                   finally
                   {
                       this.Dongle.TcpConnection.rwLockLantevioState.ExitUpgradeableReadLock();
                   }
               }
            );
            Dongle.NotifyNewSetting();
        }

        /// <summary>
        /// Reports the decoded result only; the rate is not cached on the port.
        /// </summary>
        private void SetDmxRate_ResponseHandler(byte[] informationReceived_, ushort lantevioProtocolVersion_)
        {
            var onResponse = this.DonglePortSetting_onResponse;
            this.Dongle.NotifySettingFinished();
            var result = false;
            if (lantevioProtocolVersion_ == 1)
                result = T_Lantevio1Codec.Decode_AllSetSetting_Response(informationReceived_);
            else
                result = T_Lantevio2Codec.Decode_AllSetSetting_Response(informationReceived_);

            onResponse(this, result);
        }

        /// <summary>
        /// Requested sACN universe for the request in flight; copied to SacnUniverseNumber once the
        /// dongle accepts it.
        /// </summary>
        private DonglePortSettingValue_sACNUniverse m_newSAcnUniverseSettingValue;

        /// <summary>
        /// Queues a request to change the port's sACN universe; the dongle's reply or a timeout
        /// comes back through onResponse_ or onTimeout_.
        /// </summary>
        public void SetSACNUniverse(ushort universe, DelegateType_LantevioSetDonglePortSettingsCallback onResponse_, DelegateType_LantevioDonglePortTimeoutCallback onTimeout_)
        {
            Console.WriteLine("T_LantevioDonglePort --> SetSACNUniverse Queued");
            this.Dongle.SettingSendActionQueue.Enqueue
            (
               () =>
               {
                   this.DonglePortSetting_onResponse = onResponse_;
                   this.DonglePortSetting_onTimeout = onTimeout_;
                   m_newSAcnUniverseSettingValue.universe = universe;
                   m_newSAcnUniverseSettingValue.PortNumber = this.PortNumber;

                   try
                   {
                       this.Dongle.TcpConnection.rwLockLantevioState.EnterUpgradeableReadLock();
                       if (this.Dongle.TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
                       {
                           // Over TCP with protocol version 1, nothing is sent and the
                           // timeout is reported.
                           if (this.Dongle.TcpProtocolVersion != 1)
                           {
                               var encodedMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.sACN_UNIVERSE_NUMBER, m_newSAcnUniverseSettingValue);

                               Console.WriteLine("T_LantevioDonglePort --> SetSACNUniverse sent over LANTEVIO/TCP");
                               this.Dongle.TcpConnection.SendLantevioSetDongleSettingFunction_l(SetSACNUniverse_ResponseHandler, DonglePortSetting_TimeoutHandler, encodedMessage);
                           }
                           else
                               DonglePortSetting_TimeoutHandler(LantevioTimeoutTypes.Ethernet_Timeout);
                       }
                       else
                       {
                           var encodedMessage = T_Lantevio2Codec.Encode_DongleSetSetting(LantevioDongleSettingTypes.sACN_UNIVERSE_NUMBER, m_newSAcnUniverseSettingValue);
                           Console.WriteLine("T_LantevioDonglePort --> SetSACNUniverse sent over LANTEVIO/UDP");
                           this.Dongle.UdpConnection.Send(LantevioOverUdpFunctions.LANTEVIO_UDP_SET_DONGLE_SETTING, SetSACNUniverse_ResponseHandler, DonglePortSetting_TimeoutHandler, encodedMessage);
                       }
                   }
                   finally
                   {
                       this.Dongle.TcpConnection.rwLockLantevioState.ExitUpgradeableReadLock();
                   }
               }
            );
            Dongle.NotifyNewSetting();
        }

        private void SetSACNUniverse_ResponseHandler(byte[] informationReceived_, ushort lantevioProtocolVersion_)
        {
            var onResponse = this.DonglePortSetting_onResponse;
            var newValue = this.m_newSAcnUniverseSettingValue;
            this.Dongle.NotifySettingFinished();
            Console.WriteLine("T_LantevioDonglePort --> SetSACNUniverse result returned");
            var result = false;
            if (lantevioProtocolVersion_ == 1)
                result = T_Lantevio1Codec.Decode_AllSetSetting_Response(informationReceived_);
            else
                result = T_Lantevio2Codec.Decode_AllSetSetting_Response(informationReceived_);

            if (result)
            {
                // Assigning SacnUniverseNumber writes both bytes, for example 0x0203 becomes hi 2
                // and lo 3.
                this.SacnUniverseNumber = newValue.universe;
            }

            onResponse(this, result);
        }

        /// <summary>
        /// Number of high-priority RDM actions still waiting; ConcurrentQueue.Count is a snapshot
        /// that may change right after it is read.
        /// </summary>
        internal int RDMHighPriorityQueueCount
        {
            get { return RdmHPSendActionQueue.Count; }
        }

        /// <summary>
        /// Convenience property to find the index of this port in its owning dongle's array of ports.
        /// </summary>
        public byte PortNumber
        {
            // Found by a linear search of the dongle's Ports map for this instance; a port missing
            // from the map throws instead of returning a default number. Every Set... closure and
            // RDM send action reads this when it runs, not when it is queued.
            get
            {
                foreach (var entry in dongle.Ports)
                {
                    if (entry.Value.Equals(this))
                        return entry.Key;
                }

                throw new ProgrammersFaultException("This port does not belong to the dongle it thinks it belongs to.");
            }
        }

        #region testb118268

        /// <summary>
        /// Queues an RDM discovery on this port. If the TCP handshake is not complete nothing is
        /// queued and the timeout is posted to the UI dispatcher, so onTimeout runs later on that
        /// thread rather than inside this call.
        /// </summary>
        public void QueueRdmDiscoveryCommand(DelegateType_LantevioCommandNormalCallback onDeviceInfoGetReceived, DelegateType_LantevioDonglePortTimeoutCallback onTimeout, System.Action onDiscoveryComplete)
        {
            try
            {
                // The write lock makes the state check, the RdmTimeoutActions update and the
                // enqueue one step with respect to other users of the shared lock.
                this.Dongle.TcpConnection.rwLockLantevioState.EnterWriteLock();
                // One wrapper instance is created so the same reference can be added to
                // RdmTimeoutActions now and removed after sending.
                Action onTimeoutAction = () => onTimeout(this, LantevioTimeoutTypes.Ethernet_Timeout);
                if (this.Dongle.TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
                {
                    RdmTimeoutActions.Add(onTimeoutAction);
                    RdmSendActionQueue.Enqueue
                    (
                        () =>
                        {
                            // When the action runs, the command is handed to the TCP connection
                            // first and only then is its timeout entry removed, taking the write
                            // lock again because the action runs later, outside this method's
                            // lock.
                            dongle.TcpConnection.SendLantevioCommandFunction_l(this.PortNumber, LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_DISCOVERY, onDeviceInfoGetReceived, onTimeout, onDiscoveryComplete);
                            try
                            {
                                this.Dongle.TcpConnection.rwLockLantevioState.EnterWriteLock();
                                RdmTimeoutActions.Remove(onTimeoutAction);
                            }
                            finally
                            {
                                this.Dongle.TcpConnection.rwLockLantevioState.ExitWriteLock();
                            }
                        }
                    );
                    // Starts a task that moves the next queued RDM command into the send line if
                    // none is already waiting there.
                    NotifyNewRdm();
                }
                else T_LantevioAgent.UiDispatcher.BeginInvoke(onTimeoutAction);
            }
            finally
            {
                this.Dongle.TcpConnection.rwLockLantevioState.ExitWriteLock();
            }
        }

        /// <summary>
        /// Works like QueueRdmDiscoveryCommand but sends the incremental discovery command.
        /// </summary>
        public void QueueRdmIncrementalDiscoveryCommand(DelegateType_LantevioCommandNormalCallback onDeviceInfoGetReceived, DelegateType_LantevioDonglePortTimeoutCallback onTimeout, System.Action onDiscoveryComplete)
        {
            try
            {
                this.Dongle.TcpConnection.rwLockLantevioState.EnterWriteLock();
                Action onTimeoutAction = () => onTimeout(this, LantevioTimeoutTypes.Ethernet_Timeout);
                if (this.Dongle.TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
                {
                    RdmTimeoutActions.Add(onTimeoutAction);
                    RdmSendActionQueue.Enqueue
                    (
                        () =>
                        {
                            dongle.TcpConnection.SendLantevioCommandFunction_l(this.PortNumber, LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_INCREMENTAL_DISCOVERY, onDeviceInfoGetReceived, onTimeout, onDiscoveryComplete);
                            try
                            {
                                this.Dongle.TcpConnection.rwLockLantevioState.EnterWriteLock();
                                RdmTimeoutActions.Remove(onTimeoutAction);
                            }
                            finally
                            {
                                this.Dongle.TcpConnection.rwLockLantevioState.ExitWriteLock();
                            }
                        }
                    );
                    NotifyNewRdm();
                }
                else T_LantevioAgent.UiDispatcher.BeginInvoke(onTimeoutAction);
            }
            finally
            {
                this.Dongle.TcpConnection.rwLockLantevioState.ExitWriteLock();
            }
        }

        /// <summary>
        /// Queues raw RDM bytes for this port; the timeout callback receives RawRdmBytes_ as
        /// rawBytes_, both when the connection is down and when the timeout action is run from
        /// RdmTimeoutActions.
        /// </summary>
        public void QueueRdmRawBytesCommand(byte[] RawRdmBytes_, DelegateType_LantevioCommandNormalCallback onNormalResponseReceived_, DelegateType_LantevioDonglePortTimeoutCallback onTimeout_, Boolean highPriority_ = false)
        {
            try
            {
                this.Dongle.TcpConnection.rwLockLantevioState.EnterWriteLock();
                Action onTimeoutAction = () => onTimeout_(this, LantevioTimeoutTypes.Ethernet_Timeout, RawRdmBytes_);
                if (this.Dongle.TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
                {
                    RdmTimeoutActions.Add(onTimeoutAction);
                    // High-priority commands go to RdmHPSendActionQueue, which NotifyNewRdm drains
                    // before the normal queue.
                    if (highPriority_)
                    RdmHPSendActionQueue.Enqueue
                    (
                        () =>
                        {
                            dongle.TcpConnection.SendLantevioCommandFunction_l(this.PortNumber, LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_BYTES, onNormalResponseReceived_, onTimeout_, null, RawRdmBytes_);
                            try
                            {
                                this.Dongle.TcpConnection.rwLockLantevioState.EnterWriteLock();
                                RdmTimeoutActions.Remove(onTimeoutAction);
                            }
                            finally
                            {
                                this.Dongle.TcpConnection.rwLockLantevioState.ExitWriteLock();
                            }
                        }
                    );
                    else
                    RdmSendActionQueue.Enqueue
                    (
                        () =>
                        {
                            dongle.TcpConnection.SendLantevioCommandFunction_l(this.PortNumber, LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_RDM_BYTES, onNormalResponseReceived_, onTimeout_, null, RawRdmBytes_);
                            try
                            {
                                this.Dongle.TcpConnection.rwLockLantevioState.EnterWriteLock();
                                RdmTimeoutActions.Remove(onTimeoutAction);
                            }
                            finally
                            {
                                this.Dongle.TcpConnection.rwLockLantevioState.ExitWriteLock();
                            }
                        }
                    );
                    NotifyNewRdm();
                }
                else T_LantevioAgent.UiDispatcher.BeginInvoke(onTimeoutAction);
            }
            finally
            {
                this.Dongle.TcpConnection.rwLockLantevioState.ExitWriteLock();
            }
        }

        /// <summary>
        /// Queues one complete set of DMX values to be sent from this port.  The array must have 512 values.
        /// </summary>
        /// <param name="NewDMXValues"></param>
        /// <returns></returns>
        public bool QueueDmxNewValuesCommand(byte[] NewDMXValues)
        {
            // The length check runs before any lock is taken; a null array throws
            // NullReferenceException here.
            if (NewDMXValues.Length != 512)
                throw new ArgumentException("New DMX Values must have length 512");

            // We lock the entire section while it is copying into the queue before returning.
            try
            {
                this.Dongle.TcpConnection.rwLockLantevioState.EnterWriteLock();
                // Without a completed handshake the frame is dropped and false is returned;
                // nothing is queued.
                if (Dongle.TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
                {
                    // The frame is copied so the caller can reuse or change its array after this
                    // returns without affecting the queued send.
                    var outputCopy = new byte[512];
                    NewDMXValues.CopyTo(outputCopy, 0);

                    this.DmxSendActionQueue.Enqueue
                    (
                        () =>
                        {
                            // Firmware at or above 20120515 uses the port's DMX stream; older
                            // firmware gets the frame as a TCP DMX values command with no
                            // callbacks.
                            if (dongle.FirmwareVersion >= 20120515)
                                m_lantevioDmxStream.SendDmx(outputCopy);
                            else
                                this.Dongle.TcpConnection.SendLantevioCommandFunction_l(
                                    this.PortNumber,
                                    LantevioOverTcpCommands.LANTEVIO_TCP_COMMAND_DMX_VALUES,
                                    null,
                                    null,
                                    null,
                                    outputCopy
                                );
                        }
                    );

                    // Signals the agent that DMX data is waiting; the frame goes out when
                    // SendOneQueuedDmxPacket_l dequeues and runs it.
                    T_LantevioAgent.NotifyNewDmxData();
                    return true;
                }
                else return false;

            }
            finally
            {
                this.Dongle.TcpConnection.rwLockLantevioState.ExitWriteLock();
            }
        }

        /// <summary>
        /// Normal-priority RDM send actions, filled by the Queue... RDM methods and drained by
        /// NotifyNewRdm or SendOneQueuedRdmPacket_l.
        /// </summary>
        internal System.Collections.Concurrent.ConcurrentQueue<System.Action> RdmSendActionQueue = new System.Collections.Concurrent.ConcurrentQueue<System.Action>();
        /// <summary>
        /// High-priority RDM send actions; NotifyNewRdm tries this queue before RdmSendActionQueue.
        /// </summary>
        private System.Collections.Concurrent.ConcurrentQueue<System.Action> RdmHPSendActionQueue = new System.Collections.Concurrent.ConcurrentQueue<System.Action>();

        /// <summary>
        /// Runs at most one normal RDM action. When the handshake is not complete nothing is
        /// dequeued, so queued commands keep waiting; the action runs after the write lock is
        /// released because it takes that lock itself.
        /// </summary>
        internal void SendOneQueuedRdmPacket_l()
        {
            if (this.Dongle.TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
            {
                Action action;
                try
                {
                    this.Dongle.TcpConnection.rwLockLantevioState.EnterWriteLock();
                    RdmSendActionQueue.TryDequeue(out action);
                }
                finally
                {
                    this.Dongle.TcpConnection.rwLockLantevioState.ExitWriteLock();
                }
                if (action != null) action();
            }
        }

        /// <summary>
        /// Same as SendOneQueuedRdmPacket_l, but takes from the high-priority queue.
        /// </summary>
        internal void SendOneQueuedHighPriorityRdmPacket_l()
        {
            if (this.Dongle.TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED)
            {
                Action action;
                try
                {
                    this.Dongle.TcpConnection.rwLockLantevioState.EnterWriteLock();
                    RdmHPSendActionQueue.TryDequeue(out action);
                }
                finally
                {
                    this.Dongle.TcpConnection.rwLockLantevioState.ExitWriteLock();
                }
                if (action != null) action();
            }
        }

        /// <summary>
        /// Dequeues under the write lock whatever the connection state, then runs the action only
        /// if the handshake is complete, so a frame taken while disconnected is discarded rather
        /// than kept.
        /// </summary>
        internal void SendOneQueuedDmxPacket_l()
        {
            Action action;
            bool result;
            try
            {
                this.Dongle.TcpConnection.rwLockLantevioState.EnterWriteLock();
                result = DmxSendActionQueue.TryDequeue(out action);
            }
            finally
            {
                this.Dongle.TcpConnection.rwLockLantevioState.ExitWriteLock();
            }
            if (this.Dongle.TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED && result) action();
        }

        /// <summary>
        /// Empties the DMX and normal RDM queues, discarding their actions without running them.
        /// </summary>
        internal void ClearSendActionQueues_l()
        {
            Action action;
            while (DmxSendActionQueue.TryDequeue(out action));
            while (RdmSendActionQueue.TryDequeue(out action));
        }

        /// <summary>
        /// The single RDM action waiting for RdmSendSignal; it is filled under lockRdmSendLine, so
        /// only one task at a time holds a command in line.
        /// </summary>
        internal Action nextRdmSendInLine;
        internal object lockRdmSendLine = new object();
        /// <summary>
        /// Starts signalled, so the first RDM send goes ahead at once; after that each send waits
        /// for NotifyRdmFinished to set it again, keeping one RDM command in flight per port.
        /// </summary>
        internal AutoResetEvent RdmSendSignal = new AutoResetEvent(true);

        /// <summary>
        /// Releases the next waiting RDM send and starts another task so a further queued command
        /// is moved into the line.
        /// </summary>
        internal void NotifyRdmFinished()
        {
            RdmSendSignal.Set();
            NotifyNewRdm();
        }

        internal void NotifyNewRdm()
        {
            // Each call starts its own task, so callers do not block while a send waits for the
            // previous RDM command to finish.
            Task newTask = new Task
            (
                () =>
                {
                    bool found = false;
                    lock (lockRdmSendLine)
                    {
                        // A task only fills an empty slot; when a command is already waiting, this
                        // task ends and that command is sent by the task that placed it.
                        if (nextRdmSendInLine == null)
                        {
                            // High-priority commands are taken first; a null action counts as not
                            // found.
                            if (RdmHPSendActionQueue.TryDequeue(out nextRdmSendInLine) && nextRdmSendInLine != null) found = true;
                            if (!found && RdmSendActionQueue.TryDequeue(out nextRdmSendInLine) && nextRdmSendInLine != null) found = true;
                        }
                    }
                    if (found)
                    {
                        // Blocks this task until the previous RDM command is reported finished, or
                        // passes at once for the first command.
                        RdmSendSignal.WaitOne();
                        Action action = nextRdmSendInLine;
                        // Clearing the slot lets the next NotifyNewRdm task place another command
                        // while this one is being sent.
                        nextRdmSendInLine = null;
                        try
                        {
                            this.Dongle.TcpConnection.rwLockLantevioState.EnterUpgradeableReadLock();
                            // If the connection dropped while waiting, the command is skipped and
                            // NotifyRdmFinished sets the signal again so the line does not stall.
                            if (this.Dongle.TcpConnection.ConnectionState == LantevioConnectionStates.TCP_CONNECTION_ESTABLISHED_HELLO_RESPONSE_RECEIVED) action();
                            else NotifyRdmFinished();
                        }
                        finally
                        {
                            this.Dongle.TcpConnection.rwLockLantevioState.ExitUpgradeableReadLock();
                        }
                    }
                }
            );
            newTask.Start();
        }

        #endregion testb118268

        /// <summary>
        /// Callback for the response to the port setting currently being sent.
        /// </summary>
        private DelegateType_LantevioSetDonglePortSettingsCallback DonglePortSetting_onResponse;

        /// <summary>
        /// Callback for a timeout of the port setting currently being sent.
        /// </summary>
        private DelegateType_LantevioDonglePortTimeoutCallback DonglePortSetting_onTimeout;

        /// <summary>
        /// Releases the dongle's setting queue and reports the timeout of the port setting currently being sent.
        /// </summary>
        /// <param name="timeoutType_"></param>
        private void DonglePortSetting_TimeoutHandler(LantevioTimeoutTypes timeoutType_)
        {
            // Copies the callback before NotifySettingFinished, as the response handlers do. The
            // caller always receives Ethernet_Timeout, whatever timeoutType_ was passed in.
            var onTimeout = this.DonglePortSetting_onTimeout;
            this.Dongle.NotifySettingFinished();

            onTimeout(this, LantevioTimeoutTypes.Ethernet_Timeout);
        }

    }
}
