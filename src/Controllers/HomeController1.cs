/*
 * Handles the Index action by rendering the view named after it, with no model.
 */
using Microsoft.AspNetCore.Mvc;

namespace BookStore.Controllers
{
    public class HomeController1 : Controller
    {
        public IActionResult Index()
        {
            return View();
        }
    }
}
