/*
 * Starts an interactive server-rendered Razor component app for the tournament details page.
 * Sign-in uses cookies, and sign-in challenges redirect to /login. The root path redirects to one
 * fixed tournament details URL.
 */
using Microsoft.AspNetCore.Authentication.Cookies;
using SignIn;
using TournamentDetails;
using TournamentDetails.Services;

var builder = WebApplication.CreateBuilder(args);
// Serves the packages' and the framework's static files from the build output, as `dotnet run` starts it.
builder.WebHost.UseStaticWebAssets();

builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme)
    .AddCookie(options => options.LoginPath = "/login");
builder.Services.AddAuthorization();
builder.Services.AddCascadingAuthenticationState();
builder.Services.AddTournamentDetails();

var app = builder.Build();

app.MapStaticAssets();
app.UseAuthentication();
app.UseAuthorization();
// Antiforgery has to come after authentication and authorization in the pipeline and before the
// component endpoints are mapped.
app.UseAntiforgery();

app.MapSignIn();
app.MapGet("/", () => Results.Redirect("/gameplay/duel-links/tournament/details/1/spring-cup"));
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();

app.Run();

public partial class Program
{
}
