/*
 * Holds a postal address keyed by PKey. Each string property stores StrUtils.Left of the assigned
 * value instead of the raw value, with a fixed length for each field.
 */
using EldeLio.Utils;

namespace EldeLio.Models.AdminObjects
{
    public class Address
    {
        public long PKey { get; set; }
        /// <summary>
        /// Private auto-properties serve as backing stores, so only the public setters apply the
        /// length call.
        /// </summary>
        private string _addressLine1 { get; set; }
        public string AddressLine1
        {
            get { return _addressLine1; }
            // Address lines use 100, city, state and country use 50, and zip uses 10; the getters
            // return the stored result unchanged.
            set { _addressLine1 = StrUtils.Left(value, 100); }
        }
        private string _addressLine2 { get; set; }
        public string AddressLine2
        {
            get { return _addressLine2; }
            set { _addressLine2 = StrUtils.Left(value, 100); }
        }
        private string _city { get; set; }
        public string City
        {
            get { return _city; }
            set { _city = StrUtils.Left(value, 50); }
        }
        private string _state { get; set; }
        public string State
        {
            get { return _state; }
            set { _state = StrUtils.Left(value, 50); }
        }
        private string _zip { get; set; }
        public string Zip
        {
            get { return _zip; }
            set { _zip = StrUtils.Left(value, 10); }
        }
        private string _country { get; set; }
        public string Country
        {
            get { return _country; }
            set { _country = StrUtils.Left(value, 50); }
        }
    }
}
