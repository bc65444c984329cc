/*
 * Holds the actionable rows to export and the generated file bytes. The row list is created empty
 * in the constructor, so rows can be added right away.
 */
using System;
using System.Collections.Generic;
using EldeLio.Models.InterfaceObjects;

namespace EldeLio.Models.ExportObjects
{
    public class ExpActionableDocument : IIexDocument
    {
        public ExpActionableDocument()
        {
            ExportGridItems = new List<ExpActionableGridItem>();
        }

        public List<ExpActionableGridItem> ExportGridItems { get; set; }

        public Byte[] ExportFile { get; set; }
    }

}
