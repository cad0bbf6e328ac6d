/*
 * Runs the hotel reservation site from one MVC controller. Visitors sign up or log in against the
 * user table, fetch hotel names and room counts through JSON actions, book rooms under a secret
 * code, and later look the booking up by that code. Each controller instance holds three entity
 * contexts: db for user accounts, hd for hotels and re for bookings, and a booking writes to both
 * hd and re. Session state ties the flow together: index sets either the admin flag or the
 * username, and the Admin filter and several actions check those keys first.
 */
using HotelReservation.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace HotelReservation.Controllers
{
    public class HomeController : Controller
    {
        // admin actions lead to the login page without the admin's login
        class AdminAttribute : ActionFilterAttribute
        {
            /// <summary>
            /// Setting Result short-circuits the action, so a marked action never runs while the
            /// admin key is missing from the session.
            /// </summary>
            public override void OnActionExecuting(ActionExecutingContext filterContext)
            {
                if (filterContext.HttpContext.Session["admin"] == null) filterContext.Result = new RedirectResult("~/");
            }
        }

        /// <summary>
        /// MVC builds a new controller for each request, so these three contexts and their tracked
        /// entities last for one request only.
        /// </summary>
        userdataEntities4 db = new userdataEntities4();
        HotelDataEntities hd = new HotelDataEntities();
        ReservedEntities re = new ReservedEntities();
        public ActionResult userprofile()
        {
            // The conditional access yields null instead of throwing when nobody is logged in.
            string username = Session["username"]?.ToString();

            try
            {
                // First throws when no row matches, and the catch turns that into an error message
                // on a view with no model.
                Table p = db.Tables.First(model => model.email == username);




                return View(p);
            }
            catch (Exception)
            {

                ViewBag.Error = "Wrong Credentials!";
                return View();
            }


            
        }

        [HttpPost]
        public ActionResult userprofile(Table user)
        {
            // The posted email must equal the logged-in username, which limits the save to that
            // user's own row.
            if (ModelState.IsValid && user.email == (string)Session["username"])
            {
                var files = Request.Files[0];
                ViewData["Error"] = "Please upload an image as your profile pic. ";

                // The check is a case-insensitive suffix test, so photo.JPG passes while photo.gif
                // sends the form back with the error.
                if (files.FileName.ToLower().EndsWith(".jpg") || files.FileName.ToLower().EndsWith(".png") || files.FileName.ToLower().EndsWith(".jpeg"))
                {

                    // GetFileName drops any client directory, so an upload named me.png is written
                    // to ~/Files/me.png and replaces an existing file of that name.
                    files.SaveAs(Server.MapPath("~/Files/" + Path.GetFileName(files.FileName)));

                    // Only the bare file name is stored here, while Register stores the full
                    // mapped server path.
                    user.ImagePath = Path.GetFileName(files.FileName);
                }
                else
                {
                    ViewBag.Title = "Register";
                    ViewData["Error"] = "Please upload an image as your profile pic. ";
                    return View(user);
                }
                // Marking the whole entity Modified writes every column from the posted model, so
                // columns the form does not post are saved with their default values.
                db.Entry(user).State = EntityState.Modified;
                db.SaveChanges();
                return RedirectToAction("front");
            }
            return View(user);

        }
        [HttpPost]
        public ActionResult Save()
        {

            return RedirectToAction("index");
        }

        // GET: Home
        public ActionResult index()
        {
            // Logged-in users skip the login form and go straight to front.
            if (Session["username"] == null)
            {
                return View();
            }
            else
                return RedirectToAction("front");
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult index(Table u)
        {
            // The raw form fields decide the admin check, while the bound model u decides the user
            // lookup.
            string username = Request["email"];
            string pass = Request["password"];
            // FirstOrDefault gives null when no email and password pair matches, which falls
            // through to the error message.
            var user = db.Tables.Where(model =>model.email.Equals(u.email) && model.password.Equals(u.password))
                .FirstOrDefault();

           // A fixed email and password pair skips the user table and sets only the admin flag,
           // not the username.
           if(username.Equals("admin@admin.com") && pass.Equals("admin"))
           {
               Session["admin"] = true;
               return RedirectToAction("admin");
           }
           else if (user != null)
           {
               Session["username"] = u.email;
               // Session.Timeout is in minutes, so this login expires after one idle minute.
               Session.Timeout = 1;
               return RedirectToAction("front");

           }

          
            ViewBag.Message = "Wrong information.Please provide again.";
            return View("index");

        }




        public JsonResult CheckUsernameAvailibility()
        {
            string username = Request["Username"];

            // Returns true when the email is already taken, so callers read true as unavailable.
            bool ifExists = db.Tables.Any(x => x.email.Equals(username));

            return Json(ifExists, JsonRequestBehavior.AllowGet);

        }


         public JsonResult GetHotels(String id)
         {
             List<selection> hotels = new List<selection>();
             // The id argument is ignored, and the list holds the hotels whose country is
             // Pakistan.
             var find = hd.Hotels.Where(model => model.country.Equals("Pakistan"));
             foreach (var item in find)
             {
                 // Every entry gets the value 1, so only the name tells hotels apart.
                 hotels.Add(new selection(1, item.name));
             }

             return Json(hotels, JsonRequestBehavior.AllowGet);



         }
        public JsonResult HotelData(String id)
        {
            List<HotelData> data = new List<HotelData>();
            // Here id is a hotel name, and each match adds its total and available room counts, so
            // an unknown name gives an empty JSON array.
            IQueryable<Hotel> find = hd.Hotels.Where(model => model.name.Equals(id));
            foreach (var item in find)
            {
                data.Add(new HotelData(item.noOfRooms, item.RoomsAvailable));
            }


            return Json(data, JsonRequestBehavior.AllowGet);



        }










        public ActionResult logout()
        {
            // Removing both keys logs out users and the admin alike, and leaves other session
            // values in place.
            Session.Remove("username");
            Session.Remove("admin");
            
                return RedirectToAction("index");
        }

        public ActionResult Edit()
        {
            return RedirectToAction("editpage");
        }

        public ActionResult editpage()
        {
            return View();
        }

        [HttpPost]
        public ActionResult editpage(int id)
        {
            return View();
        }


        [Admin]
        public ActionResult UpdateData(Hotel u)
        {
           
            // Attaches the posted hotel and overwrites all of its columns, so its key must already
            // exist for SaveChanges to update a row.
            hd.Entry(u).State = EntityState.Modified;
            hd.SaveChanges();

            return RedirectToAction("admin");
        }




        [HttpPost]
        public ActionResult Delete(string name)
        {
            // Find looks up by primary key, so name must be the key value, and an unknown name
            // passes null to the view.
            return View(hd.Hotels.Find(name));
        }
        [HttpPost]
        [Admin]
        public ActionResult DeleteConfirm(string name)
        {
            // For an unknown key Find returns null, and Remove then throws before anything is
            // saved.
            Hotel hot = hd.Hotels.Find(name);
            hd.Hotels.Remove(hot);
            hd.SaveChanges();
            return RedirectToAction("Index");
        }







        public ActionResult about()
        {
            return View();
        }
        public ActionResult contact()
        {
            return View();
        }
        public ActionResult tours()
        {
            return View();
        }

        public ActionResult signup()
        {
            if (Session["username"] != null)
            {
                return RedirectToAction("front");
            }
            return View();
        }



        [HttpPost]

        public ActionResult Register(Table u)
        {
            if (ModelState.IsValid)
            {
                
                for (int i = 0; i < Request.Files.Count; i++)
                {
                    var file = Request.Files[i];
                    // Non-image files are skipped rather than rejected, so the account is still
                    // created without a picture.
                    if (!new[] { ".jpg", ".png", ".jpeg" }.Contains(Path.GetExtension(file.FileName).ToLower())) continue;

                    
                    file.SaveAs(Server.MapPath("~/Files/" + Path.GetFileName(file.FileName)));

                    // If several images are posted, the last one saved sets ImagePath.
                    u.ImagePath = Server.MapPath("~/Files/" + Path.GetFileName(file.FileName));
                }

                db.Tables.Add(u);
                db.SaveChanges();

                return RedirectToAction("Index");
            }

            return View(u);
        }







        public JsonResult getPass()
        {
            String em = Request["email"];
            String an = Request["ans"];
            // Find uses the primary key, which this lookup takes to be the email.
            Table find = db.Tables.Find(em);
            // A missing user and a wrong answer give the same message, and a matching answer
            // returns the stored password as JSON.
            if (find != null && an.Equals(find.SecretAnswer))
                return Json(find.password, JsonRequestBehavior.AllowGet);
            else
                return Json("Invalid Answer", JsonRequestBehavior.AllowGet);
        }






        public JsonResult checkUser()
        {
            String em = Request["email"];

            // Reports whether an account exists for the email, as a JSON boolean.
            Table find = db.Tables.Find(em);
            if (find == null)
                return Json(false, JsonRequestBehavior.AllowGet);
            return Json(true, JsonRequestBehavior.AllowGet);
        }






        public ActionResult forgotPassword()
        {
            return View();
        }

        [Admin]
        public ActionResult admin()
        {

            return View(hd.Hotels.ToList());
        }

        [HttpPost]
        public ActionResult signup(Table u)
        {
            // A logged-in user is sent to front before any validation or upload happens.
            if (Session["username"] != null)
            {
                return RedirectToAction("front");
            }

            if (ModelState.IsValid)
            {
                // Only the first posted file is read, and it must be a .jpg, .png or .jpeg image.
                var files = Request.Files[0];
                ViewData["Error"] = "Please upload an image as your profile pic. ";

                if (files.FileName.ToLower().EndsWith(".jpg") || files.FileName.ToLower().EndsWith(".png") || files.FileName.ToLower().EndsWith(".jpeg"))
                {

                    files.SaveAs(Server.MapPath("~/Files/" + Path.GetFileName(files.FileName)));

                    u.ImagePath = Path.GetFileName(files.FileName);
                }
                else
                {
                    ViewBag.Title = "Register";
                    ViewData["Error"] = "Please upload an image as your profile pic. ";
                    // Unlike userprofile, the view gets no model here, so the form comes back
                    // empty.
                    return View();
                }


                db.Tables.Add(u);
                db.SaveChanges();
                ViewBag.Title = "Welcome";
                // ViewBag does not survive a redirect, and no username is put in the session here.
                return RedirectToAction("front");
            }
            return View(u);
        }




        public ActionResult front()
        {
            return View();
        }


        [HttpPost]
        [Admin]
        public ActionResult AddRooms(int id)
        {
            string availablerooms = Request["AvailableRooms"];
            string hotelName = Request["hotelname"];
            // int.Parse throws on an empty or non-numeric field.
            int a = int.Parse(availablerooms);
            var x = hd.Hotels.Where(model => model.name.Equals(hotelName));
            foreach (var k in x)
            {
                // Subtracts from every hotel with that name; for example, 5 against 12 available
                // leaves 7.
                k.RoomsAvailable = k.RoomsAvailable - a;
                hd.Entry(k).State = EntityState.Modified;
                ViewBag.Message = "Rooms are allocated.";
                ViewBag.Message2 = "12";


            }




            // One SaveChanges after the loop commits every changed hotel together.
            hd.SaveChanges();
            return View();
        }

        public ActionResult checkbooking2()
        {
            string code = Request["secretcode"];

            // Matches the code exactly and takes the first hit; a miss reuses the checkbooking
            // view with a message.
            reserve booking = re.reserves.Where(model => model.secretcode.Equals(code)).FirstOrDefault();
            if (booking != null)
            {

                return View(booking);
            }
            else
            {
                ViewBag.Message = "Wrong information.Please provide again.";
                return View("checkbooking");
            }
        }

        public ActionResult checkbooking()
        {


            return View();
        }


        public ActionResult editing()
        {


            return View();
        }


        [Admin]
        public ActionResult adddata()
        {
            ViewBag.Message = null;
            string country = Request["country"];
            string city = Request["city"];
            string hotelname = Request["HotelName"];
            string noofrooms = Request["NOOFROOMS"];
            string availableRooms = Request["AVAILABEROOM"];
            // Both counts must be numeric, or int.Parse throws before the hotel is built.
            int a = int.Parse(noofrooms);
            int k = int.Parse(availableRooms);

            Hotel s = new Hotel();
            s.name = hotelname;
            s.country = country;
            s.noOfRooms = a;
            s.RoomsAvailable = k;
            s.city = city;

            hd.Hotels.Add(s);
            hd.SaveChanges();

            ViewBag.Message = "Successfully added";

            // ViewBag.Message is set before a redirect, which ViewBag does not survive.
            return RedirectToAction("admin");
        }

        public ActionResult addrooms()
        {
            return View();
        }

        [Admin]
        public ActionResult changed()
        {
            string hotelname = Request["hotelname"];
            string s = Request["editrooms"];
            int a = int.Parse(s);
            // Sets the available count outright rather than subtracting as AddRooms does; an
            // unknown name leaves x null.
            var x = hd.Hotels.Where(model => model.name.Equals(hotelname)).FirstOrDefault();

            x.RoomsAvailable = a;
            hd.Entry(x).State = EntityState.Modified;
            hd.SaveChanges();


            return RedirectToAction("admin");
        }


        [HttpPost]
        // rooming function
        public ActionResult front(int id)
        {
           string hotelname = Request["hotelname"];
            string s = Request["selectroom"];
            string code = Request["secretnumber"];

            // The requested room count must parse as an integer or the action throws.
            int a = int.Parse(s);
            var x = hd.Hotels.Where(model => model.name.Equals(hotelname));
            foreach(var k in x)
            {
                // For example, 3 requested against 2 available gives the shortage message and no
                // booking, while 3 against 5 leaves 2 and records a booking.
                if (k.RoomsAvailable < a)
                {
                    ViewBag.Message = "Rooms are less in number then your required.";
                }
                else
                {
                    k.RoomsAvailable = k.RoomsAvailable - a;
                    hd.Entry(k).State = EntityState.Modified;
                    ViewBag.Message = "Rooms are allocated.";
                    ViewBag.Message2 = "12";

                    reserve booking = new reserve();
                    booking.secretcode = code;
                    booking.hotel = hotelname;
                    booking.rooms = a;




                    re.reserves.Add(booking);
                    // The booking is saved at once in the re context, while the room decrement
                    // waits for hd.SaveChanges below, so the two are separate saves.
                    re.SaveChanges();

                }

            }





            // Commits the room decrements made inside the loop, if any hotel had enough rooms.
            hd.SaveChanges();
            return View();
        }

    }
}
