using System;

namespace Agilent.TMDeveloper.ComponentModel.Serialization
{
    /// <summary>
    /// A warning for the designer's task list, reported while loading.
    /// </summary>
    [Serializable]
    public class DesignerTaskWarningException : Exception
    {
        public DesignerTaskWarningException(string message)
            : base(message)
        {
        }
    }
}
