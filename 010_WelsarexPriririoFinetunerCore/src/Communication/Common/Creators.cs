/*
 * Provides two Type-keyed factory bases. One builds a single type T through a delegate that
 * subclasses assign. The other forwards requests to a FactoryContainer that subclasses fill.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.Common
{
    using System;
    using Welsarex.Core;

    public abstract class BaseCreator<T> : Service, IFactory
    {
        protected Func<T> InstanceCreator;

        public virtual object Create(object parameters)
        {
            if (!this.IsSupported(parameters))
            {
                return null;
            }

            return InstanceCreator();
        }
        public virtual bool IsSupported(object parameters)
        {
            if (InstanceCreator == null)
            {
                return false;
            }

            Type type = parameters as Type;

            if (type != null)
            {
                // Only the exact type T matches. A base type or interface of T is rejected, as are
                // a non-Type argument and an unset InstanceCreator, so Create returns null in
                // those cases.
                return (type == typeof(T));
            }

            return false;
        }
    }
    public abstract class BaseCreatorFactory : Service, IFactory
    {
        protected readonly FactoryContainer FactoryContainer = new FactoryContainer();

        public object Create(object parameters)
        {
            return FactoryContainer.Create(parameters as Type);
        }

        public bool IsSupported(object parameters)
        {
            return FactoryContainer.IsSupported(parameters as Type);
        }
    }
}
