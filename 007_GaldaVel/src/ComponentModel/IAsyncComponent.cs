/*
 * Component variant with an extra Starting call beyond IComponent's lifecycle methods.
 */
namespace GaldaVel.ComponentModel
{
    internal interface IAsyncComponent : IComponent
    {
        void Starting();
    }
}
