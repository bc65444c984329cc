/*
 * Reports a trip create or update: the affected key, a result code and two message texts.
 */
using EldeLio.Models.AdminObjects;


namespace EldeLio.Models.TrObjects
{
    public class UnitTripCreateUpdateResponseData 
    {
        public UnitTripCreateUpdateResponseData()
        {
            // Both messages start as empty strings rather than null.
            ResultMessage = "";
            ExceptionMessage = "";

        }


        public int UpdatedPKey { get; set; }

        public CreateUpdateObjectResult Result { get; set; }

        public string ResultMessage { get; set; }

        public string ExceptionMessage { get; set; }
    }
}
