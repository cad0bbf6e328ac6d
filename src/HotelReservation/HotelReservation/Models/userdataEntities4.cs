/*
 * Database context whose Tables set reads and writes Table rows through the userdataEntities4
 * connection string.
 */
namespace HotelReservation.Models
{
    using System.Data.Entity;

    public partial class userdataEntities4 : DbContext
    {
        public userdataEntities4()
            : base("name=userdataEntities4")
        {
        }

        public virtual DbSet<Table> Tables { get; set; }
    }
}
