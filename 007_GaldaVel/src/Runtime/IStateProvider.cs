namespace GaldaVel.Runtime
{
    /// <summary>
    /// This is a simple dictionary interface
    /// </summary>
    public interface IStateProvider
    {
        object this[object key] { get; set; }

        bool TryGetValue(object key, out object value);

        void Remove(object key);
    }
}
