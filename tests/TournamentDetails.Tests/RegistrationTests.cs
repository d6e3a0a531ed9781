/*
 * Drives the id-and-slug details page through registering alone and in teams, withdrawing, the
 * bracket and the rules for showing the register button. Each test signs in a seeded user by
 * email, renders through RenderDetails and clicks through ClickButton. The first check after a
 * click still waits, because the page renders again after its asynchronous work. Several tests
 * then read tournament 2's teams from ITournamentService, and these tests rely on competitors
 * coming back in the order they were created.
 */
using Bunit;
using InterfaceService.Services;
using Radzen;
using Radzen.Blazor;
using Microsoft.AspNetCore.Components.Web;
using Xunit;
using ZENRETIA2.Shared;

namespace TournamentDetails.Tests;

/// <summary>Registration, teams, withdrawal and the bracket on the details page.</summary>
public class RegistrationTests : PageTest
{
    /// <summary>
    /// Most tests click this button text, and its absence is how the tests show that registration
    /// is not offered.
    /// </summary>
    private const string Register = "Đăng kí tham gia";

    [Fact]
    public async Task RegisterAlone_ShowsRegisteredWithdrawAndSubmitDeck()
    {
        SignIn("carol@example.com");
        var page = RenderDetails(1);

        await ClickButton(page, Register);

        page.WaitForAssertion(() => Assert.Contains("Bạn đã đăng kí", page.Markup));
        Assert.Contains("Rút khỏi giải", page.Markup);
        Assert.Contains("Nộp deck để tham gia", page.Markup);
        // Registering alone is also expected to call the AddingSuccess JS function.
        JSInterop.VerifyInvoke("AddingSuccess");
    }

    [Fact]
    public async Task CreateTeam_MakesTheUserCaptainOfANewTeam()
    {
        SignIn("gina@example.com");
        // Tournament 2 is a master-duel team tournament, so registering first asks how to register
        // instead of signing the user up straight away.
        var page = RenderDetails(2, "master-duel");

        await ClickButton(page, Register);
        page.WaitForAssertion(() => Assert.Contains("Chọn cách bạn muốn đăng ký", page.Markup));
        await ClickButton(page, "Tạo đội");

        page.WaitForAssertion(() => Assert.Contains("Bạn đã đăng kí", page.Markup));
        var teams = await Service<ITournamentService>().GetTournamentTeamAndDuelistModel(2);
        // Taking the last competitor as the new team holds only if the service returns competitors
        // in creation order.
        var newTeam = teams.Competitor.Last();
        Assert.Equal("gina", Assert.Single(teams.Duelist, c => c.CompetitorId == newTeam.Id).CustomUser.Username);
        Assert.DoesNotContain("Chọn cách bạn muốn đăng ký", page.Markup);
    }

    [Fact]
    public async Task JoinTeam_ListsTeamsWithCaptainsAndJoinsOnlyTeamsWithPlaces()
    {
        SignIn("gina@example.com");
        var page = RenderDetails(2, "master-duel");
        await ClickButton(page, Register);
        await ClickButton(page, "Tham gia đội");

        page.WaitForAssertion(() => Assert.Contains("Team 2", page.Markup));
        // Two crowns mark the two listed teams' captains. Only one team is expected to have a free
        // place, so there is a single per-team join button.
        Assert.Equal(2, page.FindAll("i.fa-crown").Count);
        // Leaving out any text that contains "đội" drops the choice button that led here and keeps
        // only the per-team join buttons.
        var joins = page.FindAll("button").Where(c => c.TextContent.Contains("Tham gia") && !c.TextContent.Contains("đội")).ToList();
        Assert.Single(joins);

        await joins[0].ClickAsync(new MouseEventArgs());

        page.WaitForAssertion(() => Assert.Contains("Bạn đã đăng kí", page.Markup));
        var teams = await Service<ITournamentService>().GetTournamentTeamAndDuelistModel(2);
        // The joined team is the first competitor. Its members are expected in registration order,
        // with the new member last.
        Assert.Equal(new[] { "bob", "carol", "gina" }, teams.Duelist.Where(c => c.CompetitorId == teams.Competitor.First().Id).Select(c => c.CustomUser.Username));
    }

    [Fact]
    public async Task TeamDialog_BackReturnsToTheChoiceAndCloseClosesIt()
    {
        SignIn("gina@example.com");
        var page = RenderDetails(2, "master-duel");
        await ClickButton(page, Register);
        await ClickButton(page, "Tham gia đội");
        await ClickButton(page, "Quay lại");

        page.WaitForAssertion(() => Assert.Contains("Chọn cách bạn muốn đăng ký", page.Markup));
        // Last picks the dialog's own close button among buttons that may share the same text.
        await page.FindAll("button").Last(c => c.TextContent.Trim() == "Đóng").ClickAsync(new MouseEventArgs());

        page.WaitForAssertion(() => Assert.DoesNotContain("Đăng kí đội", page.Markup));
    }

