/*
 * Entity for a Table row, keyed by email, with three further text columns.
 */
namespace HotelReservation.Models
{
    using System.ComponentModel.DataAnnotations;

    public partial class Table
    {
        [Key]
        public string email { get; set; }
        public string password { get; set; }
        public string SecretAnswer { get; set; }
        public string ImagePath { get; set; }
    }
}
