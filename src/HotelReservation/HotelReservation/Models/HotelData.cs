/*
 * Plain holder of two room counts set by its constructor, carrying no key or name unlike Hotel.
 */
namespace HotelReservation.Models
{
    public class HotelData
    {
        public HotelData(int noOfRooms, int RoomsAvailable)
        {
            this.noOfRooms = noOfRooms;
            this.RoomsAvailable = RoomsAvailable;
        }

        public int noOfRooms { get; set; }
        public int RoomsAvailable { get; set; }
    }
}
