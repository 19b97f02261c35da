/*
 * Mutable attribute bag that adds setting, removing and clearing to the read-only view.
 */
namespace GaldaVel
{
    public interface IAttributes : IReadOnlyAttributes
    {
        new object this[string name] { get; set; }

        void Remove(string name);

        void Clear();
    }
}
