/*
 * Carries a GameResult through standard EventHandler events; the result is set only in the
 * constructor.
 */
using System;

namespace Assets.Scripts.General
{
    public class GameResultEventArgs : EventArgs
    {
        public GameResultEventArgs(GameResult gameResult)
        {
            this.GameResult = gameResult;
        }

        public GameResult GameResult { get; private set; }
    }
}
