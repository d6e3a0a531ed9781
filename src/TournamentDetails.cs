/*
 * Loads the data for a tournament details page and backs its deck editor. On initialization it
 * registers a persisting handler first, then tries to restore a saved tournament page and its
 * current gameplay from application state. If both are restored, it builds the title, description,
 * keywords and image from them and then fetches fresh data; otherwise it runs a full load. Deck
 * editing reads the same page state: it fills the gameplay and card lists on first use, rebuilds
 * the submitted deck's main and side lists with repeated copies, and then opens the editor.
 */
using InterfaceService.Services;
using Microsoft.AspNetCore.Components;
using System.Linq;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.gRPCService;

namespace TournamentDetails
{
    public partial class TournamentDetails : ComponentBase, IDisposable
    {
        protected override async Task OnInitializedAsync()
        {
            IsMetaDuelist = NavigationManager.Uri.IsMetaDuelist();
            LoadingText = IsMetaDuelist ? "Loading" : "Đợi tí xíu...";
            // Register the handler
            persistingSubscription = ApplicationState.RegisterOnPersisting(Persist);

            bool tournamentDetailsPageFound = ApplicationState.TryTakeFromJson<TournamentDetailsPage>("tournamentDetailsPage", out var tournamentDetails);
            bool currentGameplayFound = ApplicationState.TryTakeFromJson<ZENRETIA2.Shared.gRPCService.GameplayTypeV2>("CurrentGameplay", out var game);

            // The restored path is taken only when both keys are found; if either is missing, both
            // restored values are ignored and GetData loads everything.
            if (tournamentDetailsPageFound && currentGameplayFound)
            {
                // The loading flag is rendered before the metadata is built and is cleared only
                // after GetNewData completes.
                IsLoading = true;
                StateHasChanged();

                tournamentDetailsPage = tournamentDetails;
                CurrentGameplay = game;

                // Set model
                currentItem = tournamentDetailsPage.Tournaments;
                TournamentType = currentItem.TournamentsType;
                // A deck edited from this page starts out in the tournament type's gameplay.
                currentDeck.GameplayTypeId = TournamentType.GameplayTypeId;

                // For example, a type named "Open", a tournament named "Cup 1" and a gameplay
                // named "Speed" give "Open Cup 1 | Speed", which the title then prefixes.
                var tournamentInfo = TournamentType.Name + " " + currentItem.Name + " | " + CurrentGameplay.Name;

                Title = "Chi tiết giải đấu " + tournamentInfo;
                Description = "Giải đấu " + TournamentType.Name + " " + currentItem.Name + ". " + TournamentType.Rules + ". " + currentItem.Description + " | " + CurrentGameplay.Name;
                Description = NameUltilities.RemoveHtml(Description);
                Keywords = "duelhubsite, yugioh vietnam, yugioh viet nam, yugi viet nam, duelhub site, duelhub site,game, yugi, đấu bài, duel,lá bài,yugioh,yugi-oh, bài ma thuật, Giải đấu," + TournamentType.Name + ", " + currentItem.Name + ", " + TournamentType.Rules + ", " + currentItem.Description;
                Image = currentItem.Image.GetCDNLink();

                await GetNewData();
                IsLoading = false;
            }
            else
            {
                await GetData();
            }
            // This final render runs on both branches, after the loading flag is cleared or after
            // GetData.
            StateHasChanged();
        }

        public async Task EditTournamentDeck()
        {
            // Awaiting the delay returns control to the caller before any service call, even when
            // no list is fetched and no deck is loaded.
            await Task.Delay(1);
            // Both lists are fetched only while empty, so later calls reuse what the first call
            // loaded.
            if (GameplayList.Count == 0)
            {
                GameplayList = await _gameplayService.GetShowGamePlay();
            }

            if (AllCardList.Count == 0)
            {
                // A gameplay slug containing "rush-duel" selects the rush card query; either query
                // asks for 50 cards.
                AllCardList = CurrentGameplay.Slug.Contains("rush-duel")
                    ? await _cardService.GetNumberOfRushCard(50)
                    : await _cardService.GetNumberOfCard(50);
            }

            // With no submitted deck, or a null lookup, currentDeck and the card lists keep their
            // earlier values.
            if (tournamentDetailsPage.IsSubmitedDeck)
            {
                var deck = await _deckService.GetDeckById(tournamentDetailsPage.UserRegisterDeckId);
                if (deck != null)
                {
                    currentDeck = deck;

                    DeckArchetypeList = await _archetypeService.GetAllArchetypeByGameplaySlug(CurrentGameplay.Slug);

                    var defaultArchetype = await _archetypeService.GetNoArchetypeByGameplaySlug(CurrentGameplay.Slug);

                    if (defaultArchetype is not null)
                    {
                        DeckArchetypeList.Add(defaultArchetype);
                        // DistinctBy keeps the first item for each Id, so a default archetype that
                        // was already listed is not added twice.
                        DeckArchetypeList = DeckArchetypeList.DistinctBy(c => c.Id).ToList();
                    }

                    CharacterSkillList = await _characterService.GetDistinctCharacterSkillByGameplayId(currentDeck.GameplayTypeId);
                    // Resetting both lists here stops cards from an earlier deck from carrying
                    // over.
                    CurrentCardList = new();
                    SideDeckCardList = new();

                    // Current Deck
                    List<Card> deckCards = await _cardService.GetListCardByDeckId(deck.Id);

                    // This keeps only cards whose ids are in the main list, so a card used only in
                    // the side deck is left out here.
                    CurrentCardList = deckCards.Where(c => deck.CardIDList.Contains(c.CardId)).ToList();

                    // deckCards holds each card once, so a card appearing n times in CardIDList is
                    // added n-1 more times here; e.g. three copies gives one from the filter plus
                    // two added. Iterating a ToList() copy keeps the loop valid while the list
                    // grows.
                    foreach (Card item in CurrentCardList.ToList())
                    {
                        int numOfCards = deck.CardIDList.Count(c => c == item.CardId);
                        if (numOfCards > 1)
                        {
                            for (int i = 0; i < numOfCards - 1; i++)
                            {
                                CurrentCardList.Add(item);
                            }
                        }
                    }


                    // Sideboard Deck
                    if (deck.SideDeckCardIDList != null)
                    {
                        // If the side id list is null, SideDeckCardList stays as the empty list
                        // created above.
                        SideDeckCardList = deckCards.Where(c => deck.SideDeckCardIDList.Contains(c.CardId)).ToList();

                        foreach (Card item in SideDeckCardList.ToList())
                        {
                            int numOfCards = deck.SideDeckCardIDList.Count(c => c == item.CardId);
                            if (numOfCards > 1)
                            {
                                for (int i = 0; i < numOfCards - 1; i++)
                                {
                                    SideDeckCardList.Add(item);
                                }
                            }
                        }
                    }

                    // Sorting runs after the copies are added, so the repeated cards are sorted
                    // along with the rest.
                    CurrentCardList = CurrentCardList.SortCards();
                    SideDeckCardList = SideDeckCardList.SortCards();

                }
            }

            // The editor opens on every path, including when no deck was loaded.
            IsOpenDeckEditor = true;
            StateHasChanged();
        }
    }
}
