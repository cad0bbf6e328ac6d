/*
 * Registers one route when the application starts: URLs map to controller, action and optional id,
 * defaulting to Home's index action.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace HotelReservation
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "Home", action = "index", id = UrlParameter.Optional });
        }
    }
}
