/*
 * Holds the unit rows to export and the generated file bytes. The list is initialised empty so
 * rows can be added at once.
 */
using EldeLio.Models.InterfaceObjects;
using System;
using System.Collections.Generic;

namespace EldeLio.Models.ExportObjects
{
    public class ExpUnitDocument : IIexDocument
    {

        public ExpUnitDocument()
        {
            ExportGridItems = new List<ExpUnitGridItem>();
        }

        public List<ExpUnitGridItem> ExportGridItems { get; set; }

        public Byte[] ExportFile { get; set; }
    }

}
