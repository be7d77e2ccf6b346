/*
 * Install indexes every type of the assemblies already registered and subscribes to later
 * additions. It then swaps FindTypeByName for a dictionary look-up, so a name that is not in the
 * cache gives null. Types of removed assemblies stay in the cache.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Reflection;

namespace GasDetectionTraining.Xfvvm
{
    /// <summary>
    /// Indexes the types of each assembly added to AssemblySource by full name.
    /// </summary>
    public static class AssemblySourceCache
    {
        /// <summary>
        /// The indexer overwrites entries, so when two assemblies define the same full name, the
        /// one indexed last wins.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Type> TypeNameCache = new ConcurrentDictionary<string, Type>();

        public static void Install()
        {
            // Removing the handler before adding it keeps exactly one subscription when Install
            // runs more than once.
            AssemblySource.Instance.CollectionChanged -= OnAssembliesChanged;
            AssemblySource.Instance.CollectionChanged += OnAssembliesChanged;
            foreach (var assembly in AssemblySource.Instance)
            {
                AddTypes(assembly);
            }
            AssemblySource.FindTypeByName = name => TypeNameCache.TryGetValue(name, out var type) ? type : null;
        }

        private static void OnAssembliesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Reset, such as a Clear, carries null NewItems, so the loop then adds nothing.
            foreach (Assembly assembly in e.NewItems ?? new Assembly[0])
            {
                AddTypes(assembly);
            }
        }

        private static void AddTypes(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes())
            {
                TypeNameCache[type.FullName] = type;
            }
        }
    }
}
