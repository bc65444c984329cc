/*
 * Holds the location rows to export and the generated file bytes. The row list starts empty, so
 * callers can append without a null check.
 */
using EldeLio.Models.InterfaceObjects;
using System;
using System.Collections.Generic;

namespace EldeLio.Models.ExportObjects
{
    public class ExpLocationDocument : IIexDocument
    {

        public ExpLocationDocument()
        {
            ExportGridItems = new List<ExpLocationGridItem>();
        }

        public List<ExpLocationGridItem> ExportGridItems { get; set; }

        public Byte[] ExportFile { get; set; }
    }

}
