/*
 * Takes subscription status callbacks over GET at IVR/notifi, stores each subscriber's active flag
 * and mirrors it to a dashboard endpoint. The service normalizes the incoming number, then looks
 * up the user or creates one. STATUS then selects true, false or no change. For a recognized code
 * the dashboard POST runs before the database update, and the reply is an empty 200 in every case.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QAMARI.DAL;
using QAMARI.DTO;
using QAMARI.Interfaces;
using QAMARI.Models;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;

namespace QAMARI.Controllers
{
    [ApiController]
    [Route("[controller]")]
    public class IVRController : Controller
    {
        private readonly IUserService _userService;
        private readonly ILogger<HomeController> _logger;
        private readonly string ServiceId = "00000000-0000-0000-0000-000000000000";
        private readonly string AddSubscriptionFromAPI = "http://203.0.113.10:81/SubscriptionLog/CreatefromAPI";
        /// <summary>
        /// One static client is shared across requests, since the framework builds a new controller
        /// instance per request.
        /// </summary>
        static readonly HttpClient client = new HttpClient();
        public IVRController(ILogger<HomeController> logger, IUserService userService, IConfiguration configuration)
        {
            _logger = logger;
            _userService = userService;
            // A configured AddSubscriptionFromAPI value replaces the built-in endpoint; with no
            // setting the default is kept.
            AddSubscriptionFromAPI = configuration["AddSubscriptionFromAPI"] ?? AddSubscriptionFromAPI;
        }

        [HttpGet("notifi")]
        [Produces("text/plain")]
        public async Task<ActionResult> Notification(string MSISDN, string STATUS)
        {
            string phone = _userService.getPhone249(MSISDN);

            User? user = _userService.GetUserByPhone(phone)??await _userService.CreateUserByPhone(phone);
            switch (STATUS)
            {
                case "ACT-SB":
                case "FSC-BL":
                case "RSC-BL":
                    user.Status = true;
                    await SendToDashboard(phone, true);
                    await _userService.UpdateUser(user);
                    break;
                case "BLD-SB":
                case "FFL-BL":
                case "RCL-BL":
                    user.Status = false;
                    await SendToDashboard(phone, false);
                    await _userService.UpdateUser(user);
                    break;
                // Any other STATUS, including a missing one, leaves the flag unchanged, though an
                // unknown phone has already produced a new user above.
                default:
                    break;
            }

            return Ok();
        }

        private async Task SendToDashboard(string phone, bool status)
        {
            DashboardSubscriptionRequest request = new DashboardSubscriptionRequest
            {
                ServiceId = ServiceId,
                SubscriberPhone = phone,
                Status = status
            };
            (await client.PostAsJsonAsync(AddSubscriptionFromAPI, request)).Dispose();
        }
    }
}
