/*
 * The tournament details component's injected services, modal settings and page state, plus the
 * handler that saves an edited deck. EditDeck first checks the main-deck count against
 * CurrentGameplay's limits. It then clears the navigation objects, saves through the deck service,
 * calls GetNewData, re-renders, and calls a browser function to report the result. Any exception
 * is reported through a different browser function. Disposal releases the state-persisting
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using InterfaceService.Services;
using InterfaceService.Services.Common;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Majorsoft.Blazor.Components.Modal;
using Microsoft.AspNetCore.Components;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.gRPCService;

namespace TournamentDetails
{
    public partial class TournamentDetails : ComponentBase, IDisposable
    {
        //DI
        [Inject] private IGeneralService _generalService { get; set; }
        [Inject] private ICharacterService _characterService { get; set; }
        [Inject] private ICardService _cardService { get; set; }
        [Inject] private IArchetypeService _archetypeService { get; set; }
        [Inject] private IDeckService _deckService { get; set; }
        [Inject] private ICardSuggestionService _cardSuggestionService { get; set; }
        /// <summary>
        /// Typed as the project's interface, not the framework AuthenticationStateProvider that is
        /// also in scope. It returns a (signed-in, e-mail) pair.
        /// </summary>
        [Inject] private IAuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject] private IUserService _userService { get; set; }
        [Inject] protected NavigationManager NavigationManager { get; set; }
        [Inject] protected ITournamentService _tournamentService { get; set; }
        [Inject] private IPersistentComponentState ApplicationState { get; set; }
        [Inject] private IImageService _imageService { get; set; }
        [Inject] protected IGameplayService _gameplayService { get; set; }
        [Inject] protected INavigationService _navs { get; set; }
        [Inject] protected IJSRuntime JSRuntime { get; set; }

        //Local
        private double _overlayOpacity = 0.3;
        private double _modalWitdth = 800;
        private bool _modalCloseOnClick = true;
        private bool _modalCloseOnEsc = true;
        private bool _modalFocus = true;
        private bool _modalCentered = true;
        private bool _modalShowClose = true;

        //Public
        public List<Competitor> SelectTeamList = new();
        public List<Duelist> SelectDuelList = new();
        public Card currentCard = new();
        public string LoadingText = "";
        public Competitor SelectedTeam = new();
        private int maxFileSize = 3456000;
        public Tournaments currentItem = new Tournaments();
        public TournamentsType TournamentType = new TournamentsType();
        public List<Deck> ReUsedAllItem = new();
        public List<Deck> ReUseditemList = new();
        public List<Card> ReUsedAllCardList = new();
        public int ReUsedPageSize = 7;
        public bool NotReUsedDeck = true;
        public CustomUser User = new CustomUser();
        /// <summary>
        /// The deck EditDeck saves. Its Id and other fields must already be loaded, because only
        /// the card lists, Updated and the navigation objects are changed here.
        /// </summary>
        public Deck currentDeck = new Deck();
        public List<Card> AllCardList = new List<Card>();
        public List<Card> CurrentCardList = new List<Card>();
        public List<Card> SideDeckCardList = new List<Card>();

        //Card Data goes here
        public List<GameplayTypeV2> GameplayList = new List<GameplayTypeV2>();
        public GameplayTypeV2 CurrentGameplay = new GameplayTypeV2();
        public List<DeckArchetype> DeckArchetypeList = new List<DeckArchetype>();
        public List<CharacterSkill> CharacterSkillList = new List<CharacterSkill>();
        public List<CardSuggestion> cardSuggestions = new List<CardSuggestion>();
        public Search searchModel = new Search();
        public RegisterTournamentModel RegisterModel = new RegisterTournamentModel();
        public RegisterTeamTournamentModel TeamRegisterModel = new RegisterTeamTournamentModel();
        public TournamentDetailsPage tournamentDetailsPage = new TournamentDetailsPage();

        //EditDeck
        public bool IsOpenDeckEditor;
        public bool SideDeck = false;
        public async Task EditDeck()
        {
            try
            {
                var deckcount = CurrentCardList.CountMainDeck();
                // Only main-deck cards are counted, while all editor cards are saved. For example,
                // with MinDeck 20 and MainDeck 30, a list with 20 to 30 main cards passes whatever
                // extra-deck or skill cards it also holds.
                if (deckcount >= CurrentGameplay.MinDeck && deckcount <= CurrentGameplay.MainDeck)
                {
                    //If deck is legit save it in Database
                    currentDeck.CardIDList = CurrentCardList.Select(c => c.CardId).ToList();
                    currentDeck.Updated = DateTime.UtcNow;
                    // Becomes null when SideDeckCardList is null.
                    currentDeck.SideDeckCardIDList = SideDeckCardList?.Select(c => c.CardId).ToList();
                    currentDeck.CustomUser = null;
                    currentDeck.CharacterSkill = null;
                    currentDeck.DeckArchetype = null;
                    currentDeck.GameplayType = null;
                    // The initial tournamentDetailsPage has Tournaments set to null, so reaching
                    // this line before the page data is loaded throws, and the catch reports it.
                    if (tournamentDetailsPage.Tournaments.NoSideDeck)
                    {
                        currentDeck.SideDeckCardIDList = new List<int>();
                    }
                    await _deckService.EditDeck(currentDeck);
                    // The editor closes only after a successful save. Otherwise it stays open with
                    // its cards.
                    IsOpenDeckEditor = false;
                    await GetNewData();
                    StateHasChanged();
                    // This call is inside the try block, so if it throws, SomethingWentWrong still
                    // runs even though the deck was saved.
                    await JSRuntime.InvokeVoidAsync("UserAddDeck");

                }
                else
                {
                    // When the count is out of range, nothing is saved and the editor stays open.
                    await JSRuntime.InvokeVoidAsync("UserDeckMissing");
                }
            }
            catch (Exception e)
            {
                // The exception is discarded, and the browser message is the only report.
                _ = e;
                // If this call itself throws, the exception escapes EditDeck.
                await JSRuntime.InvokeVoidAsync("SomethingWentWrong");
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // JavaScript interop is only available after rendering, so activateScrollNav runs
            // once, after the first render, when the DOM exists.
            if (firstRender)
            {
                StateHasChanged();
                await JSRuntime.InvokeVoidAsync("activateScrollNav");
            }
        }
        void IDisposable.Dispose()
        {
            // Disposing the subscription unregisters its persisting callback for this component.
            persistingSubscription.Dispose();
        }
    }
}
