/*
 * Renders the id-and-slug details page for tournament 1 and expects its heading, its status text,
 * its rules text and the link to the duel-links banlist once loading ends.
 */
using Bunit;
using Xunit;

namespace TournamentDetails.Tests;

public class DetailsPageTests : PageTest
{
    [Fact]
    public void ViewDetails_ShowsNameStatusRulesAndBanlistLink()
    {
        var page = RenderDetails(1, slug: "spring-cup");

        page.WaitForAssertion(() => Assert.Contains("Spring Cup", page.Find("h2").TextContent));
        Assert.Contains("Đang diễn ra/Đang mở đăng ký", page.Markup);
        Assert.Contains("Best of 3, 40 minutes a round.", page.Markup);
        Assert.Equal("/gameplay/duel-links/banlist", page.Find("a.btn-outline-danger").GetAttribute("href"));
    }
}
