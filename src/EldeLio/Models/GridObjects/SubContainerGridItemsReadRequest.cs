/*
 * Request for a container's sub-containers, with flags choosing whether SPoint descriptions,
 * SPoint states and gateway states are returned, and an optional type filter.
 */
using System;
using EldeLio.Models.RptObjects;

namespace EldeLio.Models.GridObjects
{
    public class SubContainerGridItemsReadRequest
    {
        public Int64 PKey { get; set; }

        public Boolean ReturnSPointDescs { set; get; }

        public Boolean ReturnSPStateDescs { set; get; }

        public Boolean ReturnGWStateDescs { set; get; }

        public Nullable<Int32> Type { set; get; }
    }
}
