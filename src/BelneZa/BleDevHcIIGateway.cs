/*
 * Talks to a BLE gateway through one service that holds a request characteristic and a response
 * characteristic. CharacteristicFound stores either one when its service and characteristic UUIDs
 * match, and IsInitialized is true only once Gatt and both characteristics are set. SendGreeting
 * writes a 20-byte greeting packet to the request characteristic, waits, then asks for a read of
 * the response characteristic. It uses Gatt and both characteristics without checking them, so
 * IsInitialized must be true first. CfgDatEx_DataScramble supplies the scrambled form of the four
 * data bytes placed in the packet.
 */
using System;
using System.Threading;

using Android.Bluetooth;
using EldeLio.Utils;
using Java.Util;

namespace BelneZa
{
    public class BleDevHcIIGateway : BleDevBase
    {
        //Loglite Hardware Command
        public const byte CfgGreetingCmd = 0x01;

        public BluetoothGattCharacteristic ChrRequest { get; private set; }
        public BluetoothGattCharacteristic ChrResponse { get; private set; }

        readonly UUID m_serviceReadWriteUuid = UUID.FromString("6f790001-dd90-11e6-bf26-cec0c932ce01");
        readonly UUID m_chrRequestUuid = UUID.FromString("6f79ffe2-dd90-11e6-bf26-cec0c932ce01");
        readonly UUID m_chrResponseUuid = UUID.FromString("6f79ffe3-dd90-11e6-bf26-cec0c932ce01");

        public BleDevHcIIGateway()
        {
            Clear();
        }

        public void Clear()
        {
            ChrRequest = null;
            ChrResponse = null;

            base.Clear();
        }

        public override bool IsInitialized()
        {
            return (Gatt != null && ChrRequest != null && ChrResponse != null);
        }

        public override bool CharacteristicFound(BluetoothGattService srv, BluetoothGattCharacteristic chr)
        {
            if (srv.Uuid.CompareTo(m_serviceReadWriteUuid) == 0)
            {
                if (chr.Uuid.CompareTo(m_chrRequestUuid) == 0)
                {
                    ChrRequest = chr;

                    Console.WriteLine("found Request char");

                    return true;
                }
                else if (chr.Uuid.CompareTo(m_chrResponseUuid) == 0)
                {
                    ChrResponse = chr;

                    Console.WriteLine("found Response char");
                    
                    return true;
                }
            }

            return false;
        }

        public void SendGreeting()
        {
            //Same structure for TX and RX

            //Sample TX
            //Packet Header-PacketType  0xC
            //(*0) CmdID [0x01 = CfgGreetingCmd]
            //(*1) PayloadLen - 2 bytes (xH, xL) - Length of Payload
            //(*3) Payload (15 bytes) -> CmdID
            //(*18) CRC Bytes (2 bytes)

            //15 - Command Payload
            //16 - CheckSum (CRC - 2 bytes)

            //GER=06????????????????160001010000FF006CC1
            //RSP=06????????????????160001011000FF006D67

            byte[] req = new byte[20];

            for (int i = 0; i < req.Length; i++) {
                req[i] = 0;
            }

            req[0] = (byte)CfgGreetingCmd;     //CmdID
            req[1] = 1;                        //CmdParam

            byte[] cd = { 0, 0, 0xFF, 0 };
            byte[] cdEncrypted = cd.SubArray(0, 4);

            // Scrambles cdEncrypted in place with the XOR key 0x89; for {0,0,0xFF,0} the result is
            // {0x89,0x76,0x89,0x89}.
            CfgDatEx_DataScramble(cdEncrypted, 4, 0x89);

            // req[2..5] take cd and req[6..9] take cdEncrypted, while bytes 10 to 19 stay zero.
            req[2] = cd[0];
            req[3] = cd[1];
            req[4] = cd[2];
            req[5] = cd[3];
            req[6] = cdEncrypted[0];
            req[7] = cdEncrypted[1];
            req[8] = cdEncrypted[2];
            req[9] = cdEncrypted[3];

            ChrRequest.SetValue(req);

            Gatt.WriteCharacteristic(ChrRequest);

            // Android runs one GATT operation at a time, so this fixed 100 ms pause gives the
            // write a chance to finish before the read is issued. It blocks the calling thread for
            // that time.
            Thread.Sleep(100);

            // The read is only requested here; the response bytes arrive later through the GATT
            // callback, not from this method.
            Gatt.ReadCharacteristic(ChrResponse);
        }

        /// <summary>
        /// Reverses the first u16len bytes in place while XORing each one with u8XorByte, so
        /// position i receives the byte from position len-1-i. With an odd length the middle byte
        /// is neither moved nor XORed, because the loop runs len/2 times. The array must hold at
        /// least u16len bytes.
        /// </summary>
        static void CfgDatEx_DataScramble(byte[] p_u8DataIn, ushort u16len, byte u8XorByte)
        {
            ushort i = 0;
            for (i = 0; i < u16len / 2; i++)
            {
                byte l_u8Temp = p_u8DataIn[i];
                p_u8DataIn[i] = (byte)(p_u8DataIn[(u16len - i - 1)] ^ u8XorByte);
                p_u8DataIn[(u16len - i - 1)] = (byte)(l_u8Temp ^ u8XorByte);
            }
        }
    }
}
