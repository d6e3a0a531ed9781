/*
 * Declares the asynchronous data contracts the tournament page uses for tournaments, decks, cards,
 * card-name suggestions, archetypes, character skills, users and gameplay types. Most card lookups
 * come in pairs: one reads the standard card set and the other reads the Rush set.
 * ServiceRegistration binds each contract to a singleton over one shared BackendStore. CardService
 * answers both card contracts, and ArchetypeService answers both the archetype and the skill
 * contracts.
 */
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.gRPCService;

namespace InterfaceService.Services
{
    public interface ITournamentService
    {
        Task<TournamentDetailsPage> GetTournamentDetailsByTournamentRequest(TournamentRequest request);
        Task<int> GetTournamentIdByGuid(Guid guid);
        Task<TournamentTeamAndDuelistModel> GetTournamentTeamAndDuelistModel(int tournamentId);
        Task RegisterTournament(RegisterTournamentModel model);
        Task CancelRegister(RegisterTournamentModel model);
        Task EditDuelist(Duelist duelist);
    }

    public interface IDeckService
    {
        Task<int> AddDeck(Deck deck);
        Task EditDeck(Deck deck);
        Task<Deck> GetDeckById(int id);
        Task<ReUseTournamentDeckModel> GetReUseTournamentDeckByUserIdAndGameplay(int userId, string gameplaySlug);
    }

    public interface ICardService
    {
        Task<List<Card>> GetNumberOfCard(int number);
        Task<List<Card>> GetNumberOfRushCard(int number);
        Task<List<Card>> GetListCardByDeckId(int deckId);
        Task<List<Card>> GetCardByCardIdList(List<int> ids);
        Task<List<Card>> GetRushCardByCardIdList(List<int> ids);
        /// <summary>
        /// Takes card names like those GetCardNameListEdo produces, while the id lookups above take
        /// ids like those GetCardIdListYDK produces.
        /// </summary>
        Task<List<Card>> GetCardByCardNameList(List<string> names);
        Task<List<Card>> GetRushCardByCardNameList(List<string> names);
        Task<List<Card>> GetSearchCard(string search);
        Task<List<Card>> GetSearchRushCard(string search);
    }

    public interface ICardSuggestionService
    {
        Task<List<CardSuggestion>> SearchCardSuggestion(string search);
        Task<List<CardSuggestion>> SearchRushCardSuggestion(string search);
    }

    public interface IArchetypeService
    {
        Task<List<DeckArchetype>> GetAllArchetypeByGameplaySlug(string slug);
        Task<DeckArchetype> GetNoArchetypeByGameplaySlug(string slug);
    }

    public interface ICharacterService
    {
        /// <summary>
        /// Keyed by the numeric gameplay type id, whereas the archetype lookups take the gameplay
        /// slug.
        /// </summary>
        Task<List<CharacterSkill>> GetDistinctCharacterSkillByGameplayId(int gameplayTypeId);
    }

    public interface IUserService
    {
        Task<CustomUser> GetSingleUserByEmail(string email);
        Task<List<CustomUser>> SearchUserByUsername(string username);
        Task UpdateUserDeck(int userId, int deckCount);
        Task RemoveSingleUserByEmail(string email);
    }

    public interface IGameplayService
    {
        Task<List<GameplayTypeV2>> GetShowGamePlay();
        Task<GameplayTypeV2> GetSingleGameplay(string slug);
    }
}
