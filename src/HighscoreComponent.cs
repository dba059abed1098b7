// Stands in for "The XNA Highscores Component" named in the credits, an outside component that
// no package registry serves. It holds only what this game calls: a local table of the best 100
// scores, kept as XML on the storage device.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace Paipa
{
    /// <summary>
    /// Raised with the sender and the highest score when the high scores change.
    /// </summary>
    public delegate void HighscoresChanged( HighscoreComponent sender, Highscore highestScore );

    /// <summary>
    /// One entry of the table; public fields and a public constructor so it serialises to XML.
    /// </summary>
    public class Highscore
    {
        public string Gamer;
        public uint Score;
        public DateTime When;
    }

    /// <summary>
    /// Keeps the table best first and loads or saves it on a later frame, when asked through
    /// userWantsToLoad_ and saveSoon_ and a connected storage device is there.
    /// </summary>
    public class HighscoreComponent : GameComponent
    {
        public static HighscoreComponent Global;

        private const int MaxScores = 100;

        public bool userWantsToLoad_;
        public bool saveSoon_;

        private StorageDevice device_;
        private string name_;
        private List<Highscore> scores_ = new List<Highscore>();

        /// <summary>
        /// A null device means the one StorageManager selects; name is the storage container the
        /// table's file is kept in.
        /// </summary>
        public HighscoreComponent(Game game, StorageDevice device, string name)
            : base(game)
        {
            device_ = device;
            name_ = name;
            Global = this;
        }

        public static string NameFromPlayer(PlayerIndex player)
        {
            return Gamer.SignedInGamers[player].Gamertag;
        }

        /// <summary>
        /// Adds the player's score and asks StorageManager for a save, which it hands back through
        /// saveSoon_ in its order of work. The table holds no text but the gamertag, so message is
        /// not kept. Returns the entry, so the caller can find it again by its time.
        /// </summary>
        public Highscore SetNewScore(PlayerIndex player, uint score, string message)
        {
            Highscore entry = new Highscore();
            entry.Gamer = NameFromPlayer(player);
            entry.Score = score;
            entry.When = DateTime.Now;
            Insert(entry);
            StorageManager.HighscoreSaveRequested = true;
            return entry;
        }

        /// <summary>
        /// Copies the table, best first, into scores and returns the number of entries. The
        /// entries are new objects, so the caller may change them.
        /// </summary>
        public int GetHighscores(Highscore[] scores)
        {
            for (int i = 0; i < scores_.Count; i++)
            {
                scores[i] = new Highscore();
                scores[i].Gamer = scores_[i].Gamer;
                scores[i].Score = scores_[i].Score;
                scores[i].When = scores_[i].When;
            }
            return scores_.Count;
        }

        /// <summary>
        /// Puts the entry after all with the same or a higher score and drops what falls past
        /// the 100th place.
        /// </summary>
        private void Insert(Highscore entry)
        {
            int index = scores_.FindIndex(delegate(Highscore h) { return h.Score < entry.Score; });
            scores_.Insert(index < 0 ? scores_.Count : index, entry);
            if (scores_.Count > MaxScores)
                scores_.RemoveAt(MaxScores);
        }

        public override void Update(GameTime gameTime)
        {
            StorageDevice device = (device_ != null) ? device_ : StorageManager.StorageDevice;

            if ((userWantsToLoad_ || saveSoon_) && device != null && device.IsConnected)
            {
                StorageContainer container = device.OpenContainer(name_);
                string filename = Path.Combine(container.Path, "highscores.xml");
                XmlSerializer serializer = new XmlSerializer(typeof(List<Highscore>));

                if (userWantsToLoad_)
                {
                    // The saved entries are merged into the ones in memory, so a score set
                    // before its save has run is kept, and one already here is not doubled.
                    if (File.Exists(filename))
                    {
                        // A file that can't be read is passed over, and the next save writes it anew.
                        List<Highscore> saved = new List<Highscore>();
                        FileStream file = File.Open(filename, FileMode.Open);
                        try
                        {
                            saved = (List<Highscore>)serializer.Deserialize(file);
                        }
                        catch (InvalidOperationException e)
                        {
                            System.Diagnostics.Trace.WriteLine(e.Message);
                        }
                        file.Close();
                        foreach (Highscore h in saved)
                        {
                            if (!scores_.Exists(delegate(Highscore s) { return s.Gamer == h.Gamer && s.Score == h.Score && s.When == h.When; }))
                                Insert(h);
                        }
                    }
                    userWantsToLoad_ = false;
                }
                else
                {
                    FileStream file = File.Open(filename, FileMode.Create);
                    serializer.Serialize(file, scores_);
                    file.Close();
                    saveSoon_ = false;
                }

                container.Dispose();
            }

            base.Update(gameTime);
        }
    }
}
