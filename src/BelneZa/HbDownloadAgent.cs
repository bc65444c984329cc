/*
 * Runs a step-by-step records download from a connected sensor over the Bluetooth interface given
 * to the constructor. DownloadDevice subscribes to BTResponse and sends the first command. Every
 * response then goes to BNTagResponseUpdated, which uses m_downloadStep to pick how to parse it
 * and which command to send next: tag ID, code version, send-init, repeated data portions, then
 * acknowledge or erase. Received bytes go into m_byteBuffer behind a 26-byte header built from the
 * tag ID, the local address and the current epoch. Every ending, including a watchdog timeout,
 * goes through SignalDownloadComplete, which unsubscribes, may disconnect and raises
 * DownloadFinished.
 */
using System;
using EldeLio.AppUtils;
using EldeLio.Events;
using EldeLio.GarveTo;
using EldeLio.Utils;

namespace BelneZa
{
    public class HbDownloadAgent
    {
        /// <summary>
        /// The events start with an empty delegate, so they can be raised without a null check even
        /// when nobody has subscribed.
        /// </summary>
        public event EventHandler<FeedbackEventArgs> Feedback = delegate { };
        public event EventHandler<DownloadFinishedEventArgs> DownloadFinished = delegate { };
        public event EventHandler<DownloadProgressArgs> DownloadProgress = delegate { };

        /// <summary>
        /// When true, SignalDownloadComplete calls Disconnect on the interface before it raises
        /// DownloadFinished.
        /// </summary>
        public bool DisconnectWhenDone { get; set; } = true;

        /// <summary>
        /// Values stored in m_downloadStep, which BNTagResponseUpdated compares against to route
        /// each response. NONE is only the initial value, and a response seen while it is set
        /// matches no branch.
        /// </summary>
        public const int REC_DOWNLOAD_STEP_NONE = -1;
        public const int REC_DOWNLOAD_STEP_1_TAG_ID = 1;
        public const int REC_DOWNLOAD_STEP_2_VERSION = 2;
        public const int REC_DOWNLOAD_STEP_3_INIT = 3;
        public const int REC_DOWNLOAD_STEP_4_DATA = 4;
        public const int REC_DOWNLOAD_STEP_5_ACK = 5;
        /// <summary>
        /// The erase step has its own value 6, which keeps it apart from the acknowledge step even
        /// though both names say step 5.
        /// </summary>
        public const int REC_DOWNLOAD_STEP_5_ERASE = 6;

        /// <summary>
        /// Days of history to request. RequestDataSendInit sends this to HBShip sensors as a number
        /// of hours.
        /// </summary>
        private int m_downloadDays = 14;
        private int m_downloadStep = REC_DOWNLOAD_STEP_NONE;
        private readonly IBTCentralInterface m_ble;
        private bool m_forcedDownload;
        private ulong m_tagId;
        /// <summary>
        /// Started by DownloadDevice, kept alive by every response and disarmed on completion. Its
        /// timeout fails the download.
        /// </summary>
        private readonly MWatchdog m_watchdog;

        /// <summary>
        /// XmitRecordSize is the length of the header that BuildXmitData writes at the front of
        /// m_byteBuffer. XmitPayloadSize is stored in header byte 9 and is also the offset of the
        /// local address.
        /// </summary>
        private const int XmitPayloadSize = 16;
        private const int XmitRecordSize = 26;
        /// <summary>
        /// Upper bound on the announced data size. In the init step, a size at or above it fails
        /// the download.
        /// </summary>
        private const int MaxDownloadSize = 65536;
        /// <summary>
        /// Data bytes announced by the sensor, not counting the header.
        /// </summary>
        private int m_sizeToDownload;
        /// <summary>
        /// Write offset into m_byteBuffer. It starts at XmitRecordSize and grows by one response
        /// length per portion, so it includes the header.
        /// </summary>
        private int m_downloadedSize;
        /// <summary>
        /// Header plus downloaded data. It is null until the data step begins and is passed out as
        /// DownloadFinishedEventArgs.Bytes.
        /// </summary>
        private byte[] m_byteBuffer;


        /// <summary>
        /// Time of the first data request, used only for the elapsed time reported at the end.
        /// </summary>
        private DateTime m_downloadStart;
        private int m_downloadLoopCounter;

        /// <summary>
        /// Only stores the interface and wires the watchdog. No Bluetooth traffic happens until
        /// DownloadDevice is called.
        /// </summary>
        public HbDownloadAgent(IBTCentralInterface ble)
        {      
            m_ble = ble;
            m_tagId = 0;

            m_watchdog = new MWatchdog();
            // A timeout at any step reports failure through the same exit as protocol errors, so
            // it also unsubscribes and disarms.
            m_watchdog.TimeoutDetected += (o, eventArgs) =>
            {
                ShowFeedback("Watchdog timeout!");
                SignalDownloadComplete(false);
            };
         
        }

