/*
 * Stores a device's name, id and version, all fixed at construction. The first two constructors
 * take Name from the runtime type's simple name, so a subclass reports its own class name rather
 * than BaseHardware. Id and Version stay empty strings unless a constructor sets them.
 */
using Welsarex.Core.Data;

namespace Welsarex.Priririo.Finetuner.Core.Hardware
{
    public abstract class BaseHardware : BaseModel, IHardware
    {
        private readonly string _name;
        private readonly string _version = string.Empty;
        private readonly string _id = string.Empty;

        protected BaseHardware()
        {
            _name = GetType().Name;
        }

        protected BaseHardware(string id)
        {
            _name = GetType().Name;
            _id = id;
        }

        protected BaseHardware(string name, string id = "", string version = "")
        {
            _name = name;
            _id = id;
            _version = version;
        }

        public string Name => _name;
        public string Version => _version;
        public string Id => _id;
    }
}
