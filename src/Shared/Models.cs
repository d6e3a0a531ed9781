/*
 * Plain data shapes passed between the tournament page and the data services. They cover cards,
 * decks, archetypes, skills, users, competitors, duelists, tournaments, request and registration
 * models, parsed deck lists and a few enums. Decks reference cards through id lists, with separate
 * main and side lists, and each foreign-key id sits next to its navigation object.
 * TournamentDetailsPage is the only type with behaviour: it turns a user into a pending Duelist.
 */
using ShareComponent.Shared;

namespace ZENRETIA2.Shared
{
    public class Card
    {
        /// <summary>
        /// EditDeck stores this value in Deck.CardIDList, one entry per copy.
        /// </summary>
        public int CardId { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        /// <summary>
        /// Free text that CardExtension classifies by substring. A null Type places the card in no
        /// deck.
        /// </summary>
        public string Type { get; set; }
        public int Password { get; set; }
    }

    public class GameplayType
    {
        public string Slug { get; set; }
    }

    public class Deck
    {
        public int Id { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// Holds every card in the editor list, extra-deck cards included, with one entry per copy.
        /// </summary>
        public List<int> CardIDList { get; set; } = new();
        /// <summary>
        /// EditDeck sets this to null when SideDeckCardList is null, and to an empty list when the
        /// tournament has NoSideDeck.
        /// </summary>
        public List<int> SideDeckCardIDList { get; set; } = new();
        public DateTime Created { get; set; }
        public DateTime Updated { get; set; }
        public int CustomUserId { get; set; }
        /// <summary>
        /// EditDeck nulls these navigation objects before saving, so only the id properties go out
        /// with the deck.
        /// </summary>
        public CustomUser CustomUser { get; set; }
        public int DeckArchetypeId { get; set; }
        public DeckArchetype DeckArchetype { get; set; }
        public int CharacterSkillId { get; set; }
        public CharacterSkill CharacterSkill { get; set; }
        public int GameplayTypeId { get; set; }
        public GameplayType GameplayType { get; set; }
        public bool IsNotDeletable { get; set; }
        public bool IsNotEditable { get; set; }
    }

    public class DeckArchetype
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public bool IsHidden { get; set; }
    }

    public class CharacterSkill
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsHidden { get; set; }
    }

    public class CardSuggestion
    {
        public string Name { get; set; }
    }

    public class Search
    {
        public string SearchString { get; set; }
        public int Count { get; set; } = 1;
    }

