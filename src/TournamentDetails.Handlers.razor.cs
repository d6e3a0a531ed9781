/*
 * Handles the tournament details page: loading the tournament and the signed-in user, registering
 * alone or with a team, cancelling, and building the deck that is attached to the user's duelist
 * entry. GetNewData is the shared refresh step. It fills tournamentDetailsPage, currentItem and
 * TournamentType, which almost every other handler reads afterwards. GetData must run before the
 * deck handlers, because they branch on CurrentGameplay's slug and deck limits. Cards are gathered
 * in CurrentCardList (main and extra) and SideDeckCardList, from manual picks, YDK or EDOPro
 * files, or a reused old deck. AddDeck or SelectReUseDeck then saves the deck and links it to the
 * duelist.
 */
using InterfaceService.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using Radzen;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.Extension;
using ZENRETIA2.Shared.gRPCService;

namespace TournamentDetails;
public partial class TournamentDetails
{
    /// <summary>
    /// Tournament id; GetNewData and OpenSelectTeamArea use it to query the tournament.
    /// </summary>
    [Parameter]
    public int id { set; get; }

    [Parameter]
    public string slug { set; get; }

    /// <summary>
    /// Gameplay key; GetData uses it for the page text and the gameplay lookup, and ReUseOldDeck
    /// uses it for the deck query.
    /// </summary>
    [Parameter]
    public string gameplay { set; get; }

    /// <summary>
    /// Slices one page out of the cached ReUsedAllItem list without calling a service. If
    /// ReUsedPageSize were 10, page 3 would skip 20 items and take items 21 to 30. A page past the
    /// end yields an empty list rather than an error.
    /// </summary>
    public void GoToPage(int pageNumber)
    {
        if (pageNumber != 1)
        {
            int skipnumber = (pageNumber - 1)
                * ReUsedPageSize;
            ReUseditemList = ReUsedAllItem.Skip(skipnumber).Take(ReUsedPageSize).ToList();
            ReUsedCurrentPage = pageNumber;
        }
        else
        {
            ReUseditemList = ReUsedAllItem.Take(ReUsedPageSize).ToList();
            ReUsedCurrentPage = 1;
        }
        this.StateHasChanged();
    }

    /// <summary>
    /// Saves a copy of an earlier deck as a new locked deck and points the current duelist at it.
    /// If there is no duelist, nothing is saved, but the editor and the reuse list still close.
    /// </summary>
    public async Task SelectReUseDeck(Deck Deck)
    {
        IsLoadingReUsedDeck = true;
        await Task.Delay(1);
        var currentDuelist = tournamentDetailsPage.Duelist;
        if (currentDuelist != null)
        {
            // CreateDeck is the passed-in reused deck object itself, so every field set below
            // mutates it, including the one held in the reuse list.
            Deck CreateDeck = Deck;
            // Id 0 and fresh timestamps make AddDeck treat the deck as a new record. Nulling the
            // navigation objects leaves only their ids to be sent.
            CreateDeck.Id = 0;
            CreateDeck.Created = DateTime.UtcNow;
            CreateDeck.Updated = CreateDeck.Created;
            CreateDeck.CharacterSkill = null;
            CreateDeck.CustomUser = null;
            CreateDeck.DeckArchetype = null;
            CreateDeck.GameplayType = null;
            CreateDeck.IsNotDeletable = true;
            CreateDeck.IsNotEditable = true;
            // Tournaments that allow no side deck store an empty side list, whatever the old deck
            // had.
            if (tournamentDetailsPage.Tournaments.NoSideDeck)
            {
                CreateDeck.SideDeckCardIDList = new List<int>();
            }
            int DeckId = await _deckService.AddDeck(CreateDeck);
            // The user's stored deck count is increased and saved before the duelist is updated.
            User.DeckCount = User.DeckCount + 1;
            await _userService.UpdateUserDeck(User.Id, User.DeckCount);
            await _userService.RemoveSingleUserByEmail(User.Email);
            currentDuelist.DeckId = DeckId;
            currentDuelist.Competitor = null;
            currentDuelist.CustomUser = null;
            currentDuelist.Deck = null;
            currentDuelist.Tournaments = null;
            await _tournamentService.EditDuelist(currentDuelist);
        }
        IsLoadingReUsedDeck = false;
        IsOpenDeckEditor = false;
        // Setting NotReUsedDeck back to true means the next ReUseOldDeck call fetches the deck
        // list again instead of just closing it.
        NotReUsedDeck = true;
        await GetNewData();
        this.StateHasChanged();
        await JSRuntime.InvokeVoidAsync("UserAddDeck");

    }