        ~HbDownloadAgent()
        {
            if (m_ble != null) m_ble.BTResponse -= BTResponseHandler;
        }



        /// <summary>
        /// Resets the buffer so that bytes from an earlier run are not reported again. With no
        /// interface it reports failure at once and sends nothing.
        /// </summary>
        public void DownloadDevice(int days, bool forcedDownload)
            {
                // Zero or negative days fall back to 14; for an HBShip sensor RequestDataSendInit
                // also sets days outside 1..365 to 14.
                m_downloadDays = days > 0 ? days : 14;
                m_forcedDownload = forcedDownload;
                m_byteBuffer = null;
                if (m_ble != null)
                {
                    // The handler is subscribed before RequestTagId sends anything, so the first
                    // reply has a handler waiting for it.
                    m_ble.BTResponse += BTResponseHandler;
                    m_watchdog?.StartWatchdog(3000);
                    RequestTagId();
                }
                else
                {
                    SignalDownloadComplete(false);
                }
            }

        private void BTResponseHandler(object sender, BTResponseEventArgs e)
            {
                BNTagResponseUpdated(e.Bytes);
            }

            private void ShowFeedback(string text)
            {
                Feedback(this, new FeedbackEventArgs(FeedbackEventType.Dbg, text));
            }

            /// <summary>
            /// The single exit for every outcome. The handler is removed first so a late response
            /// cannot move the steps on after completion. Bytes is null whenever the data step was
            /// never reached, for example when the sensor has nothing to send.
            /// </summary>
            private void SignalDownloadComplete(bool success)
            {
                ShowFeedback("Signalling download complete. Success: " + success);
                if (m_ble != null) m_ble.BTResponse -= BTResponseHandler;
                m_watchdog?.Disarm();
                if (DisconnectWhenDone && m_ble != null)                
                {
                    m_ble.Disconnect();
                }

                var fea = new DownloadFinishedEventArgs
                    {TagId = m_tagId, Bytes = m_byteBuffer, Success = success};

                DownloadFinished(this, fea);
            }

            private void ShowProgress(float progress)
            {
                var pra = new DownloadProgressArgs();
                pra.Progress = progress;
                Console.WriteLine("Progress: {0}", progress);
                DownloadProgress(this, pra);
            }

            /// <summary>
            /// Each Request method sets m_downloadStep before it sends, so the reply is parsed by
            /// the branch that matches that request.
            /// </summary>
            private   void RequestTagId()
            {
                m_downloadStep = REC_DOWNLOAD_STEP_1_TAG_ID;
                ShowFeedback("Requesting device ID...");
                m_ble.BnSensor?.SendComplexCommand(BNTagDefines.CMDCLASS_SYSTEM, BNTagDefines.CMD_SYS_GET_TAG_ID);
            }

            private  void RequestCodeVersion()
            {
                m_downloadStep = REC_DOWNLOAD_STEP_2_VERSION;
                ShowFeedback("Requesting code version...");
                m_ble.BnSensor?.SendComplexCommand(BNTagDefines.CMDCLASS_SYSTEM, BNTagDefines.CMD_SYS_GET_VERSION);
            }

            /// <summary>
            /// HBShip sensors get a three-byte payload: a mode byte (2 when forced, 1 otherwise),
            /// then the day count in hours written from offset 1. For example, 14 days gives 336,
            /// and the largest allowed 365 days gives 8760, which fits in the ushort. Other sensors
            /// get the plain send-all command with no payload.
            /// </summary>
            private   void RequestDataSendInit()
            {
                ShowFeedback("Setting data download init...");
                m_downloadStep = REC_DOWNLOAD_STEP_3_INIT;
                if (BNTagDefines.IsSensorHBShip(m_ble.ConnectedDevice.VersionBuild))
                {
                    if (m_downloadDays < 1 || m_downloadDays > 365) m_downloadDays = 14;
                    byte[] payload = new byte[3];
                    payload[0] = (byte) (m_forcedDownload ? 2 : 1);
                    BinUtils.UInt16ToPayloadBytes((ushort) (m_downloadDays * 24), payload, 1);
                    m_ble.BnSensor?.SendComplexCommandByteBuffer(BNTagDefines.CMDCLASS_SYSTEM, BNTagDefines.CMD_SYS_INIT_SEND_SOME_DATA, payload);
                }
                else
                {            
                    m_ble.BnSensor?.SendComplexCommand(BNTagDefines.CMDCLASS_SYSTEM, BNTagDefines.CMD_SYS_INIT_SEND_ALL_RECS);
                }

            }

