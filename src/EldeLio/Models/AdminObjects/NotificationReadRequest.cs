/*
 * Asks for a notification destination by PKey, with a units flag that defaults to false.
 */
using System;


namespace EldeLio.Models.AdminObjects
{
    public class NotificationReadRequest
    {
        public NotificationReadRequest()
        {
            ReturnNotificationDestinationUnits = false; 
        }

        public long PKey { get; set; }
        public Boolean ReturnNotificationDestinationUnits { get; set; }
    }
}