    public class CustomUser
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public string Username { get; set; }
        public string CustomUsername { get; set; }
        /// <summary>
        /// AddUser copies this into Duelist.Name.
        /// </summary>
        public string ShowName { get; set; }
        public string Image { get; set; }
        public int DeckCount { get; set; }
    }

    public class Competitor
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public Guid Guid { get; set; }
        public int Rank { get; set; }
    }

    public class Duelist
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public Guid Guid { get; set; }
        public int DeckId { get; set; }
        public Deck Deck { get; set; }
        public int CompetitorId { get; set; }
        public Competitor Competitor { get; set; }
        public int CustomUserId { get; set; }
        public CustomUser CustomUser { get; set; }
        public Tournaments Tournaments { get; set; }
    }

    public class TournamentsType
    {
        public int GameplayTypeId { get; set; }
        public string Name { get; set; }
        public string Rules { get; set; }
        public int MaxTeam { get; set; }
        public int UserPerTeam { get; set; }
    }

    public class Tournaments
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Notes { get; set; }
        public string RegisteringInformation { get; set; }
        public string Image { get; set; }
        public string ImageContainerLink { get; set; }
        public string CreateBy { get; set; }
        public DateTime Created { get; set; }
        public int COUNTUserRegister { get; set; }
        /// <summary>
        /// Starts as an empty object rather than null.
        /// </summary>
        public TournamentsType TournamentsType { get; set; } = new();
        public int CustomUserId { get; set; }
        public CustomUser CustomUser { get; set; }
        public bool IsNotTest { get; set; }
        public bool IsOpen { get; set; }
        public bool IsFinished { get; set; }
        public bool IsRegister { get; set; }
        /// <summary>
        /// When set, EditDeck saves an empty side deck whatever the editor held.
        /// </summary>
        public bool NoSideDeck { get; set; }
        public bool NotSubmitDeck { get; set; }
        public bool CanSubmitDeckFromQrCode { get; set; }
        public int TournamentDuelTypeId { get; set; }
        public int TournamentBanlistTypeId { get; set; }
    }

    /// <summary>
    /// What the tournament pages show for one tournament and the signed-in user.
    /// </summary>
    public class TournamentDetailsPage
    {
        /// <summary>
        /// Starts null, and EditDeck reads NoSideDeck from it, so it must be filled before a deck
        /// is saved.
        /// </summary>
        public Tournaments Tournaments { get; set; }
        public CustomUser User { get; set; }
        public Duelist Duelist { get; set; }
        public bool IsUserRegistered { get; set; }
        public bool IsWithdrawAble { get; set; }
        public bool IsUserBeAbleToRegister { get; set; }
        public bool IsSubmitedDeck { get; set; }
        public bool IsCreateAbleCount { get; set; }
        public int UserRegisterDeckId { get; set; }
        public bool CanCreateTeam { get; set; }
        public bool IsSingleUser { get; set; }
        public int DuelistRoleId { get; set; }
        public GraphicType CongratsGraphic { get; set; }
        public List<Deck> CurrentTournamentDeckList { get; set; } = new();
        /// <summary>
        /// Duelists chosen for the team who have not registered yet.
        /// </summary>
        public List<Duelist> UserList { get; set; } = new();

        public void AddUser(CustomUser user)
        {
            // Copies only the id, ShowName and Image. The new Duelist keeps Id 0, DeckId 0 and an
            // empty Guid. Adding the same user twice gives two entries, and a null user throws
            // NullReferenceException.
            UserList.Add(new Duelist { CustomUserId = user.Id, Name = user.ShowName, Image = user.Image });
        }
    }

    public class TournamentUsers
    {
        public List<TournamentUser> AddUsers { get; set; } = new();
    }

    public class TournamentUser
    {
        public string Username { get; set; }
        public string Name { get; set; }
    }

    public class TournamentRequest
    {
        public int TournamentId { get; set; }
        public int UserId { get; set; }
        public bool? CanRegisterDirectly { get; set; }
    }

    public class RegisterTournamentModel
    {
        public int CustomUserId { get; set; }
        public int TournamentId { get; set; }
        public int DuelistId { get; set; }
    }

    /// <summary>
    /// Adds the team. Because it is also a RegisterTournamentModel, it can be passed to
    /// RegisterTournament and CancelRegister.
    /// </summary>
    public class RegisterTeamTournamentModel : RegisterTournamentModel
    {
        public int CompetitorId { get; set; }
    }

    public class TournamentTeamAndDuelistModel
    {
        public IEnumerable<Competitor> Competitor { get; set; } = new List<Competitor>();
        public IEnumerable<Duelist> Duelist { get; set; } = new List<Duelist>();
    }

    public class ReUseTournamentDeckModel
    {
        public IEnumerable<Deck> DeckList { get; set; } = new List<Deck>();
        public List<Card> AllCard { get; set; } = new();
    }

    public class YDK
    {
        public List<int> All { get; set; } = new();
        public List<int> Main { get; set; } = new();
        public List<int> Side { get; set; } = new();
    }

    public class DeckListName
    {
        public List<string> All { get; set; } = new();
        public List<string> Main { get; set; } = new();
        public List<string> Side { get; set; } = new();
    }

    /// <summary>
    /// Starts at 1, so by implicit increment SwissSystem is 2 and RoundRobin is 3.
    /// </summary>
    public enum TournamentDuelType
    {
        Elimination = 1,
        SwissSystem,
        RoundRobin
    }

    /// <summary>
    /// Default is 1 and the members that follow count up to 5.
    /// </summary>
    public enum TournamentBanlistType
    {
        Default = 1,
        ZENRETIARanking,
        ZENRETIABasedRankingWithTechCard,
        ZENRETIABasedRankingWithoutHighPotential,
        ZENRETIABasedRankingWithoutHighPotentialWithTechCard
    }

    public enum DuelistRole
    {
        TeamCaptain = 1
    }
}
