/*
 * Plain pair of an integer id and a name, both set by the constructor.
 */
namespace HotelReservation.Models
{
    public class selection
    {
        public selection(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public int id { get; set; }
        public string name { get; set; }
    }
}
