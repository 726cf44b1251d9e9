/*
 * Runs the app in-process on a new temporary SQLite file for each test, with
 * AddSubscriptionFromAPI pointed at a local HttpListener that records the
 * DashboardSubscriptionRequest bodies posted to it. Tests call /IVR/notifi with MSISDN and STATUS,
 * then read users through a new scope and compare the recorded posts. One test points the setting
 * at a port with nothing listening to make the call fail, and one checks that the Home pages
 * render.
 */
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using QAMARI.DAL;
using QAMARI.DTO;
using QAMARI.Models;
using Xunit;

namespace QAMARI.Tests
{
    public class Tests
    {
        /// <summary>
        /// Filled by the background loop in Listen and read by tests after their requests return.
        /// </summary>
        readonly List<DashboardSubscriptionRequest> posts = new();

        /// <summary>
        /// Each call gets a new temp file name, so every test starts on an empty database created
        /// at startup.
        /// </summary>
        static WebApplicationFactory<Program> Start(string dashboard) =>
            new WebApplicationFactory<Program>().WithWebHostBuilder(b => b
                .UseSetting("ConnectionStrings:QamariContext", $"Data Source={Path.GetTempFileName()}")
                .UseSetting("AddSubscriptionFromAPI", dashboard));

        /// <summary>
        /// A new scope gives a new context, so the query reads the saved rows rather than cached
        /// entities.
        /// </summary>
        static List<User> Users(WebApplicationFactory<Program> app)
        {
            using var scope = app.Services.CreateScope();
            return scope.ServiceProvider.GetRequiredService<QamariContext>().Users.ToList();
        }

        /// <summary>
        /// Port 0 makes the OS pick an unused port. The socket is then stopped, which frees the
        /// address for a listener or leaves it with nothing listening.
        /// </summary>
        static string FreeAddress()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            string address = $"http://127.0.0.1:{((IPEndPoint)socket.LocalEndpoint).Port}/";
            socket.Stop();
            return address;
        }

        string Listen()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(FreeAddress());
            listener.Start();
            // Handles one request at a time, reads the body with web JSON options and closes the
            // response, which keeps the default 200 status.
            _ = Task.Run(async () =>
            {
                while (true)
                {
                    var context = await listener.GetContextAsync();
                    posts.Add(JsonSerializer.Deserialize<DashboardSubscriptionRequest>(context.Request.InputStream, JsonSerializerOptions.Web));
                    context.Response.Close();
                }
            });
            return listener.Prefixes.First();
        }

        [Fact]
        public async Task SubscribeThenUnsubscribe()
        {
            using var app = Start(Listen());
            var client = app.CreateClient();

            (await client.GetAsync("/IVR/notifi?MSISDN=0912345678&STATUS=ACT-SB")).EnsureSuccessStatusCode();
            Assert.True(Assert.Single(Users(app), u => u.Phone == "249912345678").Status);

            (await client.GetAsync("/IVR/notifi?MSISDN=249912345678&STATUS=RCL-BL")).EnsureSuccessStatusCode();
            Assert.False(Assert.Single(Users(app)).Status);

            // ACT-SB posts true and RCL-BL posts false, in that order, both with the normalized
            // phone.
            Assert.Equal(new[] { true, false }, posts.Select(p => p.Status));
            Assert.All(posts, p => Assert.Equal(("249912345678", "00000000-0000-0000-0000-000000000000"), (p.SubscriberPhone, p.ServiceId)));
        }

        [Fact]
        public async Task OtherStatusInEveryPhoneFormCreatesOneUnsubscribedUser()
        {
            using var app = Start(Listen());
            var client = app.CreateClient();

            // The encoded forms decode to a '+' and to surrounding spaces. All six normalize to
            // one phone, so only one user is created.
            foreach (string msisdn in new[] { "0912345678", "912345678", "%2B249912345678", "00249912345678", "+249912345678", "%20249912345678%20" })
                (await client.GetAsync($"/IVR/notifi?MSISDN={msisdn}&STATUS=NEW")).EnsureSuccessStatusCode();

            var user = Assert.Single(Users(app));
            Assert.Equal(("249912345678", false), (user.Phone, user.Status));
            Assert.Empty(posts);
        }

        [Fact]
        public async Task DashboardDownAnswers500AndKeepsStatus()
        {
            using var app = Start(FreeAddress());

            var response = await app.CreateClient().GetAsync("/IVR/notifi?MSISDN=0912345678&STATUS=ACT-SB");

            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Equal("An unexpected error occurred.", JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement.GetProperty("message").GetString());
            // The user row is kept, but its status stays false when the dashboard call fails.
            Assert.False(Assert.Single(Users(app)).Status);
        }

        [Fact]
        public async Task PagesRender()
        {
            using var app = Start("");
            var client = app.CreateClient();

            Assert.Contains("<h1>QAMARI</h1>", await client.GetStringAsync("/"));
            Assert.Contains("<h1>Privacy Policy</h1>", await client.GetStringAsync("/Home/Privacy"));
            var error = await client.GetAsync("/Home/Error");
            error.EnsureSuccessStatusCode();
            Assert.Matches("Request ID: <code>.+</code>", await error.Content.ReadAsStringAsync());
            Assert.True(error.Headers.CacheControl.NoStore);
        }
    }
}
