/*
 * Renders the tournament page reached by a Guid string rather than an id and slug, and checks what
 * it shows and does for signed-out and signed-in users. Each test builds its Guid with GuidOf,
 * renders through RenderGuidPage, then clicks through the base class's ClickButton, which waits
 * for the button and awaits its handler. The first check after a render or a click uses
 * WaitForAssertion because the page loads and saves asynchronously; the checks after it read the
 * markup once it has settled. Some tests also read the services back to confirm that the page's
 * changes were stored.
 */
using Bunit;
using InterfaceService.Services;
using Radzen.Blazor;
using ShareComponent.Shared;
using Microsoft.AspNetCore.Components.Web;
using Xunit;
using ZENRETIA2.Shared;

namespace TournamentDetails.Tests;

/// <summary>The tournament page reached by its Guid.</summary>
public class GuidPageTests : PageTest
{
    /// <summary>
    /// Passes only the Guid, so the page has to find the tournament from that one value.
    /// </summary>
    private IRenderedComponent<TournamentsDetailsPage> RenderGuidPage(string guid) =>
        Render<TournamentsDetailsPage>(p => p.Add(c => c.Guid, guid));

    /// <summary>
    /// Puts the id into the last digit of an otherwise zero Guid, so 1 gives ...000000000001. Only
    /// a single-digit id keeps the 12-character last group, because 12 would make it 13 characters
    /// long.
    /// </summary>
    private static string GuidOf(int id) => $"00000000-0000-0000-0000-00000000000{id}";

    [Fact]
    public async Task Header_ShowsTheTournamentTheGuideAndItsDuelists()
    {
        var page = RenderGuidPage(GuidOf(1));

        page.WaitForAssertion(() => Assert.Equal("Spring Cup", page.Find("h3").TextContent));
        // Expects the stored relative banner path with the CDN storage prefix added, the form that
        // GetCDNLink gives for a relative path.
        Assert.Contains("url('https://cdn.example/storage/Tournament/spring-banner.png')", page.Find(".bg-size-cover").GetAttribute("style"));
        Assert.Contains("Check in 15 minutes before the start.", page.Find("i").TextContent);
        Assert.Contains("Bởi Alice", page.Markup);
        Assert.Contains("1/11/2026", page.Markup);
        Assert.Contains("1 người chơi đăng kí", page.Markup);
        Assert.Contains("Register, then submit your deck before round 1.", page.Markup);
        // Each duelist entry links to that duelist's page by the duelist's Guid.
        Assert.Equal("/meta-duelist/20000000-0000-0000-0000-000000000001", page.Find(".single-product a").GetAttribute("href"));
    }

