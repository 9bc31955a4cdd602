/*
 * Defines an attribute that only interfaces can carry, holding one Channeled flag that stays false
 * unless a constructor or setter supplies it.
 */
using System;

namespace Agilent.TMComponents.Connections
{
    [AttributeUsage(AttributeTargets.Interface)]
    public class MultiPathConnectionAttribute : Attribute
    {
        /// <summary>
        /// Leaves Channeled at false, the bool default.
        /// </summary>
        public MultiPathConnectionAttribute()
        {
        }

        public MultiPathConnectionAttribute(bool channeled)
        {
            Channeled = channeled;
        }

        public Boolean Channeled { get; set; }


    }
}
