/*
 * Deck kind; Default is the zero value, so an unset type reads as Default.
 */
namespace ProjectCardGame.Models
{
    public enum DeckType
    {
        Default,
        Custom
    }
}