    /// <summary>
    /// Opens the deck editor with default picks. It selects the first archetype and first character
    /// skill when the lists are not empty, and clears both card lists.
    /// </summary>
    public async Task CreateNewDeck()
    {
        IsOpenDeckEditor = true;
        DeckArchetypeList = await _archetypeService.GetAllArchetypeByGameplaySlug(CurrentGameplay.Slug);
        if (DeckArchetypeList.Count > 0)
        {
            currentDeck.DeckArchetypeId = DeckArchetypeList.First().Id;
        }

        // This query uses the GameplayTypeId already on currentDeck, which GetNewData sets from
        // TournamentType.
        CharacterSkillList = await _characterService.GetDistinctCharacterSkillByGameplayId(currentDeck.GameplayTypeId);
        if (CharacterSkillList.Count > 0)
        {
            currentDeck.CharacterSkillId = CharacterSkillList.First().Id;
        }
        currentDeck.GameplayTypeId = TournamentType.GameplayTypeId;

        CurrentCardList = new List<Card>();
        SideDeckCardList = new List<Card>();
        // The first 50 cards are fetched only when AllCardList is empty, so earlier search results
        // are kept when the editor is reopened.
        if (AllCardList.Count == 0)
        {
            if (CurrentGameplay.Slug.Contains("rush-duel"))
            {
                AllCardList = await _cardService.GetNumberOfRushCard(50);
            }
            else
            {
                AllCardList = await _cardService.GetNumberOfCard(50);
            }
        }
        this.StateHasChanged();
    }

    /// <summary>
    /// Withdraws the user's registration. tournamentDetailsPage.Duelist must be present, because
    /// its Id is read without a null check.
    /// </summary>
    public async Task CancelRegister()
    {
        await Task.Delay(1);
        this.StateHasChanged();
        IsOpenDeckEditor = false;
        RegisterModel.CustomUserId = User.Id;
        RegisterModel.TournamentId = currentItem.Id;
        RegisterModel.DuelistId  = tournamentDetailsPage.Duelist.Id;
        await _tournamentService.CancelRegister(RegisterModel);
        await GetNewData();
        // Runs after the refresh so the duelist area is rebuilt from the new data.
        await ResetTournamentDuelist();        
        this.StateHasChanged();
    }

    /// <summary>
    /// Renders once with IsNotTest false and again with it true. The short delay lets the false
    /// state reach the screen, so content that depends on that flag is dropped and rebuilt.
    /// </summary>
    public async Task ResetTournamentDuelist()
    {
        currentItem.IsNotTest = false;
        this.StateHasChanged();
        await Task.Delay(1);
        currentItem.IsNotTest = true;
        this.StateHasChanged();

    }

    /// <summary>
    /// Chooses the registration path from TournamentType.UserPerTeam. A value of 1 registers at
    /// once, more than 1 opens the team dialog, and 0 or less does nothing. Any exception is sent
    /// to the error service and shown through a script alert.
    /// </summary>
    public async Task RegisterTournament()
    {
        OpenSelectTeam = false;
        try
        {
            await Task.Delay(0);
            this.StateHasChanged();
            if (TournamentType.UserPerTeam == 1)
            {
                // Nếu chỉ 1 người
                // Load data  
                await Register1Person();
            }
            else if (TournamentType.UserPerTeam > 1)
            {
                // Nếu nhiều hơn 1 người
                await OpenRegisterModal();

            }
        }
        catch (Exception ex)
        {
            string error = "Error: " + ex.Message;
            await _generalService.SendErrorMessageMessage(error);
            await JSRuntime.InvokeVoidAsync("UserUpdateInformationError");
        }
    }

