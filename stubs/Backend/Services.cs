// Stand-in for the tournament server's data services, over the in-memory BackendStore.
// Every answer is computed from the store's data; changes stay in memory until the program stops.
using InterfaceService.Services;
using ShareComponent.Shared;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.Extension;

namespace Backend
{
    public class TournamentService : ITournamentService
    {
        private readonly BackendStore _store;

        public TournamentService(BackendStore store) => _store = store;

        public Task<TournamentDetailsPage> GetTournamentDetailsByTournamentRequest(TournamentRequest request)
        {
            lock (_store)
            {
                var tournament = _store.Tournaments.FirstOrDefault(c => c.Id == request.TournamentId);
                if (tournament == null)
                {
                    return Task.FromResult(new TournamentDetailsPage { Tournaments = new Tournaments() });
                }
                var type = tournament.TournamentsType;
                var user = _store.Users.FirstOrDefault(c => c.Id != 0 && c.Id == request.UserId);
                var duelist = _store.Duelists.FirstOrDefault(c => user != null && c.TournamentId == tournament.Id && c.CustomUserId == user.Id);
                bool registrationOpen = tournament.IsOpen && tournament.IsRegister && !tournament.IsFinished;
                if (request.CanRegisterDirectly == true && tournament.CanSubmitDeckFromQrCode && user != null && duelist == null)
                {
                    duelist = Register(tournament, user, 0);
                }

                var competitors = _store.Competitors.Where(c => c.TournamentId == tournament.Id).ToList();
                bool teamPlaces = competitors.Count < type.MaxTeam;
                bool memberPlaces = type.UserPerTeam > 1 && competitors.Any(c => _store.Duelists.Count(d => d.CompetitorId == c.Id) < type.UserPerTeam);
                var teamDuelists = _store.Duelists.Where(c => c.CompetitorId == duelist?.CompetitorId).ToList();
                var competitor = competitors.FirstOrDefault(c => c.Id == duelist?.CompetitorId);

                var shown = BackendStore.Copy(tournament);
                shown.CustomUser = BackendStore.Copy(_store.Users.FirstOrDefault(c => c.Id == tournament.CustomUserId));
                shown.COUNTUserRegister = _store.Duelists.Count(c => c.TournamentId == tournament.Id);

                var page = new TournamentDetailsPage
                {
                    Tournaments = shown,
                    User = BackendStore.Copy(user),
                    Duelist = BackendStore.Copy<Duelist>(duelist),
                    IsUserRegistered = duelist != null,
                    IsWithdrawAble = duelist != null && registrationOpen,
                    IsUserBeAbleToRegister = user != null && duelist == null && registrationOpen && (teamPlaces || memberPlaces),
                    IsSubmitedDeck = duelist?.DeckId > 0,
                    IsCreateAbleCount = duelist?.DeckId > 0,
                    UserRegisterDeckId = duelist?.DeckId ?? 0,
                    CanCreateTeam = type.UserPerTeam > 1 && teamPlaces,
                    IsSingleUser = type.UserPerTeam <= 1,
                    DuelistRoleId = type.UserPerTeam > 1 && duelist != null && duelist.Id == teamDuelists.Min(c => c.Id) ? DuelistRole.TeamCaptain.GetIntValue() : 0,
                    CongratsGraphic = tournament.IsFinished && competitor?.Rank == 1 ? GraphicType.Winnter : default,
                    CurrentTournamentDeckList = _store.Decks.Where(c => user != null && c.CustomUserId == user.Id && c.GameplayTypeId == type.GameplayTypeId).Select(BackendStore.Copy).ToList()
                };
                return Task.FromResult(page);
            }
        }

        public Task<int> GetTournamentIdByGuid(Guid guid)
        {
            return Task.FromResult(_store.TournamentGuids.TryGetValue(guid, out int id) ? id : 0);
        }

        public Task<TournamentTeamAndDuelistModel> GetTournamentTeamAndDuelistModel(int tournamentId)
        {
            lock (_store)
            {
                var duelists = _store.Duelists.Where(c => c.TournamentId == tournamentId).OrderBy(c => c.Id).Select(c =>
                {
                    var duelist = BackendStore.Copy<Duelist>(c);
                    duelist.CustomUser = BackendStore.Copy(_store.Users.FirstOrDefault(d => d.Id == c.CustomUserId));
                    return duelist;
                });
                return Task.FromResult(new TournamentTeamAndDuelistModel
                {
                    Competitor = _store.Competitors.Where(c => c.TournamentId == tournamentId).OrderBy(c => c.Id).Select(BackendStore.Copy<Competitor>).ToList(),
                    Duelist = duelists.ToList()
                });
            }
        }

