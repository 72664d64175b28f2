// Stand-in for Rewired's exported-constants attribute and its controller template interfaces
// (Rewired input library): only what the project's files and the Rewired plug-in files in src/
// name.
using System;

namespace Rewired.Dev
{
    /// <summary>Marks an exported action id constant with its category and name.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdFieldInfoAttribute : Attribute
    {
        public string categoryName;
        public string friendlyName;
    }
}

namespace Rewired
{
    public interface IControllerTemplate { }

    public interface IControllerTemplateAxis { }
}
