/*
 * Database context whose Hotels set reads and writes Hotel rows through the HotelDataEntities
 * connection string.
 */
namespace HotelReservation.Models
{
    using System.Data.Entity;

    public partial class HotelDataEntities : DbContext
    {
        public HotelDataEntities()
            : base("name=HotelDataEntities")
        {
        }

        public virtual DbSet<Hotel> Hotels { get; set; }
    }
}
