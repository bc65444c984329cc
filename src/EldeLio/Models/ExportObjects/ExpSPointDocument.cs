/*
 * Holds sensor point rows for export and the file bytes. It reuses
 * GridObjects.SPointImportDataGridItem, the same item type as the import grid, so import and
 * export share one row shape.
 */
using EldeLio.Models.ImportObjects;
using EldeLio.Models.InterfaceObjects;
using System;
using System.Collections.Generic;

namespace EldeLio.Models.ExportObjects
{
    public class ExpSPointDocument : IIexDocument
    {

        public ExpSPointDocument()
        {
            ExportGridItems = new List<GridObjects.SPointImportDataGridItem>();
        }

        public List<GridObjects.SPointImportDataGridItem> ExportGridItems { get; set; }

        public Byte[] ExportFile { get; set; }
    }

}
