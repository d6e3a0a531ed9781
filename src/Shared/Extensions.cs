/*
 * Classifies cards by case-insensitive substring matches on their Type text. A type containing
 * Fusion, Synchro, XYZ or Link is extra deck; a type with Skill and none of those is in neither
 * deck; any other non-null type is main deck. SortCards orders by a key that tests extra deck
 * first (3), then Spell (1), then Trap (2), and otherwise 0, so skill cards sort with monsters;
 * ties break by Name and then CardId. The file also holds string checks, CDN link building and
 * HTML tag stripping.
 */
using System.Text.RegularExpressions;

namespace ZENRETIA2.Shared
{
    public static class CardExtension
    {
        private static readonly string[] ExtraDeckTypes = { "Fusion", "Synchro", "XYZ", "Link" };

        public static bool IsSkillCard(this Card card) => card.Type?.Contains("Skill", StringComparison.OrdinalIgnoreCase) == true;

        /// <summary>
        /// A null Type is in neither deck, so such cards are left out of both the counts and the
        /// filtered lists.
        /// </summary>
        public static bool IsMainDeckCard(this string type) =>
            type != null && !type.Contains("Skill", StringComparison.OrdinalIgnoreCase) && !IsExtraDeckCard(type);

        private static bool IsExtraDeckCard(string type) =>
            type != null && ExtraDeckTypes.Any(c => type.Contains(c, StringComparison.OrdinalIgnoreCase));

        public static List<Card> GetMainDeckCards(this List<Card> cards) => cards.Where(c => c.Type.IsMainDeckCard()).ToList();

        public static List<Card> GetExtraDeckCards(this List<Card> cards) => cards.Where(c => IsExtraDeckCard(c.Type)).ToList();

        public static int CountMainDeck(this List<Card> cards) => cards.Count(c => c.Type.IsMainDeckCard());

        public static int CountExtraDeck(this List<Card> cards) => cards.Count(c => IsExtraDeckCard(c.Type));

        public static bool IsMainDeck(this List<Card> cards) => cards.Any(c => c.Type.IsMainDeckCard());

        public static bool IsExtraDeck(this List<Card> cards) => cards.Any(c => IsExtraDeckCard(c.Type));

        /// <summary>
        /// Case-sensitive and lower-case only, unlike the other checks here. Null gives false.
        /// </summary>
        public static bool isRushDuel(this string slug) => slug?.Contains("rush-duel") == true;

        /// <summary>
        /// Monsters, then spells, then traps, then the extra deck; copies of a card stay together.
        /// </summary>
        public static List<Card> SortCards(this List<Card> cards) =>
            cards.OrderBy(c => IsExtraDeckCard(c.Type) ? 3
                    : c.Type?.Contains("Spell", StringComparison.OrdinalIgnoreCase) == true ? 1
                    : c.Type?.Contains("Trap", StringComparison.OrdinalIgnoreCase) == true ? 2 : 0)
                .ThenBy(c => c.Name)
                .ThenBy(c => c.CardId)
                .ToList();
    }

    public static class StringExtension
    {
        public static bool IsMetaDuelist(this string uri) => uri?.Contains("meta-duelist", StringComparison.OrdinalIgnoreCase) == true;

        /// <summary>
        /// Null, whitespace, and "None" in any case with surrounding spaces all count as none.
        /// </summary>
        public static bool IsNone(this string value) => string.IsNullOrWhiteSpace(value) || value.Trim().Equals("None", StringComparison.OrdinalIgnoreCase);

        public static bool IsValid(this string value) => !string.IsNullOrWhiteSpace(value);
    }

    public static class ImageExtension
    {
        public const string CdnRoot = "https://cdn.example/storage/";

        public static string GetCDNLink(this string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return "";
            }
            // For example, "/img/a.png" becomes CdnRoot plus "img/a.png".
            return Uri.IsWellFormedUriString(path, UriKind.Absolute) ? path : CdnRoot + path.TrimStart('/');
        }
    }

    public static class NameUltilities
    {
        /// <summary>
        /// Strips everything from each &lt; to the next &gt;. HTML entities stay encoded, and null
        /// gives "".
        /// </summary>
        public static string RemoveHtml(string text) => Regex.Replace(text ?? "", "<[^>]*>", "");
    }
}