            /// <summary>
            /// Called with the size from the init response. The buffer must exist before
            /// BuildXmitData runs, because that method does nothing on null. m_downloadedSize
            /// starts past the header so data never overwrites it. For example, 1000 B announced
            /// gives a 1026-byte buffer with data written from index 26.
            /// </summary>
            private   void BeginDownloadingData(int size)
            {
                m_downloadStep = REC_DOWNLOAD_STEP_4_DATA;
                m_sizeToDownload = size;
                if (m_sizeToDownload > MaxDownloadSize) m_sizeToDownload = MaxDownloadSize;

                ShowFeedback($"Will download {m_sizeToDownload} B");
                m_byteBuffer = new byte[m_sizeToDownload + XmitRecordSize];
                for (int i = 0; i < m_sizeToDownload + XmitRecordSize; i++) m_byteBuffer[i] = 0;
                BuildXmitData();
                m_downloadLoopCounter = 0;
                m_downloadedSize = XmitRecordSize;

                m_downloadStart = DateTime.Now;

                ShowProgress(0);


                // Only the first portion is requested here. AcceptDownloadedData requests each
                // later portion once the previous one has arrived.
                RequestNextDataPortion();
            }
            
            /// <summary>
            /// Sets no step, so the data step stays active across every portion.
            /// </summary>
            private  void RequestNextDataPortion()
            {           
                m_ble.BnSensor?.SendComplexCommand(BNTagDefines.CMDCLASS_SYSTEM, BNTagDefines.CMD_SYS_SEND_RECORDS);   
            }

            /// <summary>
            /// Final command for sensors that IsSensorHB does not match. Its reply completes the
            /// download as a success, whatever the reply's status byte holds.
            /// </summary>
            private  void AckDownloadedRecords()
            {
                ShowFeedback("Acknowledging data...");
                m_downloadStep = REC_DOWNLOAD_STEP_5_ACK;
                m_ble.BnSensor?.SendComplexCommand(BNTagDefines.CMDCLASS_SYSTEM, BNTagDefines.CMD_SYS_ACK_SENDING);
            }

            /// <summary>
            /// Final command for sensors that IsSensorHB matches. Its reply likewise completes the
            /// download as a success without checking the status.
            /// </summary>
            private  void EraseRdb()
            {
                ShowFeedback("Erasing records database...");
                m_downloadStep = REC_DOWNLOAD_STEP_5_ERASE;
                m_ble.BnSensor?.SendComplexCommand(BNTagDefines.CMDCLASS_SYSTEM, BNTagDefines.CMD_SYS_ERASE_ALL_RECORDS);
            }

            /// <summary>
            /// Dispatches each response by the current step. Byte 2 holds the status and parsed
            /// values start at byte 3. Only the init step looks at the status; the other steps
            /// parse or accept the response whatever it contains.
            /// </summary>
            private  void BNTagResponseUpdated(byte[] respData)
            {
                // Every response, of any kind, resets the watchdog before it is parsed.
                m_watchdog?.StillAlive();

                int status = respData[2];
                if (m_downloadStep == REC_DOWNLOAD_STEP_1_TAG_ID)
                {
                    // The tag ID is read in reverse byte order from byte 3 and kept for the header
                    // and for DownloadFinished.
                    m_tagId = BinUtils.BytesToTagIdRevOrder(respData, 3);
                    string hexaTagId = AddressUtils.LongToHex((long) m_tagId);
                    ShowFeedback($"Tag ID: {hexaTagId}");
                    RequestCodeVersion();
                }
                else if (m_downloadStep == REC_DOWNLOAD_STEP_2_VERSION)
                {
                    // The parsed version is stored on the connected device. RequestDataSendInit
                    // and AcceptDownloadedData later read its VersionBuild to choose
                    // sensor-specific commands.
                    m_ble.ConnectedDevice.ParseDeviceVersion(respData, 3);
                    ShowFeedback($"Code version: {m_ble.ConnectedDevice.GetVersionString(true)}");
                    RequestDataSendInit();
                }
                else if (m_downloadStep == REC_DOWNLOAD_STEP_3_INIT)
                {
                    if (status == BNTagDefines.CMDRESP_SUCCESS)
                    {
                        // Announced data length in bytes. Both zero and NO_DATA_AVAILABLE count as
                        // a successful run with nothing to fetch. A size of MaxDownloadSize or
                        // more fails: 65535 proceeds, 65536 fails.
                        uint size = BinUtils.PayloadBytesToUInt32(respData, 3);
                        if (size > 0)
                        {
                            if (size < MaxDownloadSize)
                            {
                                ShowFeedback($"{size} B to download");
                                BeginDownloadingData((int) size);
                            }
                            else
                            {
                                ShowFeedback($"Too much data?!? ({size} B)");
                                SignalDownloadComplete(false);
                            }
                        }
                        else
                        {
                            ShowFeedback("No data to download");
                            SignalDownloadComplete(true);
                        }
                    }
                    else if (status == BNTagDefines.CMDRESP_NO_DATA_AVAILABLE)
                    {
                        ShowFeedback("No data to download");
                        SignalDownloadComplete(true);
                    }
                    else
                    {
                        // Any other status ends the run as a failure.
                        ShowFeedback($"Error {status} when requesting data");
                        SignalDownloadComplete(false);
                    }
                }
                else if (m_downloadStep == REC_DOWNLOAD_STEP_4_DATA)
                {
                    AcceptDownloadedData(respData);
                }
                else if (m_downloadStep == REC_DOWNLOAD_STEP_5_ACK)
                {
                    ShowFeedback("Downloaded data acknowledged");
                    SignalDownloadComplete(true);
                }
                else if (m_downloadStep == REC_DOWNLOAD_STEP_5_ERASE)
                {
                    ShowFeedback("Downloaded data erased");
                    SignalDownloadComplete(true);
                }
            }

