/*
 * Wraps HBContainer records for tree display by copying their fields, marking the top entity as
 * the root, and building sortable labels in one of three styles.
 */
using System;
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.TreeObjects
{

    public class HBContainerTreeDisplay : HBContainer
    {
        // Null for the top entity
        public long? TreeParent { get; set; }

        public enum ELabelStyle {Plain, PlainWithId, StrongWithId }
        public string DispLabel
        {
            get
            {
                string dispLabel;
                switch (LabelStyle)
                {
                    case ELabelStyle.PlainWithId:
                        // Two spaces separate the name from the key: Description "Fleet" with Pkey
                        // 12 gives "Fleet  (12)".
                        dispLabel = String.Format("{0}  ({1})", Description, Pkey);
                        break;
                    case ELabelStyle.StrongWithId:
                        // Adds HTML bold tags, giving "<b>Fleet</b>  (12)", so whatever shows the
                        // label must render or strip the markup.
                        dispLabel = String.Format("<b>{0}</b>  ({1})", Description, Pkey);
                        break;
                    default:
                        dispLabel = Description;
                        break;
                }

                return dispLabel;
            }
        }

        public ELabelStyle LabelStyle { get; set; }



        public HBContainerTreeDisplay(HBContainer c, long topEntityID, ELabelStyle labelStyle)
        {
            this.Pkey = c.Pkey;
            this.Type = c.Type;
            this.Description = c.Description;
            this.DescriptionID = c.DescriptionID;
            this.ParentContainerPkey = c.ParentContainerPkey;
            this.AccountProperties = c.AccountProperties;
            this.AdministrativeProperties = c.AdministrativeProperties;
            this.OrgProperties = c.OrgProperties;

            // Only the container whose Pkey equals topEntityID gets a null parent and so becomes
            // the root; all others point at their ParentContainerPkey.
            this.TreeParent = c.Pkey == topEntityID ? (long?)null : c.ParentContainerPkey;

            this.LabelStyle = labelStyle;
        }

        public static List<HBContainerTreeDisplay> ConvertHBCListToHBCTreeDisplayList(IEnumerable<HBContainer> cList, long topEntityID = 0, ELabelStyle labelStyle = ELabelStyle.StrongWithId)
        {
            List<HBContainerTreeDisplay> tdList = new List<HBContainerTreeDisplay>();

            foreach (HBContainer c in cList)
            {
                tdList.Add(new HBContainerTreeDisplay(c, topEntityID, labelStyle));
            }

            // Sorts by the full display label, ignoring case. With StrongWithId every label starts
            // with the same tag, so the order follows Description.
            tdList.Sort((HBContainerTreeDisplay e1, HBContainerTreeDisplay e2) => String.Compare(e1.DispLabel, e2.DispLabel, StringComparison.OrdinalIgnoreCase));

            return tdList;
        }

    }
}
