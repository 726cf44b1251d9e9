/*
 * Sets up MVC, a SQLite-backed QamariContext and a scoped IUserService, creates the database
 * schema if it is absent, then puts the exception-handling middleware ahead of the default
 * controller route.
 */
using Microsoft.EntityFrameworkCore;
using QAMARI.DAL;
using QAMARI.Interfaces;
using QAMARI.Middlewares;
using QAMARI.Services;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllersWithViews();
builder.Services.AddDbContext<QamariContext>(options => options.UseSqlite(builder.Configuration.GetConnectionString("QamariContext")));
builder.Services.AddScoped<IUserService, UserService>();

var app = builder.Build();
using (var scope = app.Services.CreateScope())
{
    // The context is registered as scoped, so a scope is needed here to resolve it outside a
    // request.
    scope.ServiceProvider.GetRequiredService<QamariContext>().Database.EnsureCreated();
}
app.UseMiddleware<GlobalExceptionHandelingMeddleware>();
app.MapDefaultControllerRoute();
app.Run();