    /// <summary>
    /// Registers a solo player. It then refreshes the data, closes the dialog, rebuilds the duelist
    /// area and shows a success alert.
    /// </summary>
    public async Task Register1Person()
    {
        IsLoadingRegisterTeam = true;
        await Task.Delay(0);
        this.StateHasChanged();
        // Add user to tournament
        RegisterModel.CustomUserId = User.Id;
        RegisterModel.TournamentId = currentItem.Id;
        await _tournamentService.RegisterTournament(RegisterModel);
        await GetNewData();
        OpenSelectTeam = false;
        await CloseRegisterModal();
        await ResetTournamentDuelist();
        IsLoadingRegisterTeam = false;
        this.StateHasChanged();
        await JSRuntime.InvokeVoidAsync("AddingSuccess");
    }

    /// <summary>
    /// Reloads the page data for tournament id. The user is looked up by the signed-in email only
    /// when User is missing or has no email. Otherwise the cached User is reused. For an anonymous
    /// visitor request.UserId keeps its default value.
    /// </summary>
    public async Task GetNewData()
    {
        TournamentRequest request = new TournamentRequest();
        request.TournamentId = id;

        if ( User == null || string.IsNullOrEmpty(User?.Email))
        {
            var auth = await AuthenticationStateProvider.GetAuthenticationStateAsync();
            // Item1 is the signed-in flag and Item2 is the email passed to the user lookup.
            if (auth.Item1)
            {
                User = await _userService.GetSingleUserByEmail(auth.Item2);
                request.UserId = User.Id;
            }
        }
        else
        {
            request.UserId = User.Id;
        }
        tournamentDetailsPage = await _tournamentService.GetTournamentDetailsByTournamentRequest(request);
        currentItem = tournamentDetailsPage.Tournaments;
        TournamentType = currentItem.TournamentsType;
        // Keeps the deck being edited on the tournament's gameplay type after every refresh.
        currentDeck.GameplayTypeId = TournamentType.GameplayTypeId;
    }

    /// <summary>
    /// Shows placeholder title, description and keywords built from the route gameplay. After the
    /// tournament and gameplay have loaded, these are replaced with the full values.
    /// </summary>
    public async Task GetData()
    {
        IsLoading = true;
        Title = "Chi tiết giải đấu của " + gameplay;
        Description = "Chi tiết giải đấu của " + gameplay;
        Keywords = "ygovietnam, yugioh vietnam, yugioh viet nam, yugi viet nam, ygo vietnam, ygo viet nam," +
            "game, yugi, đấu bài, duel,lá bài,yugioh,yugi-oh, bài ma thuật, tournament, giải đấu " + gameplay;
        this.StateHasChanged();
        await GetNewData();
        CurrentGameplay = await _gameplayService.GetSingleGameplay(gameplay);
        Title = "Chi tiết giải đấu " + TournamentType.Name + " " + currentItem.Name + " | " + CurrentGameplay.Name;
        Description = "Giải đấu " + TournamentType.Name + " " + currentItem.Name + ". " +
            TournamentType.Rules + ". " + currentItem.Description + " | " + CurrentGameplay.Name;
        // The tournament description can hold HTML, so tags are removed before the text is used as
        // the page description.
        Description = NameUltilities.RemoveHtml(Description);
        Keywords = "ygovietnam, yugioh vietnam, yugioh viet nam, yugi viet nam, ygo vietnam, ygo viet nam," +
    "game, yugi, đấu bài, duel,lá bài,yugioh,yugi-oh, bài ma thuật, Giải đấu,"
    + TournamentType.Name + ", " + currentItem.Name + ", " + TournamentType.Rules + ", " + currentItem.Description;
        Image = currentItem.Image.GetCDNLink();
        IsLoading = false;
        this.StateHasChanged();
    }

    /// <summary>
    /// Saves the loaded page data and gameplay as JSON under their field names, so they can be read
    /// back from persisted component state.
    /// </summary>
    private Task Persist()
    {
        ApplicationState.PersistAsJson<TournamentDetailsPage>(nameof(tournamentDetailsPage), tournamentDetailsPage);
        ApplicationState.PersistAsJson<GameplayTypeV2>(nameof(CurrentGameplay), CurrentGameplay);
        return Task.CompletedTask;
    }

