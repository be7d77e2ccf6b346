using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace GasDetectionTraining.Xfvvm
{
    /// <summary>
    /// The assemblies in which ViewLocator looks for views.
    /// </summary>
    public static class AssemblySource
    {
        public static readonly ObservableCollection<Assembly> Instance = new ObservableCollection<Assembly>();

        /// <summary>
        /// Finds a type by its full name in the registered assemblies; AssemblySourceCache
        /// replaces it with a cached look-up.
        /// </summary>
        public static Func<string, Type> FindTypeByName = name =>
            Instance.Select(assembly => assembly.GetType(name)).FirstOrDefault(type => type != null);
    }
}