    [Fact]
    public async Task TeamTournament_ListsTeamsAndHasNoBackgroundWithoutALink()
    {
        // Tournament 2 is a team tournament, so each entry is a team with a team link. With no
        // banner, the background block is left out entirely.
        var page = RenderGuidPage(GuidOf(2));

        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll(".single-product").Count));
        Assert.Equal("/team/10000000-0000-0000-0000-000000000002", page.FindAll(".single-product a")[0].GetAttribute("href"));
        Assert.Empty(page.FindAll(".bg-size-cover"));
    }

    [Theory]
    [InlineData("00000000-0000-0000-0000-000000000099")]
    [InlineData("not-a-guid")]
    public async Task UnknownGuid_ShowsTheEmptyTournamentWithoutAnError(string guid)
    {
        // Both a well-formed unknown Guid and a string that does not parse are expected to give
        // the same empty page, with an empty heading and no error.
        var page = RenderGuidPage(guid);

        page.WaitForAssertion(() => Assert.Contains("Chưa có người chơi", page.Markup));
        Assert.Equal("", page.Find("h3").TextContent);
    }

    [Fact]
    public async Task SignedIn_RegistersSubmitsAndListsTheShownGameplays()
    {
        SignIn("carol@example.com");
        var page = RenderGuidPage(GuidOf(1));
        // Registering first is what makes the submit-deck button appear.
        await ClickButton(page, "Đăng kí tham gia");

        await ClickButton(page, "Nộp deck để tham gia");

        page.WaitForAssertion(() => Assert.Contains("Tạo hoặc chỉnh sửa deck", page.Markup));
        // FindComponent takes the first int dropdown, which here is expected to list three
        // gameplays.
        Assert.Equal(3, page.FindComponent<RadzenDropDown<int>>().Instance.Data.Cast<object>().Count());
        Assert.Contains("Rút khỏi giải", page.Markup);
    }

    [Fact]
    public async Task DeckEditor_ShowsTheDeckRemovesOneCopyAndSaves()
    {
        SignIn("bob@example.com");
        var page = RenderGuidPage(GuidOf(1));
        await ClickButton(page, "Chỉnh sửa deck đã nộp");
        // Bob's submitted deck is expected to show 22 cards in the editor. The editor stays hidden
        // by its inline style until OpenDeckEditor is called through JS interop.
        page.WaitForAssertion(() => Assert.Equal(22, page.FindAll("#deck-editor .image-container").Count));
        Assert.Contains("display:none", page.Find("#deck-editor").GetAttribute("style"));
        Assert.NotNull(page.FindComponent<AutoComplete>());
        // A card image opens its modal through a JS handler named in the onclick attribute, so the
        // test checks the attribute, not a Blazor event.
        Assert.Equal("OpenModalCard(1001)", page.Find("#deck-editor img").GetAttribute("onclick"));

        await ClickButton(page, "Tạo hoặc chỉnh sửa deck");
        JSInterop.VerifyInvoke("OpenDeckEditor");
        // Removing the last card takes out one copy, so the count goes from 22 to 21. The editor's
        // final button then saves.
        await page.FindAll("#deck-editor .image-container").Last().QuerySelector(".remove-svg").ClickAsync(new MouseEventArgs());
        Assert.Equal(21, page.FindAll("#deck-editor .image-container").Count);
        await page.FindAll("#deck-editor button").Last().ClickAsync(new MouseEventArgs());

        page.WaitForAssertion(() => JSInterop.VerifyInvoke("UserAddDeck"));
        // Reads the deck back from IDeckService to confirm that the save reached storage.
        Assert.Equal(21, (await Service<IDeckService>().GetDeckById(1)).CardIDList.Count);
    }

    [Fact]
    public async Task HandTest_ShowsTheDeckListsAndDrawsFromThem()
    {
        SignIn("bob@example.com");
        var page = RenderGuidPage(GuidOf(1));
        await ClickButton(page, "Chỉnh sửa deck đã nộp");

        page.WaitForAssertion(() => Assert.Equal(22, page.FindAll(".hands-test .deck img").Count));
        Assert.Equal(3, page.FindAll(".hands-test .side-deck img").Count);
        // DrawHand is expected to get 5 as its second argument, the number of cards to draw.
        page.WaitForAssertion(() => Assert.Equal(5, JSInterop.VerifyInvoke("DrawHand").Arguments[1]));
    }

    [Fact]
    public async Task ReuseOldDecks_PagesThroughTheEarlierDecks()
    {
        // 15 decks at 7 a page give 3 pages. The » button goes to the last page, so one click
        // moves from 1 / 3 to 3 / 3.
        await AddEarlierDecksOfBob();
        SignIn("bob@example.com");
        var page = RenderGuidPage(GuidOf(1));
        await ClickButton(page, "Sử dụng lại Deck cũ");

        page.WaitForAssertion(() => Assert.Contains("1 / 3", page.Markup));
        await ClickButton(page, "»");

        page.WaitForAssertion(() => Assert.Contains("3 / 3", page.Markup));
        Assert.DoesNotContain("Sử dụng lại Deck cũ", page.Markup);
    }

    [Fact]
    public async Task TeamTournament_RegisterOpensCreateTeamWhichMakesTheUsersTeam()
    {
        SignIn("gina@example.com");
        var page = RenderGuidPage(GuidOf(2));
        await ClickButton(page, "Đăng kí tham gia");

        await ClickButton(page, "Tạo đội");

        page.WaitForAssertion(() => Assert.Contains("Bạn đã đăng kí", page.Markup));
        var teams = await Service<ITournamentService>().GetTournamentTeamAndDuelistModel(2);
        // The user who just created a team is expected to be the only duelist tied to the newest
        // competitor, found as the last one in the list.
        Assert.Equal("gina", teams.Duelist.Single(c => c.CompetitorId == teams.Competitor.Last().Id).CustomUser.Username);
    }
}