        /// <summary>
        /// With a RegisterTeamTournamentModel naming a team the user joins it; otherwise a new competitor
        /// is made, with the user as its captain in a team tournament.
        /// </summary>
        public Task RegisterTournament(RegisterTournamentModel model)
        {
            lock (_store)
            {
                var tournament = _store.Tournaments.FirstOrDefault(c => c.Id == model.TournamentId);
                var user = _store.Users.FirstOrDefault(c => c.Id == model.CustomUserId);
                if (tournament != null && user != null && !_store.Duelists.Any(c => c.TournamentId == tournament.Id && c.CustomUserId == user.Id))
                {
                    Register(tournament, user, (model as RegisterTeamTournamentModel)?.CompetitorId ?? 0);
                }
            }
            return Task.CompletedTask;
        }

        private DuelistRow Register(Tournaments tournament, CustomUser user, int competitorId)
        {
            if (!_store.Competitors.Any(c => c.Id == competitorId && c.TournamentId == tournament.Id))
            {
                competitorId = _store.NextId(_store.Competitors, c => c.Id);
                _store.Competitors.Add(new CompetitorRow { Id = competitorId, TournamentId = tournament.Id, Name = user.ShowName, Image = user.Image ?? "", Guid = Guid.NewGuid() });
            }
            var duelist = new DuelistRow
            {
                Id = _store.NextId(_store.Duelists, c => c.Id),
                TournamentId = tournament.Id,
                CompetitorId = competitorId,
                CustomUserId = user.Id,
                Name = user.ShowName,
                Image = user.Image ?? "",
                Guid = Guid.NewGuid()
            };
            _store.Duelists.Add(duelist);
            return duelist;
        }

        public Task CancelRegister(RegisterTournamentModel model)
        {
            lock (_store)
            {
                var duelist = _store.Duelists.FirstOrDefault(c => c.Id == model.DuelistId && c.TournamentId == model.TournamentId);
                if (duelist != null)
                {
                    _store.Duelists.Remove(duelist);
                    if (!_store.Duelists.Any(c => c.CompetitorId == duelist.CompetitorId))
                    {
                        _store.Competitors.RemoveAll(c => c.Id == duelist.CompetitorId);
                    }
                }
            }
            return Task.CompletedTask;
        }

        public Task EditDuelist(Duelist duelist)
        {
            lock (_store)
            {
                var row = _store.Duelists.FirstOrDefault(c => c.Id == duelist.Id);
                if (row != null)
                {
                    row.DeckId = duelist.DeckId;
                }
            }
            return Task.CompletedTask;
        }
    }

    public class DeckService : IDeckService
    {
        private readonly BackendStore _store;

        public DeckService(BackendStore store) => _store = store;

        public Task<int> AddDeck(Deck deck)
        {
            lock (_store)
            {
                var row = BackendStore.Copy(deck);
                row.Id = _store.NextId(_store.Decks, c => c.Id);
                _store.Decks.Add(row);
                return Task.FromResult(row.Id);
            }
        }

        public Task EditDeck(Deck deck)
        {
            lock (_store)
            {
                int index = _store.Decks.FindIndex(c => c.Id == deck.Id);
                if (index >= 0)
                {
                    _store.Decks[index] = BackendStore.Copy(deck);
                }
            }
            return Task.CompletedTask;
        }

        public Task<Deck> GetDeckById(int id)
        {
            lock (_store)
            {
                return Task.FromResult(BackendStore.Copy(_store.Decks.FirstOrDefault(c => c.Id == id)));
            }
        }

        /// <summary>The user's tournament decks (the ones marked not editable) of one gameplay.</summary>
        public Task<ReUseTournamentDeckModel> GetReUseTournamentDeckByUserIdAndGameplay(int userId, string gameplaySlug)
        {
            lock (_store)
            {
                var gameplay = _store.GameplayBySlug(gameplaySlug);
                var decks = _store.Decks.Where(c => c.CustomUserId == userId && c.IsNotEditable && c.GameplayTypeId == gameplay?.GameplayTypeId)
                    .Select(BackendStore.Copy).ToList();
                foreach (var deck in decks)
                {
                    deck.DeckArchetype = BackendStore.Copy(_store.Archetypes.GetValueOrDefault(gameplaySlug ?? "")?.FirstOrDefault(c => c.Id == deck.DeckArchetypeId));
                    deck.CharacterSkill = BackendStore.Copy(_store.Skills.GetValueOrDefault(deck.GameplayTypeId)?.FirstOrDefault(c => c.Id == deck.CharacterSkillId));
                    deck.GameplayType = new GameplayType { Slug = gameplaySlug };
                }
                var ids = decks.SelectMany(c => c.CardIDList.Concat(c.SideDeckCardIDList ?? new List<int>())).ToHashSet();
                return Task.FromResult(new ReUseTournamentDeckModel
                {
                    DeckList = decks,
                    AllCard = _store.AllCards.Where(c => ids.Contains(c.CardId)).Select(BackendStore.Copy).ToList()
                });
            }
        }
    }
}
