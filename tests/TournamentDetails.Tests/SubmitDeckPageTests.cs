/*
 * Exercises the deck-submission page reached from a QR code: loading, taking back persisted
 * prerender state, registering by QR, the deck editor, file imports, reusing earlier decks and the
 * card dialog. RenderSubmitDeck navigates to the page's URL with FromQrCode=true before rendering
 * with the same id, gameplay and slug, so the query flag is in place when the component starts.
 * Tests that need the editor use OpenEditorByQrCode, which registers the user on tournament 5 and
 * opens the editor. The tests check results both in the markup and by reading decks and duelists
 * back from the services.
 */
using Bunit;
using InterfaceService.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Xunit;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.gRPCService;

namespace TournamentDetails.Tests;

/// <summary>The deck-submission page reached by QR code, through its own methods.</summary>
public class SubmitDeckPageTests : PageTest
{
    private IRenderedComponent<TournamentDetailsSubmitDeck> RenderSubmitDeck(int id, string gameplay = "duel-links")
    {
        // This navigation has to come before Render. The path repeats the parameters passed below
        // so that the URL and the parameters agree.
        Service<NavigationManager>().NavigateTo($"/gameplay/{gameplay}/tournament/submit-deck/{id}/sample?FromQrCode=true");
        return Render<TournamentDetailsSubmitDeck>(p => p.Add(c => c.id, id).Add(c => c.gameplay, gameplay).Add(c => c.slug, "sample"));
    }

