/*
 * Checks the card rules and deck-file parsers directly, without rendering a page. It covers which
 * card types count for the main deck, the extra deck or as skills, how a deck list is sorted,
 * reading YDK id lists and EDO name lists, building CDN links, and when a skill name means none.
 * The card tests build bare Card objects that have only an id, a name and a type.
 */
using Xunit;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.Extension;

namespace TournamentDetails.Tests;

/// <summary>The card rules and deck file formats that the deck editors rest on.</summary>
public class RulesTests
{
    private static Card Card(int id, string name, string type) => new() { CardId = id, Name = name, Type = type };

    [Theory]
    [InlineData("Effect Monster", true)]
    [InlineData("Spell Card", true)]
    [InlineData("Trap Card", true)]
    [InlineData("Fusion Monster", false)]
    [InlineData("Synchro Monster", false)]
    [InlineData("XYZ Monster", false)]
    [InlineData("Link Monster", false)]
    [InlineData("Skill Card", false)]
    public void IsMainDeckCard_KeepsExtraDeckAndSkillCardsOut(string type, bool isMain)
    {
        // Only the type string decides: extra-deck monster types and skill cards are kept out of
        // the main deck.
        Assert.Equal(isMain, type.IsMainDeckCard());
    }

    [Fact]
    public void Counts_SplitMainAndExtraDeckAndLeaveSkillsOut()
    {
        // The two copies of card 1 count twice, so the main count is 2. The skill card counts for
        // neither deck.
        var cards = new List<Card> { Card(1, "A", "Normal Monster"), Card(1, "A", "Normal Monster"), Card(2, "F", "Fusion Monster"), Card(3, "S", "Skill Card") };

        Assert.Equal(2, cards.CountMainDeck());
        Assert.Equal(1, cards.CountExtraDeck());
        Assert.Equal(new[] { 2 }, cards.GetExtraDeckCards().Select(c => c.CardId));
        Assert.True(Card(3, "S", "Skill Card").IsSkillCard());
        // A list holding only a skill card is not a main deck, and the two normal monsters alone
        // are not an extra deck.
        Assert.False(new List<Card> { Card(3, "S", "Skill Card") }.IsMainDeck());
        Assert.False(cards.Take(2).ToList().IsExtraDeck());
    }

    [Fact]
    public void SortCards_PutsMonstersSpellsTrapsThenExtraDeckWithCopiesTogether()
    {
        var cards = new List<Card>
        {
            Card(5, "Link", "Link Monster"), Card(4, "Trap", "Trap Card"), Card(2, "Zed", "Effect Monster"),
            Card(3, "Spell", "Spell Card"), Card(1, "Abe", "Normal Monster"), Card(2, "Zed", "Effect Monster")
        };

        // Expected order: monsters, then the spell, the trap and the extra-deck Link card, with
        // both copies of card 2 kept next to each other.
        Assert.Equal(new[] { 1, 2, 2, 3, 4, 5 }, cards.SortCards().Select(c => c.CardId));
    }

    [Fact]
    public void Ydk_PutsMainAndExtraIntoMainAndSideIntoSide_SkippingCommentsBlanksAndJunk()
    {
        // Lines starting with # and blank or non-numeric lines are skipped, and ids after !side go
        // to Side. The extra-deck id 1022 stays in Main, so All is Main followed by Side.
        var deck = "#created by someone\r\n#main\r\n1001\r\n1001\r\n\r\nnot-an-id\r\n#extra\r\n1022\r\n!side\r\n1017\r\n".GetCardIdListYDK();

        Assert.Equal(new[] { 1001, 1001, 1022 }, deck.Main);
        Assert.Equal(new[] { 1017 }, deck.Side);
        Assert.Equal(new[] { 1001, 1001, 1022, 1017 }, deck.All);
    }

    [Fact]
    public void Edo_ReadsSectionsCountsAndSingleNames()
    {
        // A leading count repeats the name, a bare name counts once, and #extra still feeds Main:
        // 3 + 1 + 2 gives six main names and 1 + 1 gives two side names, eight in all.
        var deck = DeckConverter.GetCardNameListEdo("Main Deck:\n3 Ember Drake\nFlame Surge\n\n#extra\n2 Storm Dragon\nSide Deck:\n1 Mirror Trap\nMirror Trap\n");

        Assert.Equal(new[] { "Ember Drake", "Ember Drake", "Ember Drake", "Flame Surge", "Storm Dragon", "Storm Dragon" }, deck.Main);
        Assert.Equal(new[] { "Mirror Trap", "Mirror Trap" }, deck.Side);
        Assert.Equal(8, deck.All.Count);
    }

    [Theory]
    [InlineData("Tournament/t1.png", "https://cdn.example/storage/Tournament/t1.png")]
    [InlineData("https://images.example/a.png", "https://images.example/a.png")]
    [InlineData("", "")]
    [InlineData(null, "")]
    public void GetCDNLink_PrefixesRelativePathsOnly(string path, string link)
    {
        // Relative paths get the CDN storage prefix, absolute URLs pass through unchanged, and
        // both empty and null give an empty string.
        Assert.Equal(link, path.GetCDNLink());
    }

    [Theory]
    [InlineData("None", true)]
    [InlineData("", true)]
    [InlineData("Draw Sense", false)]
    public void IsNone_MeansNoSkill(string name, bool isNone)
    {
        // An empty name counts as no skill, the same as the literal None.
        Assert.Equal(isNone, name.IsNone());
    }
}
