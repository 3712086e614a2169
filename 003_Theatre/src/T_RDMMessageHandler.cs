/*
 * Serializes RDM requests to one device. Callers queue encoded requests on a high- or low-priority
 * FIFO. A worker thread sends the high-priority head when there is one, else the low-priority
 * head, and then blocks on a ManualResetEvent. Replies and timeouts come back through
 * RDMRxHandlerFunction and RDMRxTimeoutHandlerFunction. These finish the request (dequeue it and
 * set the event), send another frame for it, or leave it in flight while the ACK_TIMER or
 * NR_BUFFER_FULL timer runs and that timer's handler sends the next frame. All of these paths
 * share m_currentMessage and run on port, timer and worker threads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Timers;
using log4net;

using LANTEVIO;
using Timer = System.Timers.Timer;

namespace Theatre
{
    /// <summary>
    /// One queued request: the raw bytes sent to the port, and sub-device, command class and PID
    /// parsed from those bytes so replies can be matched. It also holds the caller's two callbacks
    /// and the number of resends, checked against MAX_RETRY_ATTEMPTS.
    /// </summary>
    internal class T_RDMMessageHandlerData
    {
        public Byte[] RdmData;
        public UInt16 SubDeviceAddress;
        public CC_Defines CommandClass;
        public UInt16 ParameterId;
        public T_RDMMessageHandler.DelegateType_RDMCommandNormalCallback RdmCommandNormalCallback;
        public T_RDMMessageHandler.DelegateType_RDMCommandTimeoutCallback RdmCommandTimeoutCallback;
        public int RetryAttemptsCount;
    }

    public class T_RDMMessageHandler
    {
        #region DelegateType
        public delegate void DelegateType_RDMCommandNormalCallback(T_RDMCodecData DataReceived);
        public delegate void DelegateType_RDMCommandTimeoutCallback(LantevioTimeoutTypes timeout, object information);
        public delegate void DelegateType_GenericEvent();
        #endregion

        #region Fields
        /// <summary>
        /// The counter is checked before it is incremented, so up to 10 resends can follow the
        /// first send of a request.
        /// </summary>
        private const Int32 MAX_RETRY_ATTEMPTS = 10;
        /// <summary>
        /// Raw message-count byte of the most recent reply, read before decoding;
        /// Last30MessageCountsAreSame records it.
        /// </summary>
        private Int32 m_messageCount;
        private volatile Queue<T_RDMMessageHandlerData> m_highPriorityMessageQueue;
        private volatile Queue<T_RDMMessageHandlerData> m_lowPriorityMessageQueue;
        /// <summary>
        /// The request at the head of the active queue that was last sent. Every reply, timeout and
        /// timer handler acts on it, and queued-message polling rewrites its bytes, PID and command
        /// class in place.
        /// </summary>
        private T_RDMMessageHandlerData m_currentMessage;
        private Thread m_workerThread;
        /// <summary>
        /// Set to let the worker send the next request, either when a request finishes or when the
        /// queues go from empty to one item.
        /// </summary>
        private ManualResetEvent m_manualResetEvent;
        private object m_lock;
        /// <summary>
        /// True while either queue holds a request, including the one in flight, because a request
        /// stays queued until it finishes. Any exception while reading the counts yields false.
        /// </summary>
        internal bool ItemsOnQueue { get { try { if ((m_highPriorityMessageQueue.Count == 0) && (m_lowPriorityMessageQueue.Count == 0)) return false; else return true; } catch { return false; } } }
        internal T_RDMMasterMessageHandler m_masterMessageHandler;
        /// <summary>
        /// Which queue the in-flight request came from. DequeueActiveQueue removes from that queue,
        /// and resends use it as the port priority.
        /// </summary>
        bool highPriorityIsActiveQueue;
        #endregion

        #region Properties
        /// <summary>
        /// Replies whose source UID differs from this are rejected.
        /// </summary>
        public ulong DeviceUID;
        /// <summary>
        /// Sub-device used in the QUEUED_MESSAGE polls built by
        /// ChangeTopOfDispatchQueueToQueuedMessage and AckTimerSender.
        /// </summary>
        public ushort SubDeviceAddress;
        private DelegateType_GenericEvent RDMPacketActivityCallback;
        #endregion

        #region Private Properties
        /// <summary>
        /// Receives replies that arrive during a QUEUED_MESSAGE poll or ACK_TIMER follow-up but
        /// carry a PID other than the one awaited. It also gets ACK_OVERFLOW chunks that arrive
        /// during polling.
        /// </summary>
        private DelegateType_RDMCommandNormalCallback m_deviceLevelCallback;
        #endregion

        #region ACK_TIMER Support
        private Timer m_ackTimerTimeoutTimer;
        /// <summary>
        /// True when the ACK_TIMER came in a GET reply. It selects whether the follow-up polls
        /// QUEUED_MESSAGE or sends a GET for the same PID.
        /// </summary>
        private bool m_ackTimerGetNotSet;
        #endregion //ACK_TIMER Support

        #region NR_BUFFER_FULL Support
        /// <summary>
        /// PID whose message counts m_previousMessageCounts holds; a different in-flight PID
        /// restarts the list.
        /// </summary>
        private int m_lastPID;
        private List<int> m_previousMessageCounts = new List<int>();
        private bool m_isAckTimer; // Indicates whether the NACK buffer full is the result of an ACK timer response
        private bool m_failOnNextNackBufferFull; // indicates that the next NACK buffer full timeout will signal an error

        /// <summary>
        /// Backoff timer for NR_BUFFER_FULL. It starts at 2000 ms and doubles on each resend, and
        /// the worker puts it back to 2000 after every request.
        /// </summary>
        private Timer m_nackBufferFullTimer;

        public int NR_BUFFER_FULL_TIMEOUT = 15000; // in ms. sets the max backoff timeout
        #endregion //NR_BUFFER_FULL Support

        #region Constructors
        /// <summary>
        /// The worker thread starts here and blocks until the first request is queued; neither
        /// timer is started.
        /// </summary>
        public T_RDMMessageHandler(T_RDMMasterMessageHandler masterMessageHandler_, ulong deviceUID_, ushort subDeviceAddr_, DelegateType_RDMCommandNormalCallback deviceLevelCallback_, DelegateType_GenericEvent RDMPacketActivityCallback_)
        {
            DeviceUID = deviceUID_;
            SubDeviceAddress = subDeviceAddr_;
            RDMPacketActivityCallback = RDMPacketActivityCallback_;
            m_deviceLevelCallback = deviceLevelCallback_;
            m_lowPriorityMessageQueue = new Queue<T_RDMMessageHandlerData>();
            m_highPriorityMessageQueue = new Queue<T_RDMMessageHandlerData>();
            m_currentMessage = new T_RDMMessageHandlerData() ;
            m_manualResetEvent = new ManualResetEvent(false);
            m_workerThread = new Thread(DispatchMessage);
            m_workerThread.Start();
            m_lock = new object();
            m_masterMessageHandler = masterMessageHandler_;

            m_ackTimerTimeoutTimer = new Timer();
            m_ackTimerTimeoutTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.AckTimerHandler);

            // System.Timers.Timer raises Elapsed on a thread-pool thread, so both timer handlers
            // can run alongside the worker and the port callbacks.
            m_nackBufferFullTimer = new Timer(2000);
            m_nackBufferFullTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.NackBufferFullHandler);
        }
        #endregion

        #region Functions
        /// <summary>
        /// rdmData must be an encoded request at least 13 bytes long. Sub-device (bytes 8-9,
        /// big-endian), command class (byte 10) and PID (bytes 11-12) are parsed now for matching
        /// replies later.
        /// </summary>
        public void QueueRDMMessage(Byte[] rdmData, DelegateType_RDMCommandNormalCallback normalCallback, DelegateType_RDMCommandTimeoutCallback timeoutCallback, bool highPriorityFlag)
        {
            var rdmMessageHandlerData = new T_RDMMessageHandlerData();
            rdmMessageHandlerData.RdmData = rdmData;
            rdmMessageHandlerData.SubDeviceAddress = (UInt16)((rdmData[8] << 8) + rdmData[9]);
            rdmMessageHandlerData.CommandClass = (CC_Defines)rdmData[10];
            rdmMessageHandlerData.ParameterId = (UInt16)((rdmData[11] << 8) + rdmData[12]);
            rdmMessageHandlerData.RdmCommandNormalCallback = normalCallback;
            rdmMessageHandlerData.RdmCommandTimeoutCallback = timeoutCallback;
            lock (m_lock)
            {
                if (highPriorityFlag == true)
                {
                    m_highPriorityMessageQueue.Enqueue(rdmMessageHandlerData);
                }
                else
                {
                    m_lowPriorityMessageQueue.Enqueue(rdmMessageHandlerData);
                }

                // Only the step from empty to one item wakes the worker. With more items, the
                // worker is busy with the head and takes the others after the current request
                // finishes.
                if (m_highPriorityMessageQueue.Count + m_lowPriorityMessageQueue.Count == 1)
                {
                    m_manualResetEvent.Set();
                }
            }
        }

        /// <summary>
        /// The head is only peeked, not removed; it stays queued until a handler calls
        /// DequeueActiveQueue. If both queues are empty, the loop just waits on the event.
        /// </summary>
        private void DispatchMessage()
        {
            while (true)
            {
                m_manualResetEvent.Reset();
                if (m_highPriorityMessageQueue.Count > 0)
                {
                    m_currentMessage = m_highPriorityMessageQueue.Peek();
                    highPriorityIsActiveQueue = true;
                    m_masterMessageHandler.QueueMessageToPort(m_currentMessage.RdmData, RDMRxHandlerFunction, RDMRxTimeoutHandlerFunction, true);
                }
                else if (m_lowPriorityMessageQueue.Count > 0)
                {
                    m_currentMessage = m_lowPriorityMessageQueue.Peek();
                    highPriorityIsActiveQueue = false;
                    m_masterMessageHandler.QueueMessageToPort(m_currentMessage.RdmData, RDMRxHandlerFunction, RDMRxTimeoutHandlerFunction, false);
                }
                m_manualResetEvent.WaitOne();
                // Runs after each request finishes, clearing the ACK_TIMER and buffer-full state
                // so the next request starts fresh.
                m_isAckTimer = false;
                m_failOnNextNackBufferFull = false;
                m_nackBufferFullTimer.Interval = 2000;
            }
        }

        /// <summary>
        /// Port callback for each reply to the in-flight request. Every path ends in one of three
        /// ways: finish the request, send another frame for it and return, or return while a timer
        /// runs. Failures reach the caller as a synthesized NACK through its normal callback, not
        /// its timeout callback.
        /// </summary>
        public void RDMRxHandlerFunction(T_LantevioDonglePort donglePort, byte[] dataReceivedBack)
        {
            //Call the RDM Packet Activity callback
            if (RDMPacketActivityCallback != null)
            {
                RDMPacketActivityCallback();
            }

            var codec = new T_RDMCodec();
            T_RDMCodecData codecData;

            // Taken from the raw bytes, so it is recorded even if decoding fails.
            m_messageCount = dataReceivedBack[7];

            try
            { codecData = codec.Decode(dataReceivedBack); }
            catch
            {
                T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, "RDM Responder Implementation error, device has returned back an unreadable packet - continuing", this);
                AlertCallerUponInvalidResponse(m_currentMessage.RdmData);
                DequeueActiveQueue();
                m_manualResetEvent.Set();
                return;
            }
            if (codecData.SourceUID != DeviceUID)
            {
                T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, "Message came from a device with the wrong source UID - continuing", this);
                AlertCallerUponInvalidResponse(codecData);
                DequeueActiveQueue();
                m_manualResetEvent.Set();
                return;   // this is not the message we are waiting for
            }
            if (codecData.SubDevice != m_currentMessage.SubDeviceAddress)
            {
                T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, "Message came from the wrong subdevice - continuing", this);
                AlertCallerUponInvalidResponse(codecData);
                DequeueActiveQueue();
                m_manualResetEvent.Set();
                return;
            }
            // Every NACK raises an alert. Only buffer-full reasons are handled in this block;
            // other NACK reasons fall through and are delivered like ACKs below.
            if (codecData.PortID == (UInt16)ResponseTypeDefines.RESPONSE_TYPE_NACK_REASON)
            {
                String nackingPid = String.Format("0x{0:X}", m_currentMessage.ParameterId);
                // Special case for a manufacturer-specific test PID
                if (m_currentMessage.RdmData[0] == 0x48 && m_currentMessage.RdmData[1] == 0x45 && m_currentMessage.ParameterId == 0xFFE4)
                {
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, "Vendor NACK Test", this);
                }
                else
                {
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, "NACK on PID " + nackingPid + " - " + (ResponseNackReasonCodeDefines)codecData.NackReasonCode, this);
                }

                if (codecData.NackReasonCode == (UInt16)ResponseNackReasonCodeDefines.NR_BUFFER_FULL
                    || codecData.NackReasonCode == (UInt16)ResponseNackReasonCodeDefines.NR_PROXY_BUFFER_FULL)
                {
                    // The first buffer-full NACK starts the backoff, and NackBufferFullHandler
                    // resends after the interval. Once that handler has set
                    // m_failOnNextNackBufferFull, the next buffer-full NACK ends the request with
                    // a synthesized NR_BUFFER_FULL NACK.
                    if (!m_failOnNextNackBufferFull)
                    {
                        m_nackBufferFullTimer.Start();
                    }
                    else
                    {
                        m_failOnNextNackBufferFull = false;

                        string description = string.Format("Timeout: RDM Responder was not able to process the request for {0} PID {1} due to buffer overflow - continuing",
                            m_currentMessage.CommandClass,
                            nackingPid);

                        T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, description, this);
                        AlertCallerUponNackBufferFullTimeout(codecData);
                        DequeueActiveQueue();
                        m_manualResetEvent.Set();
                    }
                    // Returns without setting the event, so the request stays in flight while the
                    // backoff timer runs.
                    return;
                }
            }
            if (codecData.CommandClass == CC_Defines.GET_COMMAND_RESPONSE)  // GET response
            {
                if (codecData.PortID == (UInt16)ResponseTypeDefines.RESPONSE_TYPE_ACK_TIMER)
                {
                    // The estimate counts units of 100 ms; for example, 25 gives a 2500 ms wait.
                    // The return leaves the worker blocked until the follow-up is answered.
                    m_ackTimerTimeoutTimer.Interval = codecData.AckTimerEstimatedResponseTime * 100;
                    m_ackTimerGetNotSet = true;
                    m_ackTimerTimeoutTimer.Start();
                    return;
                }
                if ((codecData.PortID == (UInt16)ResponseTypeDefines.RESPONSE_TYPE_ACK)  // this is an ACK packet
                    || (codecData.PortID == (UInt16)ResponseTypeDefines.RESPONSE_TYPE_NACK_REASON))
                {
                    // The first ACK or NACK after a poll stops the ACK_TIMER timer.
                    if (m_isAckTimer)
                    {
                        m_ackTimerTimeoutTimer.Stop();
                    }
                    // A direct answer to the GET goes to the caller. A nonzero message count means
                    // the device holds more, so the in-flight request becomes a QUEUED_MESSAGE
                    // poll and that poll is sent before the request finishes.
                    if (m_currentMessage.CommandClass == CC_Defines.GET_COMMAND
                        && m_currentMessage.ParameterId == codecData.ParameterID)
                    {
                        m_currentMessage.RdmCommandNormalCallback(codecData);
                        if (codecData.MessageCount > 0)
                        {
                            ChangeTopOfDispatchQueueToQueuedMessage(codec);
                            GetQueuedMessage(codec);
                        }
                        else
                        {
                            lock (m_lock) { DequeueActiveQueue(); }
                            m_manualResetEvent.Set();
                        }
                    }
                    else
                    {
                        // Replies to a QUEUED_MESSAGE poll or to an ACK_TIMER follow-up can carry
                        // any PID. A match with the awaited PID goes to the caller, and any other
                        // PID goes to the device-level callback. Polling continues while the
                        // message count stays above zero.
                        if (m_currentMessage.CommandClass == CC_Defines.GET_COMMAND    // if this packet was a GET response
                            && (m_currentMessage.ParameterId == (UInt16)ParameterIdDefines.QUEUED_MESSAGE || m_isAckTimer))
                        {
                            if (codecData.ParameterID == m_currentMessage.ParameterId)
                            {
                                m_currentMessage.RdmCommandNormalCallback(codecData);
                                if (codecData.MessageCount > 0)
                                {
                                    // After a matching reply, the in-flight request becomes a
                                    // poll, so later replies aren't taken as the original answer.
                                    ChangeTopOfDispatchQueueToQueuedMessage(codec);
                                }
                            }
                            else
                            {
                                m_deviceLevelCallback(codecData);
                            }
                            if (codecData.MessageCount > 0)
                            {
                                GetQueuedMessage(codec);
                            }
                            else
                            {
                                lock (m_lock)
                                {
                                    DequeueActiveQueue();
                                }
                                m_manualResetEvent.Set();
                            }
                        }
                        else  // not the response we wanted.... retry the request
                        {
                            // Any other GET reply leads to a resend of the same bytes. After
                            // MAX_RETRY_ATTEMPTS resends, the request ends with a format-error
                            // NACK.
                            if (m_currentMessage.RetryAttemptsCount < MAX_RETRY_ATTEMPTS)
                            {
                                m_currentMessage.RetryAttemptsCount++;
                                m_masterMessageHandler.QueueMessageToPort(m_currentMessage.RdmData, RDMRxHandlerFunction, RDMRxTimeoutHandlerFunction, highPriorityIsActiveQueue);
                            }
                            else
                            {
                                AlertCallerUponInvalidResponse(codecData);
                                lock (m_lock) { DequeueActiveQueue(); }
                                m_manualResetEvent.Set();
                            }
                        }
                    }
                }
                else if (codecData.PortID == (UInt16)ResponseTypeDefines.RESPONSE_TYPE_ACK_OVERFLOW) // ack overflow
                {
                    // ACK_OVERFLOW carries one chunk of the data. While polling, the chunk goes to
                    // the device-level callback and a GET for the reported PID is sent. For a
                    // matching GET, the chunk goes to the caller and the same request is resent
                    // for the next chunk.
                    if (m_currentMessage.ParameterId == (UInt16)ParameterIdDefines.QUEUED_MESSAGE)
                    {
                        m_deviceLevelCallback(codecData);
                        T_RDMCodecData request = T_RDMMessageBuilder.CreateGetRequest(codecData.ParameterID, DeviceUID, codecData.SubDevice);
                        m_masterMessageHandler.QueueMessageToPort(codec.Encode(request), RDMRxHandlerFunction, RDMRxTimeoutHandlerFunction, highPriorityIsActiveQueue);
                    }
                    else if (m_currentMessage.CommandClass == CC_Defines.GET_COMMAND && m_currentMessage.ParameterId == codecData.ParameterID)
                    {
                        m_currentMessage.RdmCommandNormalCallback(codecData);
                        m_masterMessageHandler.QueueMessageToPort(m_currentMessage.RdmData, RDMRxHandlerFunction, RDMRxTimeoutHandlerFunction, highPriorityIsActiveQueue);
                    }
                    else
                    {
                        AlertCallerUponInvalidResponse(codecData);
                        DequeueActiveQueue();
                        m_manualResetEvent.Set();
                    }
                }
                else  // message didn't make sense..... 
                {
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, "Device responded with message that looks to be incorrect - continuing", this);
                    AlertCallerUponInvalidResponse(codecData);
                    DequeueActiveQueue();
                    m_manualResetEvent.Set();
                }
            }
            else if (codecData.CommandClass == CC_Defines.SET_COMMAND_RESPONSE)
            {
                // For a SET answered with ACK_TIMER, AckTimerSender will send a GET for the same
                // PID.
                if (codecData.PortID == (UInt16)ResponseTypeDefines.RESPONSE_TYPE_ACK_TIMER)
                {
                    m_ackTimerTimeoutTimer.Interval = codecData.AckTimerEstimatedResponseTime * 100;
                    m_ackTimerGetNotSet = false;
                    m_ackTimerTimeoutTimer.Start();
                    return;
                }
                if ((codecData.PortID == (UInt16)ResponseTypeDefines.RESPONSE_TYPE_ACK)  // this is an ACK packet
                    || (codecData.PortID == (UInt16)ResponseTypeDefines.RESPONSE_TYPE_NACK_REASON))
                {
                    // Stops the follow-up timer and leaves ACK_TIMER mode before the reply is
                    // matched.
                    if (m_isAckTimer)
                    {
                        m_isAckTimer = false;
                        m_ackTimerTimeoutTimer.Stop();
                    }
                    if (m_currentMessage.CommandClass == CC_Defines.SET_COMMAND
                        && m_currentMessage.ParameterId == codecData.ParameterID)
                    {
                        m_currentMessage.RdmCommandNormalCallback(codecData);
                        lock (m_lock) { DequeueActiveQueue(); }
                        m_manualResetEvent.Set();
                    }
                    else
                    {
                        // Resends first, then counts the resend. Because the check comes first, up
                        // to MAX_RETRY_ATTEMPTS resends can happen.
                        if (m_currentMessage.RetryAttemptsCount < MAX_RETRY_ATTEMPTS)
                        {
                            m_masterMessageHandler.QueueMessageToPort(m_currentMessage.RdmData, RDMRxHandlerFunction, RDMRxTimeoutHandlerFunction, highPriorityIsActiveQueue);
                            m_currentMessage.RetryAttemptsCount++;
                        }
                        else
                        {
                            AlertCallerUponInvalidResponse(codecData);
                            DequeueActiveQueue();
                            m_manualResetEvent.Set();
                        }
                    }
                }
                else if (codecData.PortID == (UInt16)ResponseTypeDefines.RESPONSE_TYPE_ACK_OVERFLOW) // ack overflow
                {
                    // Overflow is not followed up for SET; the request ends with a format-error
                    // NACK.
                    AlertCallerUponInvalidResponse(codecData);
                    DequeueActiveQueue();
                    m_manualResetEvent.Set();
                }
                else  // message didn't make sense..... 
                {
                    T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, "Device responded with message that looks to be incorrect - continuing", this);
                    AlertCallerUponInvalidResponse(codecData);
                    DequeueActiveQueue();
                    m_manualResetEvent.Set();
                }
            }
            else  // message didn't make sense..... 
            {
                T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, "Device responded with message that looks to be incorrect - continuing", this);
                AlertCallerUponInvalidResponse(codecData);
                DequeueActiveQueue();
                m_manualResetEvent.Set();
            }

        }

        /// <summary>
        /// Removes the finished request from the queue it was sent from and leaves an empty queue
        /// alone. Callers set the event afterwards so the worker moves on. lock is re-entrant for
        /// the same thread, so callers already holding m_lock don't block here.
        /// </summary>
        private void DequeueActiveQueue()
        {
            lock (m_lock)
            {
                if (highPriorityIsActiveQueue == true)
                {
                    if (m_highPriorityMessageQueue.Count > 0) m_highPriorityMessageQueue.Dequeue();
                }
                else
                {
                    if (m_lowPriorityMessageQueue.Count > 0) m_lowPriorityMessageQueue.Dequeue();
                }
            }
        }

        /// <summary>
        /// Sends a QUEUED_MESSAGE GET to sub-device 0 at the active priority and leaves the
        /// in-flight request unchanged, so resends still use its current bytes.
        /// </summary>
        private void GetQueuedMessage(T_RDMCodec codec)
        {
            var message = new T_RDMCodecData();
            message.ParameterID = (UInt16)ParameterIdDefines.QUEUED_MESSAGE;
            message.CommandClass = CC_Defines.GET_COMMAND;
            message.SubDevice = 00;
            message.DestinationUID = DeviceUID;
            message.QUEUED_MESSAGE = 2;
            m_masterMessageHandler.QueueMessageToPort(codec.Encode(message), RDMRxHandlerFunction, RDMRxTimeoutHandlerFunction, highPriorityIsActiveQueue);
        }
        /// <summary>
        /// Turns the in-flight request into a QUEUED_MESSAGE GET, so reply matching and resends
        /// treat it as a poll, and leaves ACK_TIMER mode. Its parsed sub-device is not changed, so
        /// replies are still checked against the original request's sub-device.
        /// </summary>
        private void ChangeTopOfDispatchQueueToQueuedMessage(T_RDMCodec codec)
        {
            if (m_isAckTimer)
            {
                m_isAckTimer = false;
            }

            var QueuedMessage = new T_RDMCodecData();
            QueuedMessage.ParameterID = (UInt16)ParameterIdDefines.QUEUED_MESSAGE;
            QueuedMessage.CommandClass = CC_Defines.GET_COMMAND;
            QueuedMessage.SubDevice = SubDeviceAddress;
            QueuedMessage.DestinationUID = DeviceUID;
            QueuedMessage.QUEUED_MESSAGE = 2;
            m_currentMessage.RdmData = codec.Encode(QueuedMessage);
            m_currentMessage.ParameterId = (UInt16)ParameterIdDefines.QUEUED_MESSAGE;
            m_currentMessage.CommandClass = CC_Defines.GET_COMMAND;
        }
        /// <summary>
        /// Failures go through the normal callback as NACK data, so callers handle them the same
        /// way as NACKs from the device.
        /// </summary>
        private void AlertCallerUponNackBufferFullTimeout(T_RDMCodecData receivedMessage_)
        {
            var nackBufferFullAlert = T_RDMMessageBuilder.CreateInternalNackBufferFullAlert(receivedMessage_);
            m_currentMessage.RdmCommandNormalCallback(nackBufferFullAlert);
        }

        private void AlertCallerUponInvalidResponse(T_RDMCodecData receivedMessage_)
        {
            var nackAlert = T_RDMMessageBuilder.CreateInternalNackAlert(receivedMessage_);
            m_currentMessage.RdmCommandNormalCallback(nackAlert);
        }

        /// <summary>
        /// Used when no decoded reply exists; the NACK is built from the request bytes.
        /// </summary>
        private void AlertCallerUponInvalidResponse(byte[] originalMessage_)
        {
            var nackAlert = T_RDMMessageBuilder.CreateInternalNackAlert(originalMessage_);

            m_currentMessage.RdmCommandNormalCallback(nackAlert);
        }

        /// <summary>
        /// Port timeout for the in-flight request. The type and information go to the caller's
        /// timeout callback first. Then the request is dropped, ACK_TIMER mode is left and the
        /// worker is woken.
        /// </summary>
        public void RDMRxTimeoutHandlerFunction(T_LantevioDonglePort lantevioDonglePort_, LantevioTimeoutTypes lantevioTimeoutTypes_, object information_)
        {
            m_currentMessage.RdmCommandTimeoutCallback(lantevioTimeoutTypes_, information_);
            lock (m_lock)
            {
                DequeueActiveQueue();
                if (m_isAckTimer)
                {
                    m_isAckTimer = false;
                    m_ackTimerTimeoutTimer.Stop();
                }
            }
            m_manualResetEvent.Set();
        }

        /// <summary>
        /// Returns false until 30 counts have been seen for the current PID. From then on, the
        /// oldest count is dropped, leaving the last 29 including the current one. The result is
        /// true only if all 29 are equal; for example, if the last 29 replies for one PID all
        /// reported 3, it returns true.
        /// </summary>
        private bool Last30MessageCountsAreSame()
        {
            if (m_lastPID != m_currentMessage.ParameterId)
            {
                m_lastPID = m_currentMessage.ParameterId;
                m_previousMessageCounts = new List<int>();
            }
            m_previousMessageCounts.Add(m_messageCount);

            if (m_previousMessageCounts.Count >= 30)
            {
                m_previousMessageCounts.RemoveAt(0);
            }
            else
            {
                return false;
            }
            foreach (int count in m_previousMessageCounts)
            {
                if (m_messageCount != count)
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Stops itself, so it fires once per ACK_TIMER wait. It sends the follow-up unless the
        /// message count looks stuck; in that case the request ends with a format-error NACK built
        /// from the request bytes.
        /// </summary>
        void AckTimerHandler(object sender, System.Timers.ElapsedEventArgs e)
        {
            m_ackTimerTimeoutTimer.Stop();
            if (!Last30MessageCountsAreSame())
            {
                AckTimerSender();
            }
            else
            {
                T_RDMAlert.RaiseAlert(AlertSource.MessageHandler, "RDM Responder Implementation error: the responder may be stuck in an ACK_TIMER loop. \nThe message counts returned appears to be unchanging.", this);
                AlertCallerUponInvalidResponse(m_currentMessage.RdmData);
                lock (m_lock) { DequeueActiveQueue(); }
                m_manualResetEvent.Set();
            }
        }
        /// <summary>
        /// Sets m_isAckTimer so the reply is accepted by the polling branch. After a GET, it polls
        /// QUEUED_MESSAGE and leaves the in-flight request as it is, so a reply with the awaited
        /// PID goes to the caller. After a SET, it turns the in-flight request into a GET, so the
        /// reply is matched by the GET path.
        /// </summary>
        void AckTimerSender()
        {
            m_isAckTimer = true;
            var codec = new T_RDMCodec();
            var message = new T_RDMCodecData();
            if (m_ackTimerGetNotSet)
            {
                System.Console.WriteLine("Theatre::T_RDMMessageHandler: AckTimerSender - sending GET:QUEUED_MESSAGE and expecting " + (ParameterIdDefines)m_currentMessage.ParameterId);
                message.ParameterID = (UInt16)ParameterIdDefines.QUEUED_MESSAGE;
                message.CommandClass = CC_Defines.GET_COMMAND;
                message.SubDevice = SubDeviceAddress;
                message.QUEUED_MESSAGE = 2;
            }
            else
            {
                m_currentMessage.CommandClass = CC_Defines.GET_COMMAND;

                message.ParameterID = m_currentMessage.ParameterId;
                message.CommandClass = CC_Defines.GET_COMMAND;
                message.SubDevice = m_currentMessage.SubDeviceAddress;
            }
            message.DestinationUID = DeviceUID;
            m_masterMessageHandler.QueueMessageToPort(codec.Encode(message), RDMRxHandlerFunction, RDMRxTimeoutHandlerFunction, highPriorityIsActiveQueue);
        }

        /// <summary>
        /// Doubles the wait and resends. With a start of 2000 ms and a 15000 ms timeout, the cap is
        /// 8000 ms, so the waits are 2000, 4000 and 8000 ms. After the third wait, the next
        /// interval of 16000 exceeds the cap, so the fail flag is set and the interval is reset. A
        /// fourth buffer-full NACK then ends the request after 14 s of waiting in total.
        /// </summary>
        void NackBufferFullHandler(object sender_, System.Timers.ElapsedEventArgs e_)
        {
            m_nackBufferFullTimer.Stop();

            // Determine if this is the last retry that the timeout can afford
            int scaleFactor = 2;
            int maxBufferFullTimeout = CalcMaxNackBufferFullInterval(2000, scaleFactor);
            m_nackBufferFullTimer.Interval = m_nackBufferFullTimer.Interval * scaleFactor;

            // Signal the receive handler that this might be the last iteration of NACK_BUFFER_FULL
            if (m_nackBufferFullTimer.Interval > maxBufferFullTimeout)
            {
                m_failOnNextNackBufferFull = true;

                // Reset to original timer value, in case we have more NACK buffer fulls later
                m_nackBufferFullTimer.Interval = 2000;
            }

            m_masterMessageHandler.QueueMessageToPort(m_currentMessage.RdmData, RDMRxHandlerFunction, RDMRxTimeoutHandlerFunction, highPriorityIsActiveQueue);
        }

        /// <summary>
        /// Works in whole seconds and gives the last term of the doubling series from startValue
        /// whose running sum fits in NR_BUFFER_FULL_TIMEOUT. With start 2, timeout 15 and b = 2,
        /// the term (1-2)*15/2 is -7 by integer division. Then log2(8) - 1 = 2, and 2*2^2 gives 8
        /// s, returned as 8000 ms.
        /// </summary>
        private int CalcMaxNackBufferFullInterval(int startValue, int scaleFactor)
        {
            int startValueSeconds = startValue / 1000;
            int timeoutSeconds = NR_BUFFER_FULL_TIMEOUT / 1000;

            int b = scaleFactor;
            int x = (int)System.Math.Floor(System.Math.Log(1 - ((1 - b) * timeoutSeconds) / startValueSeconds) / System.Math.Log(b) - 1);
            int bMaxIterations = (int)(startValueSeconds * System.Math.Pow(b, x));

            return bMaxIterations * 1000;
        }

        #endregion

        #region Overriden Functions
        /// <summary>
        /// Shows the UID as 12 upper-case hex digits with leading zeros; for example, 0x1A2B gives
        /// "UID: 000000001A2B".
        /// </summary>
        public override string ToString()
        {

            String newStr = String.Format("{0:X12}", DeviceUID);
            
            return String.Format("UID: {0}", newStr);

        }   
        #endregion
    }
}
