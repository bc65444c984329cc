/*
 * Holds the account rows to export together with the generated file bytes. The row list starts
 * empty, so rows can be added without a null check.
 */
using System;
using System.Collections.Generic;
using EldeLio.Models.InterfaceObjects;

namespace EldeLio.Models.ExportObjects
{
    public class ExpAccountDocument : IIexDocument
    {

        public ExpAccountDocument()
        {
            ExportGridItems = new List<ExpAccountGridItem>();
        }

        public List<ExpAccountGridItem> ExportGridItems { get; set; }

  
        public Byte[] ExportFile { get; set; }
    }

}
