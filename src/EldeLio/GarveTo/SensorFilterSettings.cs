/*
 * Holds a sensor filter made of a sensor class, a serial-number range and a required text, where
 * "*" is the value used for an unset text field. Copies come from the copy constructor or SetFrom,
 * and Validate turns null or blank text fields back into "*".
 */
namespace EldeLio.GarveTo
{
    public class SensorFilterSettings
    {
        public enum ESensorClass
        {
            Any = 1,
            HCTemp = 2,
            HCship = 3
        };
        
        public ESensorClass SensorClass { get; set; }
        public string SerialNumberFrom { get; set; }
        public string SerialNumberTo { get; set; }
        public string RequiredText { get; set; }

        public SensorFilterSettings()
        {
            SetDefaults();
        }

        public SensorFilterSettings(SensorFilterSettings other)
        {
            SetFrom(other);
        }

        public void SetDefaults()
        {
            // The default class is HCTemp rather than Any.
            SensorClass = ESensorClass.HCTemp;
            SerialNumberFrom = "*";
            SerialNumberTo = "*";
            RequiredText = "*";
        }

        public void SetFrom(SensorFilterSettings other)
        {
            // A null source resets to defaults, so the copy constructor also accepts null.
            if (other == null)
            {
                SetDefaults();
                return;
            }

            SensorClass = other.SensorClass;
            SerialNumberFrom = other.SerialNumberFrom;
            SerialNumberTo = other.SerialNumberTo;
            RequiredText = other.RequiredText;
        }       

        public void Validate()
        {
            if (string.IsNullOrWhiteSpace(SerialNumberFrom))
            {
                SerialNumberFrom = "*";
            }
            
            if (string.IsNullOrWhiteSpace(SerialNumberTo))
            {
                SerialNumberTo = "*";
            }

            if (string.IsNullOrWhiteSpace(RequiredText))
            {
                RequiredText = "*";
            }
        }       
    }
}