    /// <summary>
    /// List.Remove deletes only the first equal entry, so each call takes out one copy. The list is
    /// then sorted again.
    /// </summary>
    protected void removeCurrentCardFromCurrentDeck(Card card)
    {
        if (CurrentCardList.Contains(card))
        {
            CurrentCardList.Remove(card);
        }
        CurrentCardList = CurrentCardList.SortCards();
        this.StateHasChanged();
    }

    protected void removeCurrentCardFromSideDeck(Card card)
    {
        if (SideDeckCardList.Contains(card))
        {
            SideDeckCardList.Remove(card);
        }
        SideDeckCardList = SideDeckCardList.SortCards();
        this.StateHasChanged();
    }

    /// <summary>
    /// Searches cards by the typed text in lower case, using the rush-duel endpoint when the
    /// gameplay slug contains it. An empty result keeps the previous AllCardList, so the picker is
    /// never emptied by a search that finds nothing.
    /// </summary>
    protected async Task OnChangeSelectCurrentCard(object value)
    {
        string Current_Value = value.ToString();
        if (!string.IsNullOrEmpty(Current_Value) && !string.IsNullOrWhiteSpace(Current_Value))
        {
            searchModel.SearchString = Current_Value;
            if (CurrentGameplay.Slug.Contains("rush-duel"))
            {

                var adding_value = await _cardService.GetSearchRushCard(Current_Value.ToLower());
                if (adding_value.Any())
                {
                    AllCardList = adding_value.ToList();
                }
            }
            else
            {

                var adding_value = await _cardService.GetSearchCard(Current_Value.ToLower());
                if (adding_value.Any())
                {
                    AllCardList = adding_value.ToList();
                }
            }
        }
    }

    /// <summary>
    /// Adds a card to whichever list the SideDeck flag selects. The side branch checks only the
    /// side-deck size and the copy count. In the main branch, main-deck cards go to the main count
    /// and all other card types go to the extra count, both held in CurrentCardList.
    /// </summary>
    private void AddCurrentCardFromCurrentDeck(Card card)
    {
        // Skill cards are never added to main or extra deck here.
        bool isNotSkillCard = (!card.IsSkillCard());
        bool Main_deck = (card.Type.IsMainDeckCard());
        if (SideDeck)
        {
            if (SideDeckCardList.Count < CurrentGameplay.SideDeck)
            {
                // Each list allows at most three copies of the same CardId. With two copies
                // present the count is 2, so a third is added, and a fourth is refused.
                if (SideDeckCardList.Count(c => c.CardId == card.CardId) < 3)
                {
                    SideDeckCardList.Add(card);
                }
                SideDeckCardList = SideDeckCardList.SortCards();
            }
        }
        else
        {
            // The single & evaluates all three conditions. A card is added only when it is a
            // non-skill card and its own section, main or extra, still has room.
            if ((CurrentCardList.CountMainDeck() < CurrentGameplay.MainDeck) & Main_deck & isNotSkillCard)
            {

                if (CurrentCardList.Count(c => c.CardId == card.CardId) < 3)
                {
                    CurrentCardList.Add(card);
                }
            }
            else if ((CurrentCardList.CountExtraDeck() < CurrentGameplay.ExtraDeck) & (!Main_deck) & isNotSkillCard)
            {
                if (CurrentCardList.Count(c => c.CardId == card.CardId) < 3)
                {
                    CurrentCardList.Add(card);
                }
            }
            // The list is sorted after every add, so the displayed order stays grouped whichever
            // branch ran.
            CurrentCardList = CurrentCardList.SortCards();
        }
        this.StateHasChanged();
    }
    #region Add/Remove Cards
    /// <summary>
    /// Same main and extra rules as AddCurrentCardFromCurrentDeck, without the side-deck branch,
    /// for buttons that always target the main deck.
    /// </summary>
    private void AddCurrentCardFromCurrentMainDeck(Card card)
    {
        bool isNotSkillCard = (!card.IsSkillCard());
        bool Main_deck = (card.Type.IsMainDeckCard());
        if ((CurrentCardList.CountMainDeck() < CurrentGameplay.MainDeck) & Main_deck & isNotSkillCard)
        {
            if (CurrentCardList.Count(c => c.CardId == card.CardId) < 3)
            {
                CurrentCardList.Add(card);
            }
        }
        else if ((CurrentCardList.CountExtraDeck() < CurrentGameplay.ExtraDeck) & (!Main_deck) & isNotSkillCard)
        {
            if (CurrentCardList.Count(c => c.CardId == card.CardId) < 3)
            {
                CurrentCardList.Add(card);
            }
        }
        CurrentCardList = CurrentCardList.SortCards();
        this.StateHasChanged();
    }