            /// <summary>
            /// Appends one response to the buffer and reports progress. It then either requests the
            /// next portion or, once the offset reaches the buffer end, sends the closing
            /// acknowledge or erase command.
            /// </summary>
            private  void AcceptDownloadedData(byte[] respData)
            {
                m_downloadLoopCounter++;

                // Copies the full 20 bytes of each response, clipped at the buffer end so the
                // final partial portion cannot overrun it. Example: 100 B of data gives a 126 B
                // buffer, which 5 portions after the 26-byte header fill exactly.
                for (int i = 0; i < BNTagDefines.BNTAG_COMM_BUFFER_LEN; i++)
                    if (m_downloadedSize + i < m_sizeToDownload + XmitRecordSize)
                        m_byteBuffer[m_downloadedSize + i] = respData[i];

                m_downloadedSize += BNTagDefines.BNTAG_COMM_BUFFER_LEN;
                // The ratio counts the header as already downloaded. With 100 B of data, the first
                // portion reports (26 + BNTAG_COMM_BUFFER_LEN) / 126.
                ShowProgress((float) m_downloadedSize / (m_sizeToDownload + XmitRecordSize));

                // The last portion can push the offset past the buffer end, so the test uses >=
                // rather than ==.
                if (m_downloadedSize >= m_sizeToDownload + XmitRecordSize)
                {
                    TimeSpan interval = DateTime.Now - m_downloadStart;
                    ShowFeedback($"Download complete. Size: {m_downloadedSize}, time: {interval.TotalSeconds}s");
                    if (BNTagDefines.IsSensorHB(m_ble.ConnectedDevice.VersionBuild))
                    {
                        EraseRdb();
                    }
                    else
                    {                
                        AckDownloadedRecords();
                    }
                }
                else
                {
                    RequestNextDataPortion();
                }
            }

            /// <summary>
            /// Writes the 26-byte header at the start of m_byteBuffer. Byte 0 is 1, byte 4 is 2,
            /// byte 5 is 1, byte 9 is the payload size, bytes 10-15 hold the tag ID, bytes 16-21
            /// the local address and bytes 22-25 the current epoch. All other header bytes are
            /// zero.
            /// </summary>
            private  void BuildXmitData()
            {
                if (m_byteBuffer == null) return;

                for (int i = 0; i < XmitRecordSize; i++) m_byteBuffer[i] = 0;

                m_byteBuffer[0] = 1;
                m_byteBuffer[4] = 2;
                m_byteBuffer[5] = 1;
                m_byteBuffer[9] = XmitPayloadSize;
                // Only the first six bytes that BitConverter returns are copied; on a
                // little-endian host these are the low-order ones.
                Array.Copy(BitConverter.GetBytes(m_tagId), 0, m_byteBuffer, 10, 6);
                Array.Copy(BitConverter.GetBytes((ulong)AppCache.Settings.LocalAddress), 0,
                    m_byteBuffer, XmitPayloadSize, 6);
                // Offset 16 + 6 is the byte right after the address, and the first four epoch
                // bytes fill the header to its 26-byte end.
                Array.Copy(BitConverter.GetBytes(DateTimeTools.GetCurrentEpoch()), 0, m_byteBuffer, 16 + 6, 4);
            }


            /// <summary>
            /// Bytes holds the header plus data, or null when no data step ran.
            /// </summary>
            public class DownloadFinishedEventArgs : EventArgs
            {
                public bool Success;
                public ulong TagId;
                public byte[] Bytes;
                public int Step;
            }

            /// <summary>
            /// Progress is a fraction of the whole buffer, header included, and starts at 0.
            /// </summary>
            public class DownloadProgressArgs
            {
                public float Progress;
            }


        }
}
