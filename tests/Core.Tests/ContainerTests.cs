using System;
using System.Linq;
using Welsarex.Core;
using Xunit;

public class ContainerTests
{
    interface IAlpha { }
    interface IBeta { }
    interface IDelta { }
    interface IGamma { }
    class Alpha : Service, IAlpha { }
    class Beta : Service, IBeta, IDisposable
    {
        public int Disposed;
        public void Dispose() => Disposed++;
    }
    class Delta : Service, IDelta { }
    /// <summary>
    /// Gamma is itself a container, so lookups can be tested through nested containers.
    /// </summary>
    class Gamma : ServiceContainer<IService>, IGamma { }

    /// <summary>
    /// Create returns Tag, which shows which factory answered. IsSupported casts the request to
    /// Type.
    /// </summary>
    class Maker : Service, IFactory
    {
        public Type Makes; public string Tag;
        public object Create(object p) => Tag;
        public bool IsSupported(object p) => (Type)p == Makes;
    }

    [Fact]
    public void FindServiceFindsTheServiceRegisteredForTheInterfaceAlsoInsideHeldContainers()
    {
        var alpha = new Alpha();
        var beta = new Beta();
        var delta = new Delta();
        var gamma = new Gamma();
        gamma.Add(delta);
        var services = new ServiceContainer<IService>();
        services.Add(alpha);
        services.Add(beta);
        services.Add(gamma);

        Assert.Same(beta, services.FindService<IBeta>());
        Assert.Same(alpha, services.FindService(typeof(IAlpha)));
        Assert.Same(gamma, services.FindService<IGamma>());
        // Delta is registered only inside gamma, yet the outer container finds it.
        Assert.Same(delta, services.FindService<IDelta>());
        // This is true because Beta implements IDisposable.
        Assert.True(services.ImplementsService<IDisposable>());
    }

    [Fact]
    public void WhatIsNotRegisteredPrivateRemovedOrOnlyHeldInsideAnInterfaceListEntryIsNotFound()
    {
        var services = new ServiceContainer<IService>();
        var beta = new Beta();
        var gamma = new Gamma();
        gamma.Add(new Delta());
        // A Private entry is never found. An InterfaceList entry is found itself, but what it
        // holds is not searched.
        services.Add(new Alpha(), ServiceAccess.Private);
        services.Add(beta);
        services.Add(gamma, ServiceAccess.InterfaceList);
        services.Remove(beta);

        Assert.Null(services.FindService<IAlpha>());
        Assert.Null(services.FindService<IBeta>());
        Assert.Null(services.FindService<IDelta>());
        Assert.False(services.ImplementsService<IDelta>());
        Assert.Same(gamma, services.FindService<IGamma>());
    }

    [Fact]
    public void LookupOrderIsPriority1ThenRegistrationOrderThenOptional()
    {
        var a = Enumerable.Range(0, 4).Select(_ => new Alpha()).ToArray();
        var services = new ServiceContainer<IService>();
        services.Add(a[0], ServiceAccess.Optional);
        services.Add(a[1]);
        services.Add(a[2], ServiceAccess.Priority1);
        services.Add(a[3]);

        // Priority1 entries come first, then entries in registration order, and Optional entries
        // come last.
        Assert.Equal(new[] { a[2], a[1], a[3], a[0] }, services.FindServices<IAlpha>());
    }

    [Fact]
    public void DisposeDisposesWhatTheContainerHoldsAndEmptiesIt()
    {
        var beta = new Beta();
        var services = new ServiceContainer<IService>();
        services.Add(beta);
        services.Add(new Alpha());

        // Dispose calls Dispose once on each IDisposable entry and then empties the container.
        services.Dispose();

        Assert.Equal(1, beta.Disposed);
        Assert.Null(services.FindService<IAlpha>());
    }

    [Fact]
    public void FactoryContainerCreatesWithTheFirstFactoryThatSupportsTheRequest()
    {
        var factories = new FactoryContainer();
        factories.Add(new Maker { Makes = typeof(int), Tag = "int" });
        factories.Add(new Maker { Makes = typeof(string), Tag = "late" });
        // This factory is added last but wins because of Priority1. A request that no factory
        // supports gives null.
        factories.Add(new Maker { Makes = typeof(string), Tag = "first" }, ServiceAccess.Priority1);

        Assert.Equal("first", factories.Create(typeof(string)));
        Assert.Equal("int", factories.Create(typeof(int)));
        Assert.Null(factories.Create(typeof(double)));
        Assert.False(factories.IsSupported(typeof(double)));
    }
}
