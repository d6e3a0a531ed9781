using System.Security.Claims;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TournamentDetails.Services;

namespace TournamentDetails.Tests;

/// <summary>
/// A bUnit context joined as the program joins it: the program's service registration over the stand-ins,
/// with bUnit's authorization, persisted state and JS runtime in place of the browser's.
/// </summary>
public abstract class PageTest : BunitContext
{
    protected readonly BunitAuthorizationContext Authorization;
    protected readonly BunitPersistentComponentState PersistentState;

    protected PageTest()
    {
        Services.AddTournamentDetails();
        Authorization = AddAuthorization();
        PersistentState = AddBunitPersistentComponentState();
        JSInterop.Mode = JSRuntimeMode.Loose;
    }

    protected void SignIn(string email)
    {
        Authorization.SetAuthorized(email);
        Authorization.SetClaims(new Claim(ClaimTypes.Email, email));
    }

    protected T Service<T>() => Services.GetRequiredService<T>();

    /// <summary>Clicks the first button whose text contains the given text.</summary>
    protected static void ClickButton<T>(IRenderedComponent<T> page, string text) where T : IComponent =>
        page.FindAll("button").First(c => c.TextContent.Contains(text)).Click();

    protected IRenderedComponent<TournamentDetails> RenderDetails(int id, string gameplay = "duel-links", string slug = "sample") =>
        Render<TournamentDetails>(p => p.Add(c => c.id, id).Add(c => c.gameplay, gameplay).Add(c => c.slug, slug));
}
