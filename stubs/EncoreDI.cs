// Stand-in for the Encore dependency-injection container (Encore.DI): an object id names its class,
// which is looked up among the loaded assemblies and created once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Encore.DI
{
    public static class DIContext
    {
        private static readonly Dictionary<string, object> _objects = new Dictionary<string, object>();

        public static object GetObject(string id)
        {
            lock (_objects)
            {
                if (!_objects.TryGetValue(id, out object instance))
                {
                    Type type = AppDomain.CurrentDomain.GetAssemblies()
                        .SelectMany(assembly => assembly.GetTypes())
                        .FirstOrDefault(candidate => candidate.Name == id && !candidate.IsAbstract);
                    if (type == null)
                    {
                        throw new InvalidOperationException("No class is named " + id + ".");
                    }
                    instance = Activator.CreateInstance(type);
                    _objects.Add(id, instance);
                }
                return instance;
            }
        }
    }
}
