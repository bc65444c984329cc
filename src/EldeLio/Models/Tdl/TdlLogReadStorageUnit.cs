using System;
using System.Collections.Generic;
using EldeLio.Tdl;
using EldeLio.Utils;

namespace EldeLio.Models.Tdl
{
    /// <summary>
    /// Storage unit of log items; IsSaved makes its progress label read "completed" no matter the
    /// counts.
    /// </summary>
    public class TdlLogReadStorageUnit
    {
        public string  Name       { get; set; }
        public bool    IsSaved    { get; set; }
        public List<TdlLogReadUnitItem> LogItems { get; set; }
        public bool    IsFailedUnit { get; set; }

        public TdlLogReadStorageUnit()
        {
            Name = String.Empty;
            IsSaved = false;
            LogItems = new List<TdlLogReadUnitItem>();
        }

        public bool IsEquipmentUnit()
        {
            return TdlUtils.IsUnitEquipmentUnit( Name );
        }

        public List<TdlLogReadUnitItem> GetAllLogItems()
        {
            return this.LogItems;
        }

        /// <summary>
        /// Failed units, or the flag being off, return the full list unchanged; otherwise a sampled
        /// group shows one item, the lowest SamplingOrder.
        /// </summary>
        public List<TdlLogReadUnitItem> GetLogItemsByGroupLogic( bool showSamplingGroup )
        {
            if( IsFailedUnit || !showSamplingGroup )
                return this.LogItems;

            var retList = new List<TdlLogReadUnitItem>();
            var dicList = new Dictionary<string, TdlLogReadUnitItem>();

            foreach( var item in this.LogItems )
            {
                var group = item.SamplingGroup;
                if(group == null)
                {
                    retList.Add( item );
                }
                else if( group.SamplingType == TdlSamplingGroup.TdlSamplingType.All )
                {
                    retList.Add( item );
                }
                else if( group.SamplingType != default( TdlSamplingGroup.TdlSamplingType ) )
                {
                    // An item whose first action is "E" always shows and never acts as the group's
                    // item.
                    if( item.ActionCd0 == "E" )
                    {
                        retList.Add( item );
                    }
                    else if( !dicList.ContainsKey( group.GroupCode ) )
                    {
                        dicList.Add( group.GroupCode, item );
                        retList.Add( item );
                    }
                    else if( dicList[group.GroupCode] != null && dicList[group.GroupCode].SamplingOrder > item.SamplingOrder )
                    {
                        // We found a better representative for this group. Replace the current one in our dictionary.
                        if( !dicList[group.GroupCode].DispIsVisible )
                        {
                            // Remove the original representative (only if it was NOT made visible in a previous
                            // step) from the List as it will have been added in a prior iteration.
                            retList.Remove( dicList[group.GroupCode] );
                        }
                        // Set to visible only after the loop, so an item shown in an earlier call
                        // stays listed after it loses the place.
                        dicList[group.GroupCode] = item;
                        retList.Add( item );
                    }
                    else
                    {
                        // Found a non representative for this group. If it is already visible (e.g. because it
                        // was a representative in an earlier pass), keep it in the list.
                        if( item.DispIsVisible )
                            retList.Add( item );
                    }
                }
            }

            // Set the visibility flag to true, for representatives only, after the
            // above loop is completed done, because we could have added a representative
            // after we made it visible.
            foreach( var item in dicList.Values )
            {
                if( item != null )
                    item.DispIsVisible = true;
            }

            return retList;
        }

        /// <summary>
        /// Counts follow the group logic, e.g. 5 items in one sampled group count as 1 to do.
        /// </summary>
        public string GetProgressLabel(bool showSamplingGroup)
        {
            if( IsSaved )
                return "completed";

            int totalCount = 0;
            int completedCount = 0;

            foreach( var item in GetLogItemsByGroupLogic(showSamplingGroup) )
            {
                ++totalCount;
                // An "E" action on insert 0 counts as done even without a temperature.
                if( item.HasMeasurement( 0 ) )
                    ++completedCount;
            }

            return String.Format( "{0} of {1}", completedCount, totalCount );
        }

        public void AddItem( TdlLogReadUnitItem item )
        {
            this.LogItems.Add( item );
        }

        /// <summary>
        /// The sort is not stable, but items with the same Seq and English name, ignoring case,
        /// rank equal.
        /// </summary>
        public void SetItemsOrder()
        {
            // Sort the LogItems so they display in the desired order (by seq, then by name).
            if(this.LogItems != null && this.LogItems.Count > 1 )
                this.LogItems.Sort( ItemsComparer );
        }

        private Int32 ItemsComparer(TdlLogReadUnitItem item1, TdlLogReadUnitItem item2)
        {
            if( item1.Seq != item2.Seq )
                return item1.Seq.CompareTo( item2.Seq );
            return String.Compare( item1.ItemName.GetName( "en" ), item2.ItemName.GetName( "en" ), StringComparison.OrdinalIgnoreCase );
        }

        /// <summary>
        /// Keeps items with a valid first reading or an "E" action on insert 0.
        /// </summary>
        public void RemoveItemsWithNoTemperature()
        {
            this.LogItems.RemoveAll( a => !a.HasMeasurement( 0 ) );
        }
    }
}
