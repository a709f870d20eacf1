/*
 * Defines a base class of empty virtual hooks for game events (first step, leaving mid-game, win,
 * lose or draw, hint, restart, undo, and the game-over actions), so calling any of them on a plain
 * instance does nothing.
 */
namespace UI
{
    /// <summary>
    /// A subclass overrides only the hooks it needs, and the rest keep the empty body.
    /// </summary>
    public class GameEventState
    {
        public virtual void firstStep()
        {
        }

        public virtual void leaveWhilePlaying()
        {
        }

        public virtual void win()
        {
        }

        public virtual void lose()
        {
        }

        public virtual void draw()
        {
        }

        public virtual void hint()
        {
        }

        public virtual void restart()
        {
        }

        public virtual void undo()
        {
        }

        public virtual void over_ad()
        {
        }

        public virtual void over_restart()
        {
        }

        public virtual void over_nextLevel()
        {
        }

        public virtual void over_close()
        {
        }
    }
}
