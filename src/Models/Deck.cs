namespace ProjectCardGame.Models
{
    /// <summary>
    /// Holds one deck row: ID|name|cards, the cards as the row holds them (card IDs joined by ',').
    /// </summary>
    public class Deck
    {
        public int ID;
        public string name;
        public string cards;
        public DeckType type;

        public Deck(string[] data, DeckType type)
        {
            ID = int.Parse(data[0]);
            name = data[1];
            cards = data[2];
            this.type = type;
        }

        public string GetDeckCards()
        {
            return cards;
        }

        public override string ToString()
        {
            return string.Format("ID => {0}; name => {1}; cards => {2}; type => {3};", ID, name, cards, type);
        }
    }
}
