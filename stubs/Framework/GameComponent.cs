// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework): not XNA itself; holds only what this game calls.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public interface IGameComponent
    {
        void Initialize();
    }

    public class GameComponent : IGameComponent
    {
        public GameComponent(Game game)
        {
            Game = game;
            Enabled = true;
        }

        public Game Game { get; private set; }
        public bool Enabled { get; set; }

        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
    }

    /// <summary>Components in the order they were added; one added after the game has initialised is initialised at once.</summary>
    public sealed class GameComponentCollection : IEnumerable<IGameComponent>
    {
        readonly List<IGameComponent> items = new List<IGameComponent>();
        readonly Game game;

        internal GameComponentCollection(Game game) { this.game = game; }

        public void Add(IGameComponent item)
        {
            items.Add(item);
            if (game.IsInitialized)
                item.Initialize();
        }

        internal IGameComponent[] Snapshot() { return items.ToArray(); }

        public IEnumerator<IGameComponent> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }
}
