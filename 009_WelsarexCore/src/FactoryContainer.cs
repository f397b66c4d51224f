using System.Linq;

namespace Welsarex.Core
{
    /// <summary>
    /// A factory made of factories: the first held factory, in lookup order, that supports the
    /// parameters creates the object; with none, Create gives null.
    /// </summary>
    public class FactoryContainer : ServiceContainer<IFactory>, IFactory
    {
        public object Create(object parameters)
        {
            return Items.FirstOrDefault(f => f.IsSupported(parameters))?.Create(parameters);
        }

        public bool IsSupported(object parameters)
        {
            return Items.Any(f => f.IsSupported(parameters));
        }
    }
}
