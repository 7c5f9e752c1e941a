// Stand-in for the maker's Bralavia.CommonExtended library (not served by any registry): the
// ContainerBuilder shortcuts the controllers register their components with, over Autofac.
using Autofac;
using Autofac.Builder;

namespace Bralavia.CommonExtended
{
    public static class ContainerBuilderExtensions
    {
        /// <summary>
        /// Registers T by type; Autofac builds it through its constructor, a new instance per resolve.
        /// </summary>
        public static IRegistrationBuilder<T, ConcreteReflectionActivatorData, SingleRegistrationStyle> Register<T>(this ContainerBuilder builder)
            where T : notnull
        {
            return builder.RegisterType<T>();
        }

        /// <summary>
        /// Registers an instance made by the caller.
        /// </summary>
        public static IRegistrationBuilder<T, SimpleActivatorData, SingleRegistrationStyle> Register<T>(this ContainerBuilder builder, T instance)
            where T : class
        {
            return builder.RegisterInstance(instance);
        }
    }
}