    [Fact]
    public async Task Withdraw_RemovesTheRegistrationAndItsEmptiedTeam()
    {
        SignIn("bob@example.com");
        var page = RenderDetails(1);

        await ClickButton(page, "Rút khỏi giải");

        // After a withdrawal the register button is expected back and the bracket is expected to
        // have no match.
        page.WaitForAssertion(() => Assert.Contains(Register, page.Markup));
        Assert.Empty(page.FindAll(".bracket-match"));
    }

    [Fact]
    public async Task Bracket_PairsCompetitorsInRegistrationOrderAndMarksTheUser()
    {
        SignIn("carol@example.com");
        var page = RenderDetails(2, "master-duel");

        // With competitors paired in registration order, tournament 2's bracket holds one match.
        // The mark goes on the user's team, shown as Bob, because carol is in that team.
        page.WaitForAssertion(() => Assert.Single(page.FindAll(".bracket-match")));
        Assert.Equal("Bob", page.Find(".bracket-mine").TextContent);
        Assert.Contains("Dave", page.Find(".bracket-match").TextContent);
    }

    [Fact]
    public async Task CreatorsTeamDialog_SearchesUsersAndAddsThemAsWaiting()
    {
        SignIn("alice@example.com");
        var page = RenderDetails(2, "master-duel");
        await ClickButton(page, Register);
        // Exactly one user search box appears, and only for the tournament creator's team dialog.
        page.WaitForState(() => page.FindComponents<RadzenAutoComplete>().Count == 1);
        var search = page.FindComponent<RadzenAutoComplete>();

        // InvokeAsync runs LoadData and Change on the renderer's dispatcher, as the component's
        // own events would run.
        await page.InvokeAsync(() => search.Instance.LoadData.InvokeAsync(new LoadDataArgs { Filter = "fra" }));
        await page.InvokeAsync(() => search.Instance.Change.InvokeAsync("frank"));
        await ClickButton(page, "Thêm");

        page.WaitForAssertion(() => Assert.Contains("Đã chọn", page.Markup));
        Assert.Contains("Yêu cầu thêm", page.Markup);
        Assert.Contains("FrankDuels", page.Markup);
        // The added user is expected to be listed with a waiting status, not as a member yet.
        Assert.Contains("Chờ đăng kí", page.Markup);
    }

    [Fact]
    public async Task SignedOut_ShowsTheLoginLink_SignedIn_TheRegisterButton()
    {
        // This render comes before SignIn, so it sees no user and shows the login link. The render
        // after SignIn sees the authorized state.
        var signedOut = RenderDetails(1);
        signedOut.WaitForAssertion(() => Assert.Equal("/login", signedOut.Find("a.btn-info").GetAttribute("href")));

        SignIn("carol@example.com");
        var signedIn = RenderDetails(1);
        signedIn.WaitForAssertion(() => Assert.Contains(Register, signedIn.Markup));
    }

    /// <summary>
    /// Tournament 6 is expected to be full and tournament 7 to be closed for registration.
    /// </summary>
    [Theory]
    [InlineData(6)]
    [InlineData(7)]
    public async Task FullTournamentOrClosedRegistration_ShowsNoRegisterButton(int tournamentId)
    {
        SignIn("carol@example.com");
        var page = RenderDetails(tournamentId);

        // Waiting for the status label makes sure loading has finished. Without it, the absence
        // check below would also pass on an empty first render.
        page.WaitForAssertion(() => Assert.Contains("Trạng thái", page.Markup));
        Assert.DoesNotContain(Register, page.Markup);
    }

    [Fact]
    public async Task ClosedRegistration_KeepsTheRegistrationWithoutWithdraw()
    {
        SignIn("bob@example.com");
        // A user already registered in the closed tournament keeps the registered state but can no
        // longer withdraw.
        var page = RenderDetails(7);

        page.WaitForAssertion(() => Assert.Contains("Bạn đã đăng kí", page.Markup));
        Assert.DoesNotContain("Rút khỏi giải", page.Markup);
    }

    [Fact]
    public async Task AllTeamPlacesTaken_OffersJoinButNotCreateTeam()
    {
        var tournaments = Service<ITournamentService>();
        var gina = await Service<IUserService>().GetSingleUserByEmail("gina@example.com");
        // Two registrations made straight through the service take the remaining team places, so
        // the page should offer joining a team but not creating one.
        await tournaments.RegisterTournament(new RegisterTournamentModel { TournamentId = 2, CustomUserId = 1 });
        await tournaments.RegisterTournament(new RegisterTournamentModel { TournamentId = 2, CustomUserId = gina.Id });
        SignIn("hana@example.com");
        var page = RenderDetails(2, "master-duel");

        await ClickButton(page, Register);

        page.WaitForAssertion(() => Assert.Contains(page.FindAll("button"), c => c.TextContent.Contains("Tham gia đội")));
        Assert.DoesNotContain(page.FindAll("button"), c => c.TextContent.Contains("Tạo đội"));
    }
}
