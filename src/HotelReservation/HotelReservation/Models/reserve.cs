/*
 * Entity for a reserve row, keyed by secretcode, with a hotel text column and an integer rooms
 * count.
 */
namespace HotelReservation.Models
{
    using System.ComponentModel.DataAnnotations;

    public partial class reserve
    {
        [Key]
        public string secretcode { get; set; }
        public string hotel { get; set; }
        public int rooms { get; set; }
    }
}
