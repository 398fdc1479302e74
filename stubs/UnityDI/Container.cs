// Stand-in for the UnityDI library: a small real container. Instances are registered by type,
// Resolve hands them out, BuildUp fills the [Dependency] fields and properties of an object.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityDI
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class DependencyAttribute : Attribute
    {
    }

    public static class ContainerHolder
    {
        public static Container Container { get; set; } = new Container();
    }

    public class Container
    {
        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public Container RegisterInstance<T>(T instance)
        {
            _instances[typeof(T)] = instance;
            return this;
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            object instance;
            if (_instances.TryGetValue(type, out instance)) return instance;
            throw new InvalidOperationException("UnityDI: nothing is registered for " + type.FullName);
        }

        public void BuildUp(object target)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                    if (f.IsDefined(typeof(DependencyAttribute), true)) f.SetValue(target, Resolve(f.FieldType));
                foreach (PropertyInfo p in t.GetProperties(flags))
                    if (p.IsDefined(typeof(DependencyAttribute), true)) p.SetValue(target, Resolve(p.PropertyType));
            }
        }
    }
}
