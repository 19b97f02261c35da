namespace GaldaVel.Client.Transitions
{
    /// <summary>
    /// How a transition moves its values over time.
    /// </summary>
    public interface ITransitionType
    {
        /// <summary>
        /// How long the transition takes, in milliseconds.
        /// </summary>
        int Duration { get; }
    }
}
