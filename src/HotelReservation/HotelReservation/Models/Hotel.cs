/*
 * Entity for a row of the Hotel table, keyed by name, with location text and two room counts.
 */
namespace HotelReservation.Models
{
    using System.ComponentModel.DataAnnotations;

    public partial class Hotel
    {
        [Key]
        public string name { get; set; }
        public string country { get; set; }
        public string city { get; set; }
        public int noOfRooms { get; set; }
        public int RoomsAvailable { get; set; }
    }
}
