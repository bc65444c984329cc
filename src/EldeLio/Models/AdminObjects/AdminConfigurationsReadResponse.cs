/*
 * Returns configuration entries together with a text field for an exception message.
 */
using System.Collections.Generic;

namespace EldeLio.Models.AdminObjects
{
    public class AdminConfigurationsReadResponse
    {
        public List<AdminConfiguration> AdminConfigurations { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
