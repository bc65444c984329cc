/*
 * Result listing the sub-containers read for a request.
 */
using System.Collections.Generic;

namespace EldeLio.Models.GridObjects
{
    public class SubContainerGridItemsReadResponse
    {
        public List<SubContainerGridItem> SubContainers { get; set; }
    }
}
