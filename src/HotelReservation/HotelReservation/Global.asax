<%@ Application Inherits="HotelReservation.MvcApplication" %>
