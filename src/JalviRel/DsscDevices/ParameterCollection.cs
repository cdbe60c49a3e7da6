using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JalviRel.DsscDevices
{
    /// <summary>
    /// The read-only list of a device's parameters that the host is given.
    /// </summary>
    public class ParameterCollection : ReadOnlyCollection<Parameter>
    {
        public ParameterCollection(IList<Parameter> parameters)
            : base(parameters)
        {
        }

        /// <summary>
        /// The list the device itself fills. ReadOnlyCollection hands out a view of the same
        /// parameters.
        /// </summary>
        public class EditableParameterCollection : Collection<Parameter>
        {
            public ParameterCollection ReadOnlyCollection
            {
                get { return new ParameterCollection(Items); }
            }
        }
    }
}
