/*
 * Links a trailer to a customer id and an account, with an integer status that the constructor
 * sets to 2 for new instances.
 */
namespace EldeLio.Models.IntObjects
{
    public class TrailerCid
    {
        public TrailerCid()
        {
            status = 2;
        }

        public long pkey { get; set; }
        public int status { get; set; }
        public string trailerid { get; set; }
        public long trailerpkey { get; set; }
        public string customerid { get; set; }
        public string accountname { get; set; }
        public long accountpkey { get; set; }
    }
}
