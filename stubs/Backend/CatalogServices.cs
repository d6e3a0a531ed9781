// Stand-in for the tournament server's card, archetype, skill, user, gameplay and error-report services,
// over the in-memory BackendStore.
using InterfaceService.Services;
using InterfaceService.Services.Common;
using Microsoft.Extensions.Logging;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.gRPCService;

namespace Backend
{
    public class CardService : ICardService, ICardSuggestionService
    {
        private readonly BackendStore _store;

        public CardService(BackendStore store) => _store = store;

        private static Task<List<Card>> Answer(IEnumerable<Card> cards) => Task.FromResult(cards.Select(BackendStore.Copy).ToList());

        private static bool NameContains(Card card, string search) => card.Name.Contains(search ?? "", StringComparison.OrdinalIgnoreCase);

        private static bool NameIn(Card card, List<string> names) => names.Any(c => c.Equals(card.Name, StringComparison.OrdinalIgnoreCase));

        public Task<List<Card>> GetNumberOfCard(int number) => Answer(_store.Cards.Take(number));

        public Task<List<Card>> GetNumberOfRushCard(int number) => Answer(_store.RushCards.Take(number));

        public Task<List<Card>> GetListCardByDeckId(int deckId)
        {
            var deck = _store.Decks.FirstOrDefault(c => c.Id == deckId);
            var ids = deck == null ? new List<int>() : deck.CardIDList.Concat(deck.SideDeckCardIDList ?? new List<int>()).ToList();
            return Answer(_store.AllCards.Where(c => ids.Contains(c.CardId)));
        }

        public Task<List<Card>> GetCardByCardIdList(List<int> ids) => Answer(_store.Cards.Where(c => ids.Contains(c.CardId)));

        public Task<List<Card>> GetRushCardByCardIdList(List<int> ids) => Answer(_store.RushCards.Where(c => ids.Contains(c.CardId)));

        public Task<List<Card>> GetCardByCardNameList(List<string> names) => Answer(_store.Cards.Where(c => NameIn(c, names)));

        public Task<List<Card>> GetRushCardByCardNameList(List<string> names) => Answer(_store.RushCards.Where(c => NameIn(c, names)));

        public Task<List<Card>> GetSearchCard(string search) => Answer(_store.Cards.Where(c => NameContains(c, search)));

        public Task<List<Card>> GetSearchRushCard(string search) => Answer(_store.RushCards.Where(c => NameContains(c, search)));

        public Task<List<CardSuggestion>> SearchCardSuggestion(string search) =>
            Task.FromResult(_store.Cards.Where(c => NameContains(c, search)).Select(c => new CardSuggestion { Name = c.Name }).ToList());

        public Task<List<CardSuggestion>> SearchRushCardSuggestion(string search) =>
            Task.FromResult(_store.RushCards.Where(c => NameContains(c, search)).Select(c => new CardSuggestion { Name = c.Name }).ToList());
    }

    public class ArchetypeService : IArchetypeService, ICharacterService
    {
        private readonly BackendStore _store;

        public ArchetypeService(BackendStore store) => _store = store;

        private List<DeckArchetype> Archetypes(string slug) => _store.Archetypes.GetValueOrDefault(slug ?? "") ?? new List<DeckArchetype>();

        public Task<List<DeckArchetype>> GetAllArchetypeByGameplaySlug(string slug) =>
            Task.FromResult(Archetypes(slug).Where(c => !c.Name.IsNone()).Select(BackendStore.Copy).ToList());

        public Task<DeckArchetype> GetNoArchetypeByGameplaySlug(string slug) =>
            Task.FromResult(BackendStore.Copy(Archetypes(slug).FirstOrDefault(c => c.Name.IsNone())));

        public Task<List<CharacterSkill>> GetDistinctCharacterSkillByGameplayId(int gameplayTypeId) =>
            Task.FromResult((_store.Skills.GetValueOrDefault(gameplayTypeId) ?? new List<CharacterSkill>()).DistinctBy(c => c.Name).Select(BackendStore.Copy).ToList());
    }

    public class UserService : IUserService
    {
        private readonly BackendStore _store;
        private readonly Dictionary<string, CustomUser> _cache = new(StringComparer.OrdinalIgnoreCase);

        public UserService(BackendStore store) => _store = store;

        /// <summary>
        /// The user with that e-mail, made on the first sign-in of an e-mail the store does not know;
        /// the answer is cached until RemoveSingleUserByEmail.
        /// </summary>
        public Task<CustomUser> GetSingleUserByEmail(string email)
        {
            lock (_store)
            {
                if (!_cache.TryGetValue(email, out var cached))
                {
                    var user = _store.Users.FirstOrDefault(c => string.Equals(c.Email, email, StringComparison.OrdinalIgnoreCase));
                    if (user == null)
                    {
                        var name = email.Split('@')[0];
                        user = new CustomUser { Id = _store.NextId(_store.Users, c => c.Id), Email = email, Username = name, CustomUsername = name, ShowName = name, Image = "" };
                        _store.Users.Add(user);
                    }
                    cached = BackendStore.Copy(user);
                    _cache[email] = cached;
                }
                return Task.FromResult(cached);
            }
        }

        public Task<List<CustomUser>> SearchUserByUsername(string username) =>
            Task.FromResult(_store.Users.Where(c => c.Username.Contains(username ?? "", StringComparison.OrdinalIgnoreCase)).Select(BackendStore.Copy).ToList());

        public Task UpdateUserDeck(int userId, int deckCount)
        {
            lock (_store)
            {
                var user = _store.Users.FirstOrDefault(c => c.Id == userId);
                if (user != null)
                {
                    user.DeckCount = deckCount;
                }
            }
            return Task.CompletedTask;
        }

        public Task RemoveSingleUserByEmail(string email)
        {
            lock (_store)
            {
                _cache.Remove(email ?? "");
            }
            return Task.CompletedTask;
        }
    }

    public class GameplayService : IGameplayService
    {
        private readonly BackendStore _store;

        public GameplayService(BackendStore store) => _store = store;

        public Task<List<GameplayTypeV2>> GetShowGamePlay() => Task.FromResult(_store.Gameplays.Where(c => !c.IsHidden).Select(BackendStore.Copy).ToList());

        public Task<GameplayTypeV2> GetSingleGameplay(string slug) => Task.FromResult(BackendStore.Copy(_store.GameplayBySlug(slug)) ?? new GameplayTypeV2());
    }

    public class GeneralService : IGeneralService
    {
        private readonly ILogger<GeneralService> _logger;

        public GeneralService(ILogger<GeneralService> logger) => _logger = logger;

        public Task SendErrorMessageMessage(string message)
        {
            _logger.LogError("{Message}", message);
            return Task.CompletedTask;
        }
    }
}
