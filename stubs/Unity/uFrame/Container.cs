// Stand-in (working replacement) for uFrame's IOC container, which can't be had here: services are
// registered by type, resolved, and injected into [Inject] fields and properties.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace uFrame.IOC
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InjectAttribute : Attribute
    {
    }

    /// <summary>
    /// Holds the services in the order they were registered.
    /// </summary>
    public sealed class UFrameContainer
    {
        private readonly List<object> _services = new List<object>();

        public IEnumerable<object> Services => _services;

        /// <summary>
        /// Registers the service under its own type; a second one of the same type replaces the
        /// first.
        /// </summary>
        public void RegisterService<T>(T service)
        {
            _services.RemoveAll(s => s.GetType() == service.GetType());
            _services.Add(service);
        }

        /// <summary>
        /// The service of that type (or a subtype), or null.
        /// </summary>
        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type type) => _services.FirstOrDefault(s => s.GetType() == type) ?? _services.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>
        /// Sets every [Inject] field and property of the object (its base types' too) to the
        /// registered service of that type.
        /// </summary>
        public void Inject(object target)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(flags).Where(f => f.IsDefined(typeof(InjectAttribute))))
                {
                    field.SetValue(target, Resolve(field.FieldType));
                }
                foreach (var property in type.GetProperties(flags).Where(p => p.IsDefined(typeof(InjectAttribute)) && p.CanWrite))
                {
                    property.SetValue(target, Resolve(property.PropertyType));
                }
            }
        }
    }
}
