/*
 * Small extension helpers: an enum's integer value, a user check that requires a non-null user
 * with a positive Id, and two parsers. The parsers turn pasted deck text into Main and Side lists,
 * then join them into All as Main followed by Side.
 */
namespace ZENRETIA2.Shared.Extension
{
    public static class EnumExtensions
    {
        public static int GetIntValue(this Enum value) => Convert.ToInt32(value);
    }

    public static class UserExtension
    {
        public static bool IsValid(this CustomUser user) => user != null && user.Id > 0;
    }

    public static class DeckConverter
    {
        /// <summary>
        /// A .ydk file: ids under #main and #extra go to Main, ids under !side to Side.
        /// </summary>
        public static YDK GetCardIdListYDK(this string text)
        {
            var deck = new YDK();
            // Card lines that come before any header go to Main.
            var section = deck.Main;
            foreach (var line in Lines(text))
            {
                if (line.StartsWith("!side", StringComparison.OrdinalIgnoreCase))
                {
                    section = deck.Side;
                }
                else if (line.StartsWith("#main", StringComparison.OrdinalIgnoreCase) || line.StartsWith("#extra", StringComparison.OrdinalIgnoreCase))
                {
                    // #extra also targets Main, so extra-deck ids end up mixed into Main, since
                    // YDK has no Extra list.
                    section = deck.Main;
                }
                else if (int.TryParse(line, out int id))
                {
                    // Lines that are not integers, such as other # comments, are skipped. For
                    // example, "#main\n1\n2\n!side\n3" gives Main [1,2], Side [3] and All [1,2,3].
                    section.Add(id);
                }
            }
            deck.All = deck.Main.Concat(deck.Side).ToList();
            return deck;
        }

        /// <summary>
        /// An EDOPro text list: a section line ("Main Deck:", "Extra Deck:", "Side Deck:", "#main", "!side")
        /// starts a section; a card line is "3 Name" or "Name" (one copy).
        /// </summary>
        public static DeckListName GetCardNameListEdo(this string text)
        {
            var deck = new DeckListName();
            var section = deck.Main;
            foreach (var line in Lines(text))
            {
                if (line.EndsWith(':') || line.StartsWith('#') || line.StartsWith('!'))
                {
                    // "Extra Deck:" and "#extra" select Main, and any header containing "side"
                    // selects Side.
                    section = line.Contains("side", StringComparison.OrdinalIgnoreCase) ? deck.Side : deck.Main;
                    continue;
                }
                var parts = line.Split(' ', 2);
                int count = 1;
                string name = line;
                // "3 Foo Bar" gives three copies of "Foo Bar". A line without a leading number is
                // one copy of the whole line, and a count of 0 adds nothing.
                if (parts.Length == 2 && int.TryParse(parts[0], out int n))
                {
                    count = n;
                    name = parts[1].Trim();
                }
                section.AddRange(Enumerable.Repeat(name, count));
            }
            deck.All = deck.Main.Concat(deck.Side).ToList();
            return deck;
        }

        /// <summary>
        /// Splitting on \n and then trimming also strips the \r from CRLF text. Null text and blank
        /// lines yield no lines.
        /// </summary>
        private static IEnumerable<string> Lines(string text) =>
            (text ?? "").Split('\n').Select(c => c.Trim()).Where(c => c.Length > 0);
    }
}
