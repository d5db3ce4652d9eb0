// Stand-in for Zenject (not Zenject itself): [Inject] methods (base classes' private ones too, base first) and
// constructors, a container with instance and singleton bindings that resolves circular method injection,
// PlaceholderFactory<T>.Create() from a prefab, and the installer base that a SceneContext runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    /// <summary>
    /// Only methods and constructors take this attribute here, so fields and properties are never
    /// injected, unlike Zenject, which also injects marked fields and properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public class InjectAttribute : Attribute { }

    public class DiContainer
    {
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();
        private readonly HashSet<Type> singles = new HashSet<Type>();
        private readonly HashSet<object> injected = new HashSet<object>();

        /// <summary>
        /// A type given Bind but never AsSingle cannot be resolved here and throws, whereas Zenject
        /// treats such a binding as transient and builds a new object each time.
        /// </summary>
        public ConcreteBinder Bind<T>()
        {
            return Bind(typeof(T));
        }

        public ConcreteBinder Bind(Type type)
        {
            return new ConcreteBinder(this, type);
        }

        public void BindInstance<T>(T instance)
        {
            instances[typeof(T)] = instance;
        }

        public FactoryBinder<T, TFactory> BindFactory<T, TFactory>() where TFactory : PlaceholderFactory<T>, new()
        {
            return new FactoryBinder<T, TFactory>(this);
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        /// <summary> A dependency is injected before it is handed on, unless its injection is already under way </summary>
        public object Resolve(Type type)
        {
            if (!instances.TryGetValue(type, out object instance))
            {
                if (!singles.Contains(type)) throw new InvalidOperationException("Unable to resolve " + type.Name);
                ConstructorInfo constructor = type.GetConstructors().OrderByDescending(c => c.IsDefined(typeof(InjectAttribute))).First();
                instance = instances[type] = constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
            }
            Inject(instance);
            return instance;
        }

        public void Inject(object target)
        {
            if (!injected.Add(target)) return;
            List<Type> hierarchy = new List<Type>();
            for (Type type = target.GetType(); type != null; type = type.BaseType) hierarchy.Insert(0, type);
            foreach (MethodInfo method in hierarchy.SelectMany(type => type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
            {
                if (method.IsDefined(typeof(InjectAttribute)))
                {
                    method.Invoke(target, method.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
                }
            }
        }

        public class ConcreteBinder
        {
            private readonly DiContainer container;
            private readonly Type type;

            public ConcreteBinder(DiContainer container, Type type)
            {
                this.container = container;
                this.type = type;
            }

            public void AsSingle()
            {
                container.singles.Add(type);
            }

            public void FromInstance(object instance)
            {
                container.instances[type] = instance;
            }
        }
    }

    public class FactoryBinder<T, TFactory> where TFactory : PlaceholderFactory<T>, new()
    {
        private readonly DiContainer container;

        public FactoryBinder(DiContainer container)
        {
            this.container = container;
        }

        public void FromComponentInNewPrefab(GameObject prefab)
        {
            container.BindInstance(new TFactory { container = container, prefab = prefab });
        }
    }

    public abstract class PlaceholderFactory<T>
    {
        internal DiContainer container;
        internal GameObject prefab;

        public T Create()
        {
            GameObject clone = Object.Instantiate(prefab);
            foreach (MonoBehaviour behaviour in clone.GetComponentsInChildren<MonoBehaviour>(true)) container.Inject(behaviour);
            return clone.GetComponentInChildren<T>(true);
        }
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        public DiContainer Container { get; internal set; }

        public abstract void InstallBindings();
    }

    /// <summary>
    /// Nothing in this stub calls Run, unlike Zenject's SceneContext, which runs itself on Awake by
    /// default.
    /// </summary>
    public class SceneContext : MonoBehaviour
    {
        public DiContainer Container { get; private set; }

        /// <summary> Runs the scene's installers, then injects every MonoBehaviour in the scene </summary>
        public void Run()
        {
            Container = new DiContainer();
            foreach (MonoInstaller installer in FindObjectsOfType<MonoInstaller>(true))
            {
                installer.Container = Container;
                installer.InstallBindings();
            }
            foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>(true)) Container.Inject(behaviour);
        }
    }
}
