using System.Xml.Serialization;

namespace Paipa
{
    /// <summary>
    /// Raised with the sender and the highest score when the high scores change.
    /// </summary>
    public delegate void HighscoresChanged( HighscoreComponent sender, Highscore highestScore );
}
