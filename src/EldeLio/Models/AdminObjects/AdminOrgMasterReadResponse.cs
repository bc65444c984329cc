/*
 * Returns the org masters read; the list is not created here.
 */
using System.Collections.Generic;

namespace EldeLio.Models.AdminObjects
{
    public class AdminOrgMasterReadResponse
    {
        public List<AdminOrgMaster> AdminOrgMasters { get; set; }
    }
}