    /// <summary>
    /// Adds to the side deck only, subject to the gameplay's side size and the three-copy limit.
    /// </summary>
    private void AddSideCardFromCurrentDeck(Card card)
    {
        if (SideDeckCardList.Count < CurrentGameplay.SideDeck)
        {
            if (SideDeckCardList.Count(c => c.CardId == card.CardId) < 3)
            {
                SideDeckCardList.Add(card);
            }
            SideDeckCardList = SideDeckCardList.SortCards();
        }
        this.StateHasChanged();
    }

    /// <summary>
    /// Replaces both card lists with the contents of a YDK file. Each card is passed through
    /// AddCurrentCardFromCurrentDeck, so size limits and the three-copy rule still apply. An id
    /// listed four times in the main section makes four calls but adds only three copies.
    /// </summary>
    private async Task LoadFiles(InputFileChangeEventArgs e)
    {
        IsLoadingYDK = true;
        CurrentCardList = new List<Card>();
        SideDeckCardList = new List<Card>();
        base.StateHasChanged();
        var file = e.File;
        //read file here
        var stream = file.OpenReadStream(maxFileSize);
        using var sr = new StreamReader(stream, System.Text.Encoding.UTF8);
        string result = await sr.ReadToEndAsync();
        sr.Close();
        YDK DeckList = DeckConverter.GetCardIdListYDK(result);
        // Distinct ids fetch each card once. Ids the service does not return are left out of the
        // deck.
        List<int> CardIdList = (DeckList.All).Distinct().ToList();


        List<Card> FilteredCardList = new List<Card>();
        if (CurrentGameplay.Slug.Contains("rush-duel"))
        {
            FilteredCardList = await _cardService.GetRushCardByCardIdList(CardIdList);
        }
        else
        {
            FilteredCardList = await _cardService.GetCardByCardIdList(CardIdList);
        }
        foreach (var item in FilteredCardList)
        {
            var currentMainCount = (DeckList.Main).Count(c => c == item.CardId);
            if (currentMainCount > 0)
            {
                // The SideDeck flag routes the following add calls. It keeps whichever value the
                // last imported card set.
                SideDeck = false;
                for (int i = 0; i < currentMainCount; i++)
                {
                    AddCurrentCardFromCurrentDeck(item);
                }
            }
            var currentSideCount = (DeckList.Side).Count(c => c == item.CardId);
            if (currentSideCount > 0)
            {
                SideDeck = true;
                for (int i = 0; i < currentSideCount; i++)
                {
                    AddCurrentCardFromCurrentDeck(item);
                }
            }
        }
        IsLoadingYDK = false;
        base.StateHasChanged();
    }

    /// <summary>
    /// EDOPro import. It follows the same flow as LoadFiles but matches cards by name, ignoring
    /// case, instead of by id.
    /// </summary>
    private async Task LoadFilesEdo(InputFileChangeEventArgs e)
    {
        IsLoadingEDOPro = true;
        CurrentCardList = new List<Card>();
        SideDeckCardList = new List<Card>();
        base.StateHasChanged();
        var file = e.File;
        //read file here
        var stream = file.OpenReadStream(maxFileSize);
        using var sr = new StreamReader(stream, System.Text.Encoding.UTF8);
        string result = await sr.ReadToEndAsync();
        sr.Close();
        DeckListName DeckList = DeckConverter.GetCardNameListEdo(result);
        List<string> CardNameList = (DeckList.All).Distinct().ToList();


        List<Card> FilteredCardList = new List<Card>();
        if (CurrentGameplay.Slug.Contains("rush-duel"))
        {
            FilteredCardList = await _cardService.GetRushCardByCardNameList(CardNameList);
        }
        else
        {
            FilteredCardList = await _cardService.GetCardByCardNameList(CardNameList);
        }
        foreach (var item in FilteredCardList)
        {
            var currentMainCount = (DeckList.Main).Count(c => c.Equals(item.Name, StringComparison.OrdinalIgnoreCase));
            if (currentMainCount > 0)
            {
                SideDeck = false;
                for (int i = 0; i < currentMainCount; i++)
                {
                    AddCurrentCardFromCurrentDeck(item);
                }
            }
            var currentSideCount = (DeckList.Side).Count(c => c.Equals(item.Name, StringComparison.OrdinalIgnoreCase));
            if (currentSideCount > 0)
            {
                SideDeck = true;
                for (int i = 0; i < currentSideCount; i++)
                {
                    AddCurrentCardFromCurrentDeck(item);
                }
            }
        }
        IsLoadingEDOPro = false;
        base.StateHasChanged();
    }

