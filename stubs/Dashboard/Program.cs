// Stand-in for the dashboard server, which can't be had here: it prints each subscription log posted to it.
var app = WebApplication.CreateBuilder(args).Build();
app.MapPost("/SubscriptionLog/CreatefromAPI", (SubscriptionLog log) =>
{
    Console.WriteLine($"phone {log.SubscriberPhone}, service {log.ServiceId}, status {log.Status}");
    return Results.Ok();
});
app.Run();

record SubscriptionLog(string? SubscriberPhone, string? ServiceId, bool Status);
