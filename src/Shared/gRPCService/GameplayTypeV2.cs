/*
 * Limits for one gameplay format. EditDeck accepts a deck only when its main-deck card count is
 * between MinDeck and MainDeck inclusive.
 */
namespace ZENRETIA2.Shared.gRPCService
{
    public class GameplayTypeV2
    {
        public int GameplayTypeId { get; set; }
        public string Name { get; set; }
        public string Slug { get; set; }
        public bool IsHidden { get; set; }
        public bool CardLimit { get; set; }
        public int MinDeck { get; set; }
        public int MainDeck { get; set; }
        public int ExtraDeck { get; set; }
        public int SideDeck { get; set; }
    }
}