    #endregion
    /// <summary>
    /// Feeds autocomplete suggestions for the typed filter. A blank filter leaves the previous
    /// suggestions as they are.
    /// </summary>
    private async Task OnLoadData(LoadDataArgs args)
    {
        if (!string.IsNullOrWhiteSpace(args.Filter) && !string.IsNullOrEmpty(args.Filter))
        {
            if (CurrentGameplay.Slug.Contains("rush-duel"))
            {
                cardSuggestions = await _cardSuggestionService.SearchRushCardSuggestion(args.Filter);
            }
            else
            {
                cardSuggestions = await _cardSuggestionService.SearchCardSuggestion(args.Filter);
            }
            // InvokeAsync runs the render on the component's dispatcher after the awaited service
            // call.
            await InvokeAsync(StateHasChanged);
        }
    }
    // Open Modal
    public async Task OpenModal(Card card)
    {
        // The card detail dialog opens only on screens narrower than 768 pixels, as reported by
        // the page script.
        double width = await JSRuntime.InvokeAsync<double>("GetScreenWidth");
        if (width < 768)
        {
            currentCard = card;
            await _dialog.Open();
        }
    }

    public async Task OpenRegisterModal()
    {
        IsLoadingTeam = false;
        IsLoadingRegisterTeam = false;
        await _teamRegisterDialog.Open();
    }

    public async Task CloseModal()
    {
        await _dialog.Close();
    }

    public async Task CloseRegisterModal()
    {
        IsLoadingTeam = false;
        IsLoadingRegisterTeam = false;
        await _teamRegisterDialog.Close();
    }

