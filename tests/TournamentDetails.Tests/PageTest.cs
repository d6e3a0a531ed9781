using System.Security.Claims;
using Bunit;
using Bunit.TestDoubles;
using InterfaceService.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using TournamentDetails.Services;
using Xunit;
using ZENRETIA2.Shared;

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

    /// <summary>Waits for a button whose text contains the given text, clicks it and awaits its handler.</summary>
    protected static Task ClickButton<T>(IRenderedComponent<T> page, string text) where T : IComponent
    {
        page.WaitForAssertion(() => Assert.Contains(page.FindAll("button"), c => c.TextContent.Contains(text)));
        return page.FindAll("button").First(c => c.TextContent.Contains(text)).ClickAsync(new MouseEventArgs());
    }

    /// <summary>Gives bob (user 2) 13 more earlier duel-links tournament decks: 15 in all, 3 pages of 7.</summary>
    protected async Task AddEarlierDecksOfBob()
    {
        for (int i = 0; i < 13; i++)
        {
            await Service<IDeckService>().AddDeck(new Deck { CustomUserId = 2, GameplayTypeId = 2, IsNotEditable = true, CardIDList = new List<int> { 1001 } });
        }
    }

    /// <summary>Registers carol on the rush-duel tournament (4) with a submitted deck of rush cards.</summary>
    protected async Task GiveCarolASubmittedRushDeck()
    {
        var carol = await Service<IUserService>().GetSingleUserByEmail("carol@example.com");
        await Service<ITournamentService>().RegisterTournament(new RegisterTournamentModel { TournamentId = 4, CustomUserId = carol.Id });
        var duelist = (await Service<ITournamentService>().GetTournamentTeamAndDuelistModel(4)).Duelist.Single(c => c.CustomUser.Username == "carol");
        duelist.DeckId = await Service<IDeckService>().AddDeck(new Deck { CustomUserId = carol.Id, GameplayTypeId = 3, CardIDList = new List<int> { 2001, 2002, 2006 } });
        await Service<ITournamentService>().EditDuelist(duelist);
        SignIn("carol@example.com");
    }

    /// <summary>Clicks a card of the editor's card list, awaiting each click's handler.</summary>
    protected static async Task ClickListCard<T>(IRenderedComponent<T> page, string name, int times = 1) where T : IComponent
    {
        for (int i = 0; i < times; i++)
        {
            await page.Find($".col-3.text-center img[alt='{name}']").ClickAsync(new MouseEventArgs());
        }
    }

    protected IRenderedComponent<TournamentDetails> RenderDetails(int id, string gameplay = "duel-links", string slug = "sample") =>
        Render<TournamentDetails>(p => p.Add(c => c.id, id).Add(c => c.gameplay, gameplay).Add(c => c.slug, slug));
}
