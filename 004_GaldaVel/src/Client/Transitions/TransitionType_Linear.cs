namespace GaldaVel.Client.Transitions
{
    /// <summary>
    /// Moves values at a constant speed over the given time.
    /// </summary>
    public class TransitionType_Linear : ITransitionType
    {
        public TransitionType_Linear(int milliseconds)
        {
            Duration = milliseconds;
        }

        public int Duration { get; private set; }
    }
}
