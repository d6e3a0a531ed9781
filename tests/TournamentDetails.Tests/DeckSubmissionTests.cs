/*
 * Drives the tournament details page through bUnit. Each test signs a user in, renders the page
 * for a tournament id and gameplay slug, and clicks buttons or raises Radzen and InputFile
 * callbacks. It then checks three things: the rendered markup, the JS interop calls, and the
 * duelist and deck rows read back through the tournament and deck services. OpenNewDeckEditor
 * registers carol through the service before rendering, so the page offers deck submission
 * straight away. CarolsDuelist reads her registration back to see which deck id, if any, got
 * attached.
 */
using Bunit;
using InterfaceService.Services;
using Microsoft.AspNetCore.Components.Forms;
using Radzen;
using Radzen.Blazor;
using Microsoft.AspNetCore.Components.Web;
using Xunit;
using ZENRETIA2.Shared;

namespace TournamentDetails.Tests;

/// <summary>Submitting, importing, editing and reusing a deck on the details page.</summary>
public class DeckSubmissionTests : PageTest
{
    /// <summary>
    /// Opens the deck editor for a freshly registered carol and waits until the card list (the
    /// images under .col-3.text-center) has rendered. Callers can then click cards without racing
    /// the page's asynchronous card load. Registration happens before SignIn and RenderDetails so
    /// the first render already sees her as a registered duelist.
    /// </summary>
    private async Task<IRenderedComponent<TournamentDetails>> OpenNewDeckEditor(int tournamentId = 1, string gameplay = "duel-links")
    {
        var carol = await Service<IUserService>().GetSingleUserByEmail("carol@example.com");
        await Service<ITournamentService>().RegisterTournament(new RegisterTournamentModel { TournamentId = tournamentId, CustomUserId = carol.Id });
        SignIn("carol@example.com");
        var page = RenderDetails(tournamentId, gameplay);
        await ClickButton(page, "Nộp deck để tham gia");
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll(".col-3.text-center img")));
        return page;
    }

    /// <summary>
    /// Seven names at three copies each give the 21 main cards of the submit test. Storm Dragon is
    /// added separately and lands in the Extra Deck.
    /// </summary>
    private static readonly string[] MainCards = { "Ember Drake", "Tide Serpent", "Stone Sentinel", "Gale Harpy", "Flame Surge", "Mystic Tide", "Mirror Trap" };

    /// <summary>
    /// Single throws unless carol has exactly one duelist row in that tournament. A stray double
    /// registration would therefore fail the test loudly.
    /// </summary>
    private async Task<Duelist> CarolsDuelist(int tournamentId = 1) =>
        (await Service<ITournamentService>().GetTournamentTeamAndDuelistModel(tournamentId)).Duelist.Single(c => c.CustomUser.Username == "carol");

    /// <summary>
    /// The list starts with 30 cards. Adding 7 × 3 main cards and one Storm Dragon shows Main Deck
    /// (21) and Extra Deck (1), so the count argument of ClickListCard is the number of copies
    /// added. The stored deck then holds 22 ids, meaning CardIDList keeps main and extra cards
    /// together. The editor closes once "Main Deck (" is gone from the markup.
    /// </summary>
    [Fact]
    public async Task SubmitDeck_SavesItAttachesItAndOffersEditing()
    {
        var page = await OpenNewDeckEditor();
        Assert.Contains("Archetype", page.Markup);
        Assert.Contains("Skill", page.Markup);
        Assert.Equal(30, page.FindAll(".col-3.text-center img").Count);

        foreach (var name in MainCards)
        {
            await ClickListCard(page, name, 3);
        }
        await ClickListCard(page, "Storm Dragon");
        Assert.Contains("Main Deck (21)", page.Markup);
        Assert.Contains("Extra Deck (1)", page.Markup);
        await ClickButton(page, "Tạo Deck");

        page.WaitForAssertion(() => Assert.Contains("Chỉnh sửa deck đã nộp", page.Markup));
        var deck = await Service<IDeckService>().GetDeckById((await CarolsDuelist()).DeckId);
        Assert.Equal(22, deck.CardIDList.Count);
        Assert.Equal(1, (await Service<IUserService>().GetSingleUserByEmail("carol@example.com")).DeckCount);
        Assert.DoesNotContain("Main Deck (", page.Markup);
        JSInterop.VerifyInvoke("UserAddDeck");
    }

    /// <summary>
    /// Three main cards are below whatever minimum the page enforces (bob's saved 20-card deck and
    /// the 21-card submit both pass). Saving must only raise UserDeckMissing: the duelist's DeckId
    /// stays 0 and the editor keeps its three cards.
    /// </summary>
    [Fact]
    public async Task TooFewMainCards_SavesNothingAndWarns()
    {
        var page = await OpenNewDeckEditor();
        await ClickListCard(page, "Ember Drake", 3);

        await ClickButton(page, "Tạo Deck");

        page.WaitForAssertion(() => JSInterop.VerifyInvoke("UserDeckMissing"));
        Assert.Equal(0, (await CarolsDuelist()).DeckId);
        Assert.Contains("Main Deck (3)", page.Markup);
    }

    /// <summary>
    /// Four clicks on Ember Drake leave Main Deck (3), so a card is capped at three copies. Nine
    /// clicks each into Extra and Side stop at 8, which shows the section limit. Draw Sense, a
    /// skill, never appears among the deck's .card-view images. Switching the select bar to true
    /// before the last three names sends them to the Side Deck.
    /// </summary>
    [Fact]
    public async Task AddingCards_KeepsTheCopyAndSectionLimitsAndNeverAddsSkills()
    {
        var page = await OpenNewDeckEditor();

        await ClickListCard(page, "Ember Drake", 4);
        await ClickListCard(page, "Draw Sense");
        foreach (var name in new[] { "Blaze Chimera", "Storm Dragon", "Abyss Knight" })
        {
            await ClickListCard(page, name, 3);
        }
        var bar = page.FindComponent<RadzenSelectBar<bool>>();
        await page.InvokeAsync(() => bar.Instance.ValueChanged.InvokeAsync(true));
        foreach (var name in new[] { "Quick Draw", "Iron Wall", "Last Stand" })
        {
            await ClickListCard(page, name, 3);
        }

        Assert.Contains("Main Deck (3)", page.Markup);
        Assert.Contains("Extra Deck (8)", page.Markup);
        Assert.Contains("Side Deck (8)", page.Markup);
        Assert.DoesNotContain(page.FindAll(".card-view img"), c => c.GetAttribute("alt") == "Draw Sense");
    }

    /// <summary>
    /// The first "+" and "-" buttons belong to the only card row, Ember Drake. The count goes 2 → 3
    /// → 2.
    /// </summary>
    [Fact]
    public async Task PlusAndMinusButtons_AddAndRemoveOneCopy()
    {
        var page = await OpenNewDeckEditor();
        await ClickListCard(page, "Ember Drake", 2);

        await page.FindAll("button.btn-dark").First(c => c.TextContent == "+").ClickAsync(new MouseEventArgs());
        Assert.Contains("Main Deck (3)", page.Markup);
        await page.FindAll("button.btn-secondary").First(c => c.TextContent == "-").ClickAsync(new MouseEventArgs());

        Assert.Contains("Main Deck (2)", page.Markup);
    }

    /// <summary>
    /// The test reads cardSuggestions from the component instance, so that member has to stay
    /// accessible to it. LoadData with "drag" must suggest only Storm Dragon. A whitespace-only
    /// Change must leave all 30 cards listed, while a real name narrows the list to that one card.
    /// </summary>
    [Fact]
    public async Task Search_SuggestsNamesAndReplacesTheCardList_ABlankSearchIsIgnored()
    {
        var page = await OpenNewDeckEditor();
        var search = page.FindComponent<RadzenAutoComplete>();

        await page.InvokeAsync(() => search.Instance.LoadData.InvokeAsync(new LoadDataArgs { Filter = "drag" }));
        Assert.Equal(new[] { "Storm Dragon" }, page.Instance.cardSuggestions.Select(c => c.Name));
        await page.InvokeAsync(() => search.Instance.Change.InvokeAsync("   "));
        Assert.Equal(30, page.FindAll(".col-3.text-center img").Count);
        await page.InvokeAsync(() => search.Instance.Change.InvokeAsync("Storm Dragon"));

        page.WaitForAssertion(() => Assert.Equal("Storm Dragon", page.Find(".col-3.text-center img").GetAttribute("alt")));
        Assert.Single(page.FindAll(".col-3.text-center img"));
    }

    /// <summary>
    /// The first InputFile is the .ydk import, so the order of the two inputs in the markup
    /// matters. Of the four #main ids only three count: one id matches no card and is dropped. The
    /// blank line is skipped, #extra gives one card, and the !side header gives two.
    /// </summary>
    [Fact]
    public async Task ImportYdk_FillsMainExtraAndSideAndDropsUnknownIds()
    {
        var page = await OpenNewDeckEditor();
        var ydk = "#created by test\n#main\n1001\n1001\n99999999\n1011\n\n#extra\n1022\n!side\n1017\n1017\n";

        page.FindComponents<InputFile>()[0].UploadFiles(InputFileContent.CreateFromText(ydk, "deck.ydk"));

        page.WaitForAssertion(() => Assert.Contains("Main Deck (3)", page.Markup));
        Assert.Contains("Extra Deck (1)", page.Markup);
        Assert.Contains("Side Deck (2)", page.Markup);
    }

    /// <summary>
    /// The second InputFile takes the text (.edo) format. "3 ember drake" matches despite the case,
    /// and a line with no leading count, "Flame Surge", counts once. The unknown name is dropped,
    /// so main is 3 + 1 = 4; extra takes 2 and side takes 1.
    /// </summary>
    [Fact]
    public async Task ImportEdo_MatchesNamesIgnoringCaseAndDropsUnknownNames()
    {
        var page = await OpenNewDeckEditor();
        var edo = "Main Deck:\n3 ember drake\nFlame Surge\n1 No Such Card\nExtra Deck:\n2 Storm Dragon\nSide Deck:\n1 Mirror Trap\n";

        page.FindComponents<InputFile>()[1].UploadFiles(InputFileContent.CreateFromText(edo, "deck.txt"));

        page.WaitForAssertion(() => Assert.Contains("Main Deck (4)", page.Markup));
        Assert.Contains("Extra Deck (2)", page.Markup);
        Assert.Contains("Side Deck (1)", page.Markup);
    }

    /// <summary>
    /// Tournament 4 with the rush-duel slug lists only its own nine cards and renders no select
    /// bar, so no Side Deck can be chosen.
    /// </summary>
    [Fact]
    public async Task RushGameplay_OffersRushCardsAndNoSideDeckBar()
    {
        var page = await OpenNewDeckEditor(4, "rush-duel");

        Assert.Equal(9, page.FindAll(".col-3.text-center img").Count);
        Assert.Contains(page.FindAll(".col-3.text-center img"), c => c.GetAttribute("alt") == "Rush Lancer");
        Assert.Empty(page.FindComponents<RadzenSelectBar<bool>>());
    }

    /// <summary>
    /// Bob's seeded submission is deck 1 with 20 main, 2 extra and 3 side cards. After one Iron
    /// Golem is added and saved, reopening the editor shows 21 main cards. The store holds 23 ids
    /// (21 + 2), which confirms the side cards are kept outside CardIDList.
    /// </summary>
    [Fact]
    public async Task EditSubmittedDeck_ShowsTheSavedDeckAndStoresTheChange()
    {
        SignIn("bob@example.com");
        var page = RenderDetails(1);
        await ClickButton(page, "Chỉnh sửa deck đã nộp");
        page.WaitForAssertion(() => Assert.Contains("Main Deck (20)", page.Markup));
        Assert.Contains("Extra Deck (2)", page.Markup);
        Assert.Contains("Side Deck (3)", page.Markup);

        await ClickListCard(page, "Iron Golem");
        await ClickButton(page, "Lưu Deck");
        page.WaitForAssertion(() => Assert.DoesNotContain("Main Deck (", page.Markup));
        await ClickButton(page, "Chỉnh sửa deck đã nộp");

        page.WaitForAssertion(() => Assert.Contains("Main Deck (21)", page.Markup));
        Assert.Equal(23, (await Service<IDeckService>().GetDeckById(1)).CardIDList.Count);
    }

    /// <summary>
    /// Editing, like creating, must switch the card list to the rush set. The saved deck's three
    /// main cards and the nine-card rush list must both appear.
    /// </summary>
    [Fact]
    public async Task EditSubmittedDeck_InARushTournament_OffersRushCards()
    {
        await GiveCarolASubmittedRushDeck();
        var page = RenderDetails(4, "rush-duel");

        await ClickButton(page, "Chỉnh sửa deck đã nộp");

        page.WaitForAssertion(() => Assert.Contains("Main Deck (3)", page.Markup));
        Assert.Equal(9, page.FindAll(".col-3.text-center img").Count);
        Assert.Contains(page.FindAll(".col-3.text-center img"), c => c.GetAttribute("alt") == "Rush Lancer");
    }

    /// <summary>
    /// The submitted deck's tile shows 20 images in its first row and 3 in its third. "Sử dụng"
    /// picks deck 2 and must store a new deck, id 4, with deck 2's card ids rather than reusing
    /// deck 2 itself.
    /// </summary>
    [Fact]
    public async Task ReuseOldDeck_ListsEarlierDecksAndAttachesACopyOfTheChosenOne()
    {
        SignIn("bob@example.com");
        var page = RenderDetails(1);
        await ClickButton(page, "Chỉnh sửa deck đã nộp");
        await ClickButton(page, "Sử dụng lại Deck cũ");

        page.WaitForAssertion(() => Assert.Contains("Tạo hoặc chỉnh sửa deck", page.Markup));
        Assert.Equal(2, page.FindAll("button").Count(c => c.TextContent.Contains("Đã chọn")));
        var submitted = page.FindAll(".tooltip-special").Single(c => c.TextContent.Contains("Đã chọn"));
        Assert.Equal(20, submitted.QuerySelector(".col-md > div.row").QuerySelectorAll("img").Length);
        Assert.Equal(3, submitted.QuerySelectorAll(".col-md > div.row")[2].QuerySelectorAll("img").Length);
        await ClickButton(page, "Sử dụng");

        page.WaitForAssertion(() => JSInterop.VerifyInvoke("UserAddDeck"));
        var tournaments = await Service<ITournamentService>().GetTournamentTeamAndDuelistModel(1);
        var copy = await Service<IDeckService>().GetDeckById(tournaments.Duelist.Single(c => c.CustomUser.Username == "bob").DeckId);
        Assert.Equal(4, copy.Id);
        Assert.Equal((await Service<IDeckService>().GetDeckById(2)).CardIDList, copy.CardIDList);
    }

    /// <summary>
    /// Earlier decks are added so the list spans three pages of seven (7 + 7 + 1). Jumping to the
    /// last page must show a single deck and no further-page link.
    /// </summary>
    [Fact]
    public async Task ReuseOldDeck_PagesSevenDecksAtATime()
    {
        await AddEarlierDecksOfBob();
        SignIn("bob@example.com");
        var page = RenderDetails(1);
        await ClickButton(page, "Chỉnh sửa deck đã nộp");
        await ClickButton(page, "Sử dụng lại Deck cũ");
        page.WaitForAssertion(() => Assert.Contains("1 / 3", page.Find(".page-link-static").TextContent));
        Assert.Equal(7, page.FindAll(".tooltip-special").Count);

        await page.FindAll("a.page-link").First(c => c.TextContent.Contains("Trang cuối")).ClickAsync(new MouseEventArgs());

        page.WaitForAssertion(() => Assert.Contains("3 / 3", page.Find(".page-link-static").TextContent));
        Assert.Single(page.FindAll(".tooltip-special"));
        Assert.DoesNotContain(page.FindAll("a.page-link"), c => c.TextContent.Contains("Sau"));
    }

    /// <summary>
    /// GetScreenWidth is set up before the editor renders, because the page uses that width to
    /// decide on a click. At 500 the card dialog opens, at 1200 it stays closed. Storm Dragon's
    /// dialog shows "Synchro Monster", and its "Đóng" button removes the dialog again.
    /// </summary>
    [Theory]
    [InlineData(500, true)]
    [InlineData(1200, false)]
    public async Task ClickingADeckCard_OpensTheCardDialogOnlyOnNarrowScreens(double width, bool opens)
    {
        JSInterop.Setup<double>("GetScreenWidth").SetResult(width);
        var page = await OpenNewDeckEditor();
        await ClickListCard(page, "Storm Dragon");

        await page.Find("div.row:has(> div.col > .card-view)").ClickAsync(new MouseEventArgs());

        page.WaitForAssertion(() => Assert.Equal(opens, page.Markup.Contains("Thông tin lá bài")));
        if (opens)
        {
            Assert.Contains("Synchro Monster", page.Find(".card-modal").TextContent);
            await page.FindAll("button").First(c => c.TextContent == "Đóng").ClickAsync(new MouseEventArgs());
            page.WaitForAssertion(() => Assert.DoesNotContain("Thông tin lá bài", page.Markup));
        }
    }
}
