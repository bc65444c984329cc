/*
 * Base for imported grid rows that records, column by column, any validation error and whether the
 * value changed, and builds up a row-level result.
 */
using EldeLio.Models.GridObjects;

namespace EldeLio.Models.BaseObjects
{
    public abstract class ImportGridItem
    {
        public ImportGridItem()
        {
            RowValidation = new ImpRowValidation();
        }

        public ImpRowValidation RowValidation { get; set; }

        public void SetRowValidation(string column, string source, string destination, string error)
        {
            // RowValidation has a public setter, so it may have been set to null after
            // construction.
            if (RowValidation == null)
            {
                RowValidation = new ImpRowValidation();
            }

            ImpColumnInfo imp = new ImpColumnInfo()
            {
                ColumnName = column
            };

            if (!string.IsNullOrEmpty(error))
            {
                RowValidation.ValidationErrorMessage.Add(error);
                imp.ColumnError = error;
                RowValidation.IsValid = false;
            }
            // This is plain string inequality, so a change in case, or null against empty, counts
            // as a difference.
            if (source != destination)
            {
                imp.IsDiff = true;
                RowValidation.DiffCount++;
            }

            // Every call appends one column entry, even when there is no error and no difference.
            RowValidation.ColumnInfos.Add(imp);
        }
    }
}
