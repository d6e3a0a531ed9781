using System.Net;
using Majorsoft.Blazor.Components.Loading;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using ZENRETIA2.Shared;

namespace TournamentDetails;

public partial class TournamentsDetailsPage
{
    /// <summary>The tournament's Guid from the route; an unknown one shows the server's empty tournament.</summary>
    [Parameter] public string Guid { get; set; }

    protected LoadingButton LoadingButtonDeck;
    protected LoadingButton CreateRegister;
    protected LoadingButton LoadingButtonType;
    protected LoadingButton LoadingButtonCreateDeck;
    protected LoadingButton LoadingButtonReUse;

    protected override async Task OnInitializedAsync()
    {
        // A Guid that does not parse gives id 0 without calling the service, and every later load
        // then runs with id 0.
        id = System.Guid.TryParse(Guid, out var guid) ? await _tournamentService.GetTournamentIdByGuid(guid) : 0;
        await base.OnInitializedAsync();
        GameplayList = await _gameplayService.GetShowGamePlay();
        // This must follow loading GameplayList, because ChangeGameplay searches that list.
        ChangeGameplay(TournamentType.GameplayTypeId);
        gameplay = CurrentGameplay.Slug;
        var result = await _tournamentService.GetTournamentTeamAndDuelistModel(id);
        SelectTeamList = result.Competitor.ToList();
        SelectDuelList = result.Duelist.ToList();
    }

    public void ChangeGameplay(int gameplayTypeId)
    {
        // When no gameplay matches the id, the previous CurrentGameplay is kept rather than
        // cleared.
        CurrentGameplay = GameplayList.FirstOrDefault(c => c.GameplayTypeId == gameplayTypeId) ?? CurrentGameplay;
    }

    /// <summary>The header's background style, or null where the tournament has no image for it.</summary>
    public string ImageContainerLink(string link) =>
        string.IsNullOrWhiteSpace(link) ? null : $"background-image: url('{link.GetCDNLink()}'); min-height: 12rem;";

    public async Task OpenDeckEditor()
    {
        await JSRuntime.InvokeVoidAsync("OpenDeckEditor");
    }

    /// <summary>Removes one copy of the card from the main deck, or else from the side deck.</summary>
    public void RemoveCard(Card card)
    {
        // Main deck first: a card found there is never removed from the side deck.
        if (CurrentCardList.Contains(card))
        {
            removeCurrentCardFromCurrentDeck(card);
        }
        else
        {
            removeCurrentCardFromSideDeck(card);
        }
    }

    /// <summary>One image for each copy of each card.</summary>
    public string DecklistString(List<Card> cards) =>
        string.Concat(cards.Select(c => $"<img src=\"{WebUtility.HtmlEncode(c.Image.GetCDNLink())}\" alt=\"{WebUtility.HtmlEncode(c.Name)}\" />"));

    /// <summary>
    /// The side deck is rendered exactly like the main deck.
    /// </summary>
    public string SideDeckCardString(List<Card> cards) => DecklistString(cards);
}
