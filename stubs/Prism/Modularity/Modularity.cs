// Stand-in for Prism 4 (Microsoft.Practices.Prism.Modularity): the module catalog and the module
// manager. The catalog lists ModuleInfos (name, assembly-qualified type name, names of the modules
// it depends on); the manager creates each module through the container in dependency order
// (otherwise catalog order), calls IModule.Initialize and raises LoadModuleCompleted after each.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    public class ModuleInfo
    {
        public ModuleInfo(string name, string type, params string[] dependsOn)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("A module needs a name.", "name");
            }
            if (string.IsNullOrEmpty(type))
            {
                throw new ArgumentException("A module needs a type.", "type");
            }
            ModuleName = name;
            ModuleType = type;
            DependsOn = dependsOn == null ? new List<string>() : new List<string>(dependsOn);
        }

        public string ModuleName { get; private set; }

        public string ModuleType { get; private set; }

        public IList<string> DependsOn { get; private set; }
    }

    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> modules = new List<ModuleInfo>();

        public IEnumerable<ModuleInfo> Modules
        {
            get { return modules; }
        }

        public ModuleCatalog AddModule(ModuleInfo moduleInfo)
        {
            if (moduleInfo == null)
            {
                throw new ArgumentNullException("moduleInfo");
            }
            // This stub throws InvalidOperationException at once for a repeated name; Prism 4 adds
            // the module and reports the duplicate with DuplicateModuleException when the catalog
            // is validated.
            if (modules.Any(m => m.ModuleName == moduleInfo.ModuleName))
            {
                throw new InvalidOperationException("The catalog already has a module named " + moduleInfo.ModuleName + ".");
            }
            modules.Add(moduleInfo);
            return this;
        }
    }

    public class LoadModuleCompletedEventArgs : EventArgs
    {
        public LoadModuleCompletedEventArgs(ModuleInfo moduleInfo)
        {
            ModuleInfo = moduleInfo;
        }

        public ModuleInfo ModuleInfo { get; private set; }
    }

    public interface IModuleManager
    {
        event EventHandler<LoadModuleCompletedEventArgs> LoadModuleCompleted;

        void Run();
    }

    public class ModuleManager : IModuleManager
    {
        private readonly IUnityContainer container;
        private readonly IModuleCatalog catalog;

        public ModuleManager(IUnityContainer container, IModuleCatalog catalog)
        {
            this.container = container;
            this.catalog = catalog;
        }

        public event EventHandler<LoadModuleCompletedEventArgs> LoadModuleCompleted;

        // Initializes every module of the catalog once, each after the modules it depends on.
        public void Run()
        {
            // Every catalog module is initialized here, whereas Prism 4 runs only modules whose
            // InitializationMode is WhenAvailable and leaves OnDemand ones to LoadModule.
            Dictionary<string, ModuleInfo> byName = catalog.Modules.ToDictionary(m => m.ModuleName);
            var done = new HashSet<string>();
            var inProgress = new HashSet<string>();
            foreach (ModuleInfo moduleInfo in catalog.Modules)
            {
                Load(moduleInfo, byName, done, inProgress);
            }
        }

        private void Load(ModuleInfo moduleInfo, Dictionary<string, ModuleInfo> byName, HashSet<string> done, HashSet<string> inProgress)
        {
            if (done.Contains(moduleInfo.ModuleName))
            {
                return;
            }
            if (!inProgress.Add(moduleInfo.ModuleName))
            {
                throw new InvalidOperationException("Module " + moduleInfo.ModuleName + " depends on itself through its dependencies.");
            }
            foreach (string dependency in moduleInfo.DependsOn)
            {
                ModuleInfo dependencyInfo;
                if (!byName.TryGetValue(dependency, out dependencyInfo))
                {
                    throw new InvalidOperationException("Module " + moduleInfo.ModuleName + " depends on " + dependency + ", which is not in the catalog.");
                }
                Load(dependencyInfo, byName, done, inProgress);
            }
            // A type that cannot be found or a module whose Initialize throws passes its own
            // exception straight out, while Prism 4's initializer wraps such failures in
            // ModuleInitializeException.
            Type moduleType = Type.GetType(moduleInfo.ModuleType, true);
            var module = (IModule)container.Resolve(moduleType, null);
            module.Initialize();
            inProgress.Remove(moduleInfo.ModuleName);
            done.Add(moduleInfo.ModuleName);
            EventHandler<LoadModuleCompletedEventArgs> handler = LoadModuleCompleted;
            if (handler != null)
            {
                handler(this, new LoadModuleCompletedEventArgs(moduleInfo));
            }
        }
    }
}
