/*
 * Carries a FileName and two nullable byte codes; grid rows hold the matching codes as short.
 */
using System;

namespace EldeLio.Models.AdminObjects
{
    public class SystemDevicesReadRequestData
    {
        public string FileName { get; set; }
        public Byte? AccountStatus { get; set; }
        public Byte? AccountVertical { get; set; }
    }
}
