// Stand-in for the site's sign-in service: a cookie sign-in with an e-mail claim and no password.
// GET /login shows a one-field form (or signs in straight away with ?email=), GET /logout signs out.
using System.Net;
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;

namespace SignIn
{
    public static class SignInEndpoints
    {
        public static IEndpointRouteBuilder MapSignIn(this IEndpointRouteBuilder app)
        {
            app.MapGet("/login", async (HttpContext context, string email, string returnUrl) =>
            {
                returnUrl = LocalUrl(returnUrl) ?? LocalUrl(context.Request.Headers.Referer.ToString(), context.Request.Host.Value) ?? "/";
                if (string.IsNullOrWhiteSpace(email) || !email.Contains('@'))
                {
                    return Results.Content(Form(returnUrl, email != null), "text/html; charset=utf-8");
                }
                var identity = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Email, email.Trim()), new Claim(ClaimTypes.Name, email.Trim()) },
                    CookieAuthenticationDefaults.AuthenticationScheme);
                await context.SignInAsync(CookieAuthenticationDefaults.AuthenticationScheme, new ClaimsPrincipal(identity));
                return Results.Redirect(returnUrl);
            });
            app.MapGet("/logout", async (HttpContext context) =>
            {
                await context.SignOutAsync(CookieAuthenticationDefaults.AuthenticationScheme);
                return Results.Redirect("/");
            });
            return app;
        }

        /// <summary>A path on this site, from a path or from an absolute address on this host; otherwise null.</summary>
        private static string LocalUrl(string url, string host = null)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            if (host != null && Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.Authority == host && uri.AbsolutePath != "/login")
            {
                return uri.PathAndQuery;
            }
            return url.StartsWith('/') && !url.StartsWith("//") ? url : null;
        }

        private static string Form(string returnUrl, bool invalid) =>
            "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Đăng nhập / Login</title></head><body>" +
            "<form method=\"get\" action=\"/login\"><label>E-mail <input type=\"email\" name=\"email\" required></label>" +
            $"<input type=\"hidden\" name=\"returnUrl\" value=\"{WebUtility.HtmlEncode(returnUrl)}\">" +
            "<button type=\"submit\">Đăng nhập / Login</button></form>" +
            (invalid ? "<p role=\"alert\">Hãy nhập một địa chỉ e-mail. / Please enter an e-mail address.</p>" : "") +
            "</body></html>";
    }
}
