// Stand-in for the tournament server: one in-memory store, loaded from data.json beside this file.
// The data services in Services.cs read and change it; nothing is saved to disk.
using System.Text.Json;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.gRPCService;

namespace Backend
{
    public class CompetitorRow : Competitor
    {
        public int TournamentId { get; set; }
    }

    public class DuelistRow : Duelist
    {
        public int TournamentId { get; set; }
    }

    public class BackendStore
    {
        public List<GameplayTypeV2> Gameplays { get; set; } = new();
        public List<Card> Cards { get; set; } = new();
        public List<Card> RushCards { get; set; } = new();
        /// <summary>Archetypes by gameplay slug; the one named "None" is the no-archetype entry.</summary>
        public Dictionary<string, List<DeckArchetype>> Archetypes { get; set; } = new();
        /// <summary>Character skills by gameplay type id.</summary>
        public Dictionary<int, List<CharacterSkill>> Skills { get; set; } = new();
        public List<CustomUser> Users { get; set; } = new();
        public List<Tournaments> Tournaments { get; set; } = new();
        public Dictionary<Guid, int> TournamentGuids { get; set; } = new();
        public List<CompetitorRow> Competitors { get; set; } = new();
        public List<DuelistRow> Duelists { get; set; } = new();
        public List<Deck> Decks { get; set; } = new();

        public static BackendStore Load()
        {
            using var stream = typeof(BackendStore).Assembly.GetManifestResourceStream("data.json");
            return JsonSerializer.Deserialize<BackendStore>(stream);
        }

        /// <summary>A detached copy, so callers can change what they get without changing the store.</summary>
        public static T Copy<T>(T item) => item == null ? default : JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(item));

        public IEnumerable<Card> AllCards => Cards.Concat(RushCards);

        public GameplayTypeV2 GameplayBySlug(string slug) => Gameplays.FirstOrDefault(c => c.Slug == slug);

        public int NextId<T>(IEnumerable<T> rows, Func<T, int> id) => rows.Select(id).DefaultIfEmpty(0).Max() + 1;
    }
}
