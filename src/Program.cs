/*
 * Configures MVC with an MvcContractContext on SQLite, reading the connection string from
 * configuration. It creates the schema at startup if it is absent and routes the root URL to the
 * contracts list.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddControllersWithViews();
builder.Services.AddDbContext<MvcContractContext>(options =>
    options.UseSqlite(builder.Configuration.GetConnectionString("MvcContractContext")));

var app = builder.Build();

// The context is scoped, so it is resolved inside a temporary scope.
using (var scope = app.Services.CreateScope())
{
    scope.ServiceProvider.GetRequiredService<MvcContractContext>().Database.EnsureCreated();
}

app.UseStaticFiles();
app.MapControllerRoute(
    name: "default",
    pattern: "{controller=Contracts}/{action=Index}/{id?}");

app.Run();
