/*
 * Enum used for TournamentDetailsPage.CongratsGraphic. Its only member is 1, so the default value
 * 0 matches no member.
 */
namespace ShareComponent.Shared
{
    public enum GraphicType
    {
        Winnter = 1
    }
}
