/*
 * Database context whose reserves set reads and writes reserve rows through the ReservedEntities
 * connection string.
 */
namespace HotelReservation.Models
{
    using System.Data.Entity;

    public partial class ReservedEntities : DbContext
    {
        public ReservedEntities()
            : base("name=ReservedEntities")
        {
        }

        public virtual DbSet<reserve> reserves { get; set; }
    }
}
