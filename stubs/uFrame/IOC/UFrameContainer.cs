// Stand-in for uFrame (uFrame.IOC): a container of instances keyed by type, filling [Inject] fields.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace uFrame.IOC
{
    public interface IUFrameContainer
    {
        TBase Resolve<TBase>(string name = null, bool requireInstance = false, params object[] args);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class InjectAttribute : Attribute
    {
    }

    public class UFrameContainer : IUFrameContainer
    {
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        /// <summary>The instance registered for exactly TBase, or default when there is none (name and args are not used).</summary>
        public TBase Resolve<TBase>(string name = null, bool requireInstance = false, params object[] args)
        {
            object instance;
            return instances.TryGetValue(typeof(TBase), out instance) ? (TBase)instance : default(TBase);
        }

        public void RegisterInstance(Type baseType, object instance)
        {
            instances[baseType] = instance;
        }

        public bool IsRegistered(Type type)
        {
            return instances.ContainsKey(type);
        }

        /// <summary>Sets every instance field marked [Inject] (private ones of base classes too) whose type is registered.</summary>
        public void Inject(object obj)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = obj.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    object instance;
                    if (field.IsDefined(typeof(InjectAttribute), true) && instances.TryGetValue(field.FieldType, out instance))
                        field.SetValue(obj, instance);
                }
            }
        }
    }
}