    /// <summary>
    /// Toggles the list of earlier decks. When it opens, the decks are fetched newest first and
    /// page 1 is shown. When it is open, the call closes it without fetching.
    /// </summary>
    public async Task ReUseOldDeck()
    {
        IsLoadingReUsedDeck = true;
        ReUsedCurrentPage = 1;
        await Task.Delay(1);
        this.StateHasChanged();
        if (NotReUsedDeck)
        {
            NotReUsedDeck = false;
            var result = await _deckService.GetReUseTournamentDeckByUserIdAndGameplay(User.Id, gameplay);
            ReUsedAllItem = result.DeckList.OrderByDescending(c => c.Id).ToList();
            ReUsedAllCardList = result.AllCard;
            ReUseditemList = ReUsedAllItem.Take(ReUsedPageSize).ToList();
            if (ReUsedAllItem.Count < ReUsedPageSize)
            {
                // Fewer items than one page, including none, give a single page.
                ReUsedTotalPage = 1;
            }
            else
            {
                // Rounds up, so 25 items with a page size of 10 give 2.5, which becomes 3 pages.
                ReUsedTotalPage = Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(ReUsedAllItem.Count) / Convert.ToDecimal(ReUsedPageSize)));
            }
        }
        else
        {
            NotReUsedDeck = true;
        }
        IsLoadingReUsedDeck = false;
        this.StateHasChanged();
    }
    /// <summary>
    /// Saves the edited deck as a new locked deck and links it to the duelist. Save happens only
    /// when the main count is between MinDeck and MainDeck inclusive. With MinDeck 40 and MainDeck
    /// 60, 39 cards triggers the missing-deck alert, while 40 to 60 cards are saved.
    /// </summary>
    public async Task AddDeck()
    {
        try
        {
            int MainDeckCount = CurrentCardList.CountMainDeck();
            if ((MainDeckCount >= CurrentGameplay.MinDeck) && (MainDeckCount <= CurrentGameplay.MainDeck))
            {
                // CardIDList holds every card in CurrentCardList, extra-deck cards included. Side
                // cards go in their own list.
                currentDeck.CardIDList = CurrentCardList.Select(c => c.CardId).ToList();
                currentDeck.Created = DateTime.UtcNow;
                currentDeck.Updated = currentDeck.Created;
                currentDeck.CustomUserId = User.Id;
                currentDeck.SideDeckCardIDList = SideDeckCardList?.Select(c => c.CardId).ToList();
                currentDeck.IsNotDeletable = true;
                currentDeck.IsNotEditable = true;
                currentDeck.CharacterSkill = null;
                currentDeck.CustomUser = null;
                currentDeck.DeckArchetype = null;
                currentDeck.GameplayType = null;
                if (tournamentDetailsPage.Tournaments.NoSideDeck)
                {
                    currentDeck.SideDeckCardIDList = new List<int>();
                }
                int DeckId = await _deckService.AddDeck(currentDeck);
                //UPdate for deck
                User.DeckCount = User.DeckCount + 1;
                await _userService.UpdateUserDeck(User.Id, User.DeckCount);
                // Refresh Login again
                await _userService.RemoveSingleUserByEmail(User.Email);
                // Update Deck Id into Duelist
                var currentDuelist = tournamentDetailsPage.Duelist;
                if (currentDuelist != null)
                {
                    currentDuelist.DeckId = DeckId;
                    currentDuelist.Competitor = null;
                    currentDuelist.CustomUser = null;
                    currentDuelist.Deck = null;
                    currentDuelist.Tournaments = null;
                    await _tournamentService.EditDuelist(currentDuelist);
                }
                // Close Deck Editor
                IsOpenDeckEditor = false;
                await GetNewData();
                this.StateHasChanged();
                await JSRuntime.InvokeVoidAsync("UserAddDeck");
            }
            else
            {
                await JSRuntime.InvokeVoidAsync("UserDeckMissing");
            }
        }
        catch (Exception ex)
        {

            // Any failure while saving is shown only as a generic script alert.
            await JSRuntime.InvokeVoidAsync("SomethingWentWrong");
        }
    }

    // Select Team

    public async Task OpenSelectTeamArea()
    {
        // Clears the previous team choice and shows the loading state, then fetches the
        // tournament's teams and duelists by route id.
        IsLoadingTeam = true;
        SelectedTeam = new Competitor();
        SelectTeamList = new List<Competitor>();
        SelectDuelList = new List<Duelist>();
        await Task.Delay(0);
        OpenSelectTeam = true;
        this.StateHasChanged();
        var result = await _tournamentService.GetTournamentTeamAndDuelistModel(id);
        SelectTeamList = result.Competitor.ToList();
        SelectDuelList = result.Duelist.ToList();
        IsLoadingTeam = false;
        IsLoadingRegisterTeam = false;
        IsLoadingJoinTeam = false;
        this.StateHasChanged();
    }

    // Join Team
    public async Task JoinTeam(Competitor team)
    {
        // Registers the user into the chosen team through CompetitorId, then refreshes and closes
        // the selection and dialog.
        IsLoadingJoinTeam = true;
        SelectedTeam = team;
        await Task.Delay(0);
        this.StateHasChanged();
        TeamRegisterModel.CustomUserId = User.Id;
        TeamRegisterModel.TournamentId = currentItem.Id;
        TeamRegisterModel.CompetitorId = team.Id;
        await _tournamentService.RegisterTournament(TeamRegisterModel);
        await GetNewData();
        StateHasChanged();
        await ResetTournamentDuelist();
        OpenSelectTeam = false;
        IsLoadingJoinTeam = false;
        SelectedTeam = new Competitor();
        await CloseRegisterModal();
        this.StateHasChanged();
        await JSRuntime.InvokeVoidAsync("AddingSuccess");
    }

    public void BackSelectRegistration()
    {
        OpenSelectTeam = false;
        this.StateHasChanged();
    }
    public void Navigate()
    {
        // Flips IsDownloading on each call.
        if (IsDownloading)
        {
            IsDownloading = false;
        }
        else
        {
            IsDownloading = true;
        }
    }
}
