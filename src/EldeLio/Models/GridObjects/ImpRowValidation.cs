using System.Collections.Generic;

namespace EldeLio.Models.GridObjects
{
    /// <summary>
    /// Validation result of one import row: its errors, its changed columns and a record per column.
    /// </summary>
    public class ImpRowValidation
    {
        public List<string> ValidationErrorMessage { get; set; } = new List<string>();
        public bool IsValid { get; set; } = true;
        public int DiffCount { get; set; }
        public List<ImpColumnInfo> ColumnInfos { get; set; } = new List<ImpColumnInfo>();
    }

    public class ImpColumnInfo
    {
        public string ColumnName { get; set; }
        public string ColumnError { get; set; }
        public bool IsDiff { get; set; }
    }
}