    private async Task<IRenderedComponent<TournamentDetailsSubmitDeck>> OpenEditorByQrCode()
    {
        SignIn("carol@example.com");
        var page = RenderSubmitDeck(5);
        // On tournament 5, rendering alone registers the user, so the submit button is there to
        // click.
        await ClickButton(page, "Nộp deck để tham gia");
        // Waiting for card images makes sure the editor's card list has loaded before any card is
        // clicked.
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll(".col-3.text-center img")));
        return page;
    }

    [Fact]
    public async Task Loading_ShowsTheTournamentAndAFinishedOnesResultLink()
    {
        var open = RenderSubmitDeck(1);
        open.WaitForAssertion(() => Assert.Contains("Spring Cup", open.Find("h2").TextContent));
        Assert.Contains("Đang diễn ra/Đang mở đăng ký", open.Markup);
        Assert.Contains("Chế độ chơi: Swiss System", open.Markup);
        Assert.Contains("Side Deck: Cho phép sử dụng", open.Markup);
        Assert.Contains("Best of 3, 40 minutes a round.", open.Markup);

        // A finished tournament links to its statistics page under its own gameplay and slug.
        var finished = RenderSubmitDeck(3, "master-duel");
        finished.WaitForAssertion(() => Assert.Contains("Kết thúc", finished.Markup));
        Assert.Contains(": Round Robin", finished.Markup);
        Assert.Equal("/gameplay/master-duel/tournament/statistics/3/sample", finished.Find("a.btn-primary").GetAttribute("href"));
    }

    [Fact]
    public async Task InteractiveRender_TakesBackThePrerenderedState()
    {
        // Saves prerender state under the keys the page reads. The heading below still shows the
        // loaded Spring Cup, while the title is built from the persisted objects.
        var persisted = new TournamentDetailsPage { Tournaments = new Tournaments { Id = 1, Name = "Persisted Cup", TournamentsType = new TournamentsType { Name = "Open", GameplayTypeId = 2 } } };
        PersistentState.Persist("tournamentDetailsPage", persisted);
        PersistentState.Persist("CurrentGameplay", new GameplayTypeV2 { Name = "Persisted Gameplay", Slug = "duel-links" });

        var page = RenderSubmitDeck(1);

        page.WaitForAssertion(() => Assert.Contains("Spring Cup", page.Find("h2").TextContent));
        // Title traced: the type name Open, then the tournament name Persisted Cup, then the
        // gameplay name after the bar.
        Assert.Equal("Chi tiết giải đấu Open Persisted Cup | Persisted Gameplay", page.Instance.Title);
    }

    [Fact]
    public async Task QrCode_RegistersTheUserWhereTheTournamentTakesIt()
    {
        SignIn("carol@example.com");

        // No button is clicked. Rendering tournament 5 with the QR flag registers the signed-in
        // user, which the service lookup below confirms.
        var page = RenderSubmitDeck(5);

        page.WaitForAssertion(() => Assert.Contains("Nộp deck để tham gia", page.Markup));
        var registered = await Service<ITournamentService>().GetTournamentTeamAndDuelistModel(5);
        Assert.Contains(registered.Duelist, c => c.CustomUser.Username == "carol");
    }

    [Fact]
    public async Task QrCode_OnATournamentWithoutIt_LinksToTheDetailsPage()
    {
        SignIn("carol@example.com");

        // Tournament 1 does not take QR registration, so the page links to the normal details
        // route and leaves the user unregistered.
        var page = RenderSubmitDeck(1);

        page.WaitForAssertion(() => Assert.Contains("Giải không hổ trợ đăng kí bằng mã QR.", page.Markup));
        Assert.Equal("/gameplay/duel-links/tournament/details/1/sample", page.Find("h6 a").GetAttribute("href"));
        Assert.DoesNotContain((await Service<ITournamentService>().GetTournamentTeamAndDuelistModel(1)).Duelist, c => c.CustomUser.Username == "carol");
    }

    [Fact]
    public async Task SignedOut_ShowsTheLoginLink()
    {
        var page = RenderSubmitDeck(5);

        page.WaitForAssertion(() => Assert.Equal("/login", page.Find("a.btn-info").GetAttribute("href")));
    }

    [Fact]
    public async Task SubmitDeck_SavesAndAttachesIt()
    {
        var page = await OpenEditorByQrCode();
        // Three copies of each of seven cards make 21.
        foreach (var name in new[] { "Ember Drake", "Tide Serpent", "Stone Sentinel", "Gale Harpy", "Flame Surge", "Mystic Tide", "Mirror Trap" })
        {
            await ClickListCard(page, name, 3);
        }
        // A fourth Ember Drake click still leaves Main Deck (21), so the editor stops at three
        // copies of a card.
        await ClickListCard(page, "Ember Drake");
        Assert.Contains("Main Deck (21)", page.Markup);

        await ClickButton(page, "Tạo Deck");

        page.WaitForAssertion(() => Assert.Contains("Chỉnh sửa deck đã nộp", page.Markup));
        var duelist = (await Service<ITournamentService>().GetTournamentTeamAndDuelistModel(5)).Duelist.Single(c => c.CustomUser.Username == "carol");
        // The created deck is attached to the user's duelist entry and read back through its
        // DeckId.
        Assert.Equal(21, (await Service<IDeckService>().GetDeckById(duelist.DeckId)).CardIDList.Count);
    }

    [Fact]
    public async Task ImportYdkThenEdo_EachReplacesTheEditorsCards()
    {
        var page = await OpenEditorByQrCode();

        // The YDK parser keeps the extra-deck id 1022 in Main, but the editor splits it out by
        // type into Main Deck (2) and Extra Deck (1).
        page.FindComponents<InputFile>()[0].UploadFiles(InputFileContent.CreateFromText("#main\n1001\n1001\n1022\n!side\n1017\n", "deck.ydk"));
        page.WaitForAssertion(() => Assert.Contains("Main Deck (2)", page.Markup));
        Assert.Contains("Extra Deck (1)", page.Markup);
        Assert.Contains("Side Deck (1)", page.Markup);
        // The EDO import replaces every current card. The unknown name is dropped, so only three
        // Flame Surge copies remain and the extra and side sections are gone.
        page.FindComponents<InputFile>()[1].UploadFiles(InputFileContent.CreateFromText("Main Deck:\n3 Flame Surge\nUnknown Card\n", "deck.txt"));

        page.WaitForAssertion(() => Assert.Contains("Main Deck (3)", page.Markup));
        Assert.DoesNotContain("Extra Deck (", page.Markup);
        Assert.DoesNotContain("Side Deck (", page.Markup);
    }

    [Fact]
    public async Task EditSubmittedDeck_StoresTheChange()
    {
        SignIn("bob@example.com");
        var page = RenderSubmitDeck(1);
        await ClickButton(page, "Chỉnh sửa deck đã nộp");
        page.WaitForAssertion(() => Assert.Contains("Main Deck (20)", page.Markup));
        Assert.Contains("Side Deck (3)", page.Markup);

        // The first minus button removes one copy and the two Iron Golem clicks add two, so 20 − 1
        // + 2 gives 21 main cards. The stored check leaves out ids 1022 and 1023.
        await page.FindAll("button.btn-secondary").First(c => c.TextContent == "-").ClickAsync(new MouseEventArgs());
        await ClickListCard(page, "Iron Golem", 2);
        await ClickButton(page, "Lưu Deck");

        page.WaitForAssertion(() => JSInterop.VerifyInvoke("UserAddDeck"));
        Assert.Equal(21, (await Service<IDeckService>().GetDeckById(1)).CardIDList.Count(c => c != 1022 && c != 1023));
    }

    [Fact]
    public async Task EditSubmittedDeck_InARushTournament_OffersRushCards()
    {
        // Carol is first registered in rush tournament 4 with a three-card rush deck, so the
        // editor should list rush cards such as Rush Lancer.
        await GiveCarolASubmittedRushDeck();
        var page = RenderSubmitDeck(4, "rush-duel");

        await ClickButton(page, "Chỉnh sửa deck đã nộp");

        page.WaitForAssertion(() => Assert.Contains("Main Deck (3)", page.Markup));
        Assert.Contains(page.FindAll(".col-3.text-center img"), c => c.GetAttribute("alt") == "Rush Lancer");
    }

    [Fact]
    public async Task ReuseOldDeck_PagesAndAttachesACopy()
    {
        await AddEarlierDecksOfBob();
        SignIn("bob@example.com");
        var page = RenderSubmitDeck(1);
        await ClickButton(page, "Chỉnh sửa deck đã nộp");
        await ClickButton(page, "Sử dụng lại Deck cũ");
        // 15 earlier decks at 7 a page give 3 pages, shown as 1 / 3.
        page.WaitForAssertion(() => Assert.Contains("1 / 3", page.Find(".page-link-static").TextContent));

        await page.FindAll("a.page-link").First(c => c.TextContent.Contains("Trang cuối")).ClickAsync(new MouseEventArgs());
        page.WaitForAssertion(() => Assert.Contains("3 / 3", page.Find(".page-link-static").TextContent));
        Assert.Contains("Đã chọn", page.Find(".tooltip-special").TextContent);
        // The marked deck on the last page is expected to show 20 card images in its first row.
        Assert.Equal(20, page.Find(".tooltip-special .col-md > div.row").QuerySelectorAll("img").Length);
        await page.FindAll("a.page-link").First(c => c.TextContent.Contains("Trang đầu")).ClickAsync(new MouseEventArgs());
        // Using the first page's deck attaches a copy that holds only card 1001. The copy gets its
        // own id, 17.
        await ClickButton(page, "Sử dụng");

        page.WaitForAssertion(() => JSInterop.VerifyInvoke("UserAddDeck"));
        var bob = (await Service<ITournamentService>().GetTournamentTeamAndDuelistModel(1)).Duelist.Single(c => c.CustomUser.Username == "bob");
        Assert.Equal(new List<int> { 1001 }, (await Service<IDeckService>().GetDeckById(bob.DeckId)).CardIDList);
        Assert.Equal(17, bob.DeckId);
    }

    [Fact]
    public async Task CardDialog_OpensOnANarrowScreenAndCloses()
    {
        // A GetScreenWidth result of 500 makes this a narrow screen, where clicking the card view
        // opens a dialog.
        JSInterop.Setup<double>("GetScreenWidth").SetResult(500);
        var page = await OpenEditorByQrCode();
        await ClickListCard(page, "Abyss Knight");

        // The dialog that opens shows the clicked card's type, here XYZ Monster. The close button
        // then removes it.
        await page.Find("div.row:has(> div.col > .card-view)").ClickAsync(new MouseEventArgs());

        page.WaitForAssertion(() => Assert.Contains("XYZ Monster", page.Find(".card-modal").TextContent));
        await page.FindAll("button").First(c => c.TextContent == "Đóng").ClickAsync(new MouseEventArgs());
        page.WaitForAssertion(() => Assert.DoesNotContain("Thông tin lá bài", page.Markup));
    }
}
