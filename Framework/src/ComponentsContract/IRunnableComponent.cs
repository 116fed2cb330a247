/*
 * A component that the component manager starts after creating it and stops at shutdown.
 */
namespace QUAREVIA.Framework.Core.ComponentsContract
{
    public interface IRunnableComponent
    {
        void Start();

        void Stop();
    }
}
