/*
 * Returns the data ranges read; the list is not created here.
 */
using System.Collections.Generic;

namespace EldeLio.Models.AdminObjects
{
    public class DataRangesReadResponse
    {
        public List<DataRange> DataRanges { get; set; }
    }
}
